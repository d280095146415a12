/*
 * Splits a search query into positive words, minus-prefixed negative words and double-quoted exact
 * strings, using a single-pass character state machine. Parser appends a space to the input and
 * classifies each character through body_parser_char_type, which checks isDelimiter first. It then
 * moves between BODY_PARSER_STATUS states and writes finished words into the lists of a fresh
 * PARSER_OUTPUT. Inside quotes, a doubled quote stands for one literal quote, and a quoted string
 * holding exactly one word is treated like an unquoted word. A syntax error stops the scan and
 * leaves a message from Resources in PARSER_OUTPUT.error, next to the returned PARSER_RESULT code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Holds only static members; Parser is the sole public method, and the nested enums and
    /// PARSER_OUTPUT describe its states, inputs and results.
    /// </summary>
    public class ParserHelper 
    {
        /// <summary>
        /// INIT_WORD waits between tokens, INIT_NEG_WORD follows a leading minus, READING_WORD
        /// collects a bare word, INTERNAL_MINUS follows a minus inside a word, INIT_STRING is
        /// inside quotes between words, and WORD_IN_STRING collects a word inside quotes; ERROR
        /// ends the loop.
        /// </summary>
        private enum BODY_PARSER_STATUS 
        {
            INIT_WORD = 1,
            INIT_NEG_WORD = 2,
            READING_WORD = 3,
            INTERNAL_MINUS = 4,
            INIT_STRING = 5,
            WORD_IN_STRING = 6,
            ERROR = 99
        };

        /// <summary>
        /// NULL marks the '\0' character, which most states have no case for and so drop silently.
        /// </summary>
        private enum BODY_PARSER_CHAR_TYPE 
        {
            NORMAL_CHAR = 1,
            DELIMITER = 2,
            MINUS = 3,
            DOUBLEQUOTE = 4,
            NULL = 0
        };

        /// <summary>
        /// OK is 0; each other code is mapped to a Resources message in the failure branch at the
        /// end of Parser.
        /// </summary>
        public enum PARSER_RESULT 
        {
            OK,
            DOUBLEMINUS = 100,
            MINUSANDDOUBLEQUOTE = 101,
            OPENSTRING = 103
        
        };

        public enum PARSER_TYPE 
        {
            BODY_SEARCH = 1
        };

        public class PARSER_OUTPUT
        {
            /// <summary>
            /// Non-negative bare words plus every word read inside quotes.
            /// </summary>
            public List<string> positive_words = new List<string>();
            /// <summary>
            /// Non-negative bare words, plus quoted strings that held exactly one word, such as
            /// "foo".
            /// </summary>
            public List<string> positive_words_outside_string = new List<string>();
            /// <summary>
            /// Words inside quotes, except where the quoted text is exactly one word with nothing
            /// around it.
            /// </summary>
            public List<string> words_in_string = new List<string>();
            /// <summary>
            /// Set only on success: positive_words_outside_string with every entry of
            /// words_in_string removed.
            /// </summary>
            public List<string> positive_words_exclusively_outside_string = new List<string>();

            /// <summary>
            /// Words written with a leading minus, stored without the minus.
            /// </summary>
            public List<string> negative_words = new List<string>();
            /// <summary>
            /// Quoted texts with doubled quotes reduced to one; a quote holding exactly one word is
            /// not listed here.
            /// </summary>
            public List<string> exact_strings = new List<string>();
            /// <summary>
            /// Stays empty unless Parser fails; it then holds the message for the returned code.
            /// </summary>
            public string error = string.Empty;
        }


        /// <summary>
        /// Always replaces output with a new PARSER_OUTPUT, so callers get empty lists rather than
        /// null, and lists may be partly filled when an error is returned. Example: -x "a b" y
        /// gives negative_words [x], positive_words [a, b, y], words_in_string [a, b],
        /// exact_strings ["a b"] and positive_words_outside_string [y].
        /// </summary>
        public static PARSER_RESULT Parser(PARSER_TYPE type, string input, out PARSER_OUTPUT output) 
        {
            output = new PARSER_OUTPUT();

            if (input == null || input == string.Empty)
                return PARSER_RESULT.OK;



            // The trailing space ends the last word through the normal delimiter path. Because the
            // final character is never a quote, the input[i + 1] look-ahead after a quote always
            // stays in range.
            input = input + " ";


            var sb_word = new StringBuilder();
            var sb_exact_string = new StringBuilder();
           var status = BODY_PARSER_STATUS.INIT_WORD;
            // True when the current word began with a minus; it picks negative_words when the word
            // is flushed and is reset only when a new bare word starts.
            var minus = false;
            var result = PARSER_RESULT.OK;

            // The loop stops at the first error, so later characters are never examined.
            for (int i = 0; i < input.Length && status != BODY_PARSER_STATUS.ERROR; i++)
            {
                var input_char = input[i];
                var input_class = body_parser_char_type(input_char);

                switch (status)
                {
                    // Between tokens, delimiters and '\0' have no case and are skipped.
                    case BODY_PARSER_STATUS.INIT_WORD:
                        switch (input_class)
                        {
                            case BODY_PARSER_CHAR_TYPE.NORMAL_CHAR:
                                status = BODY_PARSER_STATUS.READING_WORD;
                                minus = false;
                                sb_word.Append(input_char);
                                break;
                            case BODY_PARSER_CHAR_TYPE.MINUS:
                                status = BODY_PARSER_STATUS.INIT_NEG_WORD;

                                break;
                            // An empty pair "" outside a string is skipped as a whole; any other
                            // quote opens a string.
                            case BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE:
                                if (body_parser_char_type(input[i + 1]) == BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE)
                                {
                                    i++;
                                }
                                else
                                {
                                    status = BODY_PARSER_STATUS.INIT_STRING;
                                }

                                break;
                           
                        }
                        break;
                    case BODY_PARSER_STATUS.INIT_NEG_WORD:
                        switch (input_class)
                        {
                            case BODY_PARSER_CHAR_TYPE.NORMAL_CHAR:
                                status = BODY_PARSER_STATUS.READING_WORD;
                                minus = true;
                                sb_word.Append(input_char);
                                break;
                            // A minus followed by a delimiter is dropped, so a lone - adds
                            // nothing.
                            case BODY_PARSER_CHAR_TYPE.DELIMITER:
                                status = BODY_PARSER_STATUS.INIT_WORD;

                                break;
                            // Input such as --x or -"x" is rejected at this point.
                            case BODY_PARSER_CHAR_TYPE.MINUS:
                                status = BODY_PARSER_STATUS.ERROR;
                                result = PARSER_RESULT.DOUBLEMINUS;

                                break;
                            case BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE:
                                status = BODY_PARSER_STATUS.ERROR;
                                result = PARSER_RESULT.MINUSANDDOUBLEQUOTE;

                                break;
                            
                            default:


                                break;
                        } break;

                    case BODY_PARSER_STATUS.READING_WORD:
                        switch (input_class)
                        {
                            case BODY_PARSER_CHAR_TYPE.NORMAL_CHAR:


                                sb_word.Append(input_char);
                                break;
                            case BODY_PARSER_CHAR_TYPE.DELIMITER:


                                if (minus)
                                {

                                    output.negative_words.AddUnique(sb_word.ToString());
                                }
                                else
                                {

                                    output.positive_words.AddUnique(sb_word.ToString());
                                    output.positive_words_outside_string.AddUnique(sb_word.ToString());
                                }

                                sb_word.Clear();
                                status = BODY_PARSER_STATUS.INIT_WORD;

                                break;
                            // A minus inside a word, as in a-b, splits it; see INTERNAL_MINUS.
                            case BODY_PARSER_CHAR_TYPE.MINUS:

                                status = BODY_PARSER_STATUS.INTERNAL_MINUS;

                                break;
                            // A quote right after a word, as in ab"c d", ends the word and opens a
                            // string with no delimiter between them.
                            case BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE:


                                if (minus)
                                {

                                    output.negative_words.AddUnique(sb_word.ToString());
                                }
                                else
                                {

                                    output.positive_words.AddUnique(sb_word.ToString());
                                    output.positive_words_outside_string.AddUnique(sb_word.ToString());
                                }


                                sb_word.Clear();
                                status = BODY_PARSER_STATUS.INIT_STRING;

                                break;
                            default:

                                break;
                        } break;

                   // Further minus signs and '\0' have no case here and are dropped, so a--b
                   // behaves like a-b; a quote after an inner minus is an error.
                   case BODY_PARSER_STATUS.INTERNAL_MINUS:
                                switch (input_class)
                                {
                                    case BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE:
                                        status = BODY_PARSER_STATUS.ERROR;
                                        result = PARSER_RESULT.MINUSANDDOUBLEQUOTE;
                                        break;
                                    case BODY_PARSER_CHAR_TYPE.NORMAL_CHAR:
                                    case BODY_PARSER_CHAR_TYPE.DELIMITER:
                                        if (minus)
                                        {
                                            output.negative_words.AddUnique(sb_word.ToString());
                                        }
                                        else
                                        {
                                            output.positive_words.AddUnique(sb_word.ToString());
                                            output.positive_words_outside_string.AddUnique(sb_word.ToString());
                                        }

                                        sb_word.Clear();
                                        // Steps back so INIT_WORD sees this character again: for
                                        // a-b, a is flushed and b then starts a new word with
                                        // minus reset, so b is positive; a trailing delimiter is
                                        // simply skipped there.
                                        i--;
                                            status = BODY_PARSER_STATUS.INIT_WORD;
                                            break;
                                } 
                        break;
                    // Between words inside quotes, minus signs and delimiters go only into the
                    // exact text, never into a word.
                    case BODY_PARSER_STATUS.INIT_STRING:

                        switch (input_class)
                        {
                            case BODY_PARSER_CHAR_TYPE.NORMAL_CHAR:

                                status = BODY_PARSER_STATUS.WORD_IN_STRING;


                                sb_word.Append(input_char);
                                sb_exact_string.Append(input_char);
                                break;
                            case BODY_PARSER_CHAR_TYPE.MINUS:
                            case BODY_PARSER_CHAR_TYPE.DELIMITER:

                                sb_exact_string.Append(input_char);

                                break;
                            case BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE:

                                // Inside a string, a doubled quote adds one literal quote to the
                                // exact text and the second quote is skipped.
                                if (body_parser_char_type(input[i + 1]) == BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE)
                                {
                                    sb_exact_string.Append(input_char);//For adding the secon doubel quote.
                                    i++;
                                }
                                else
                                {
                                    var e_string = sb_exact_string.ToString();

                                    // An empty string "" is never reached here, but delimiter-only
                                    // text such as " " is non-empty and is still listed as an
                                    // exact string.
                                    if (e_string != string.Empty)
                                    {
                                        output.exact_strings.AddUnique(e_string);
                                        sb_exact_string.Clear();
                                    }
                                    status = BODY_PARSER_STATUS.INIT_WORD;
                                }
                                break;
                        } break;
                    case BODY_PARSER_STATUS.WORD_IN_STRING:
                        switch (input_class)
                        {
                            case BODY_PARSER_CHAR_TYPE.NORMAL_CHAR:
                                sb_word.Append(input_char);
                                sb_exact_string.Append(input_char);
                                break;

                            // A minus inside quotes ends the word without negating anything and is
                            // kept in the exact text.
                            case BODY_PARSER_CHAR_TYPE.MINUS:
                            case BODY_PARSER_CHAR_TYPE.DELIMITER:

                                output.positive_words.AddUnique(sb_word.ToString());
                                output.words_in_string.AddUnique(sb_word.ToString());

                                sb_word.Clear();
                                status = BODY_PARSER_STATUS.INIT_STRING;
                                

                                sb_exact_string.Append(input_char);
                                break;
                            case BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE:
                                // An escaped quote ends the current word: it goes to
                                // words_in_string here and to positive_words below, and reading
                                // resumes in INIT_STRING.
                                if (body_parser_char_type(input[i + 1]) == BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE)
                                {
                                    output.words_in_string.AddUnique(sb_word.ToString());
                                    sb_exact_string.Append(input_char);
                                    i++;
                                    status = BODY_PARSER_STATUS.INIT_STRING;

                                }
                                else
                                {
                                    var words = sb_word.ToString();
                                    var exact_string = sb_exact_string.ToString();

                                    // The last word matches the whole exact text only when the
                                    // string held one word, as in "foo". That case counts as an
                                    // outside word and adds no exact string, while "foo bar" adds
                                    // the exact string "foo bar" and bar to words_in_string.
                                    if (!words.Equals(exact_string, StringComparison.OrdinalIgnoreCase))
                                    {
                                        output.exact_strings.AddUnique(exact_string);
                                        output.words_in_string.AddUnique(words);
                                    }
                                    else
                                    {
                                        output.positive_words_outside_string.AddUnique(words);
                                    }
                                 
                                    sb_exact_string.Clear();
                                    status = BODY_PARSER_STATUS.INIT_WORD;

                                }

                                // Runs after both branches above, so the word ended by any quote
                                // joins positive_words and the buffer is empty for the next state.
                                output.positive_words.AddUnique(sb_word.ToString());
                                sb_word.Clear();
                                break;
                        } break;
                }
           
            }


            // Ending inside quotes means the closing quote is missing; an earlier error is kept,
            // because status is then ERROR.
            if (status == BODY_PARSER_STATUS.INIT_STRING || status == BODY_PARSER_STATUS.WORD_IN_STRING)
            {
                result = PARSER_RESULT.OPENSTRING;

            }

            if (result == PARSER_RESULT.OK)
            {
                // Flushes any word still buffered at the end, using the same minus rule as the
                // delimiter path.
                var word = sb_word.ToString();

                if (word != string.Empty)
                {
                    if (minus)
                    {
                        output.negative_words.AddUnique(word);
                    }
                    else
                    {
                        output.positive_words.AddUnique(word);
                        output.positive_words_outside_string.AddUnique(word);
                    }
                }

                // Except yields distinct entries, so for foo "foo bar" the outside word foo also
                // appears in words_in_string and the result is empty.
                output.positive_words_exclusively_outside_string = output.positive_words_outside_string.Except(output.words_in_string).ToList();
            }
            else
            {
                // On failure the exclusive list stays empty, and any code without a mapped message
                // falls back to its enum name.
                switch (result)
                { 
                    case PARSER_RESULT.DOUBLEMINUS:
                    output.error = Resources.double_minus_sign_found;
                    break;
                    case PARSER_RESULT.MINUSANDDOUBLEQUOTE:
                    output.error = Resources.double_quote_following_minus_s;
                    break;
                    case PARSER_RESULT.OPENSTRING:
                    output.error = Resources.an_exact_string_was_not_closed;
                    break;
                    default:
                    output.error = result.ToString();
                    break;
                }
             
            }

            return result;

        }




        /// <summary>
        /// Punctuation, brackets, space, tab, CR, LF and no-break space end a word. Minus and
        /// double quote are not in the set and get their own classes, and characters such as
        /// letters, digits, '_' or '@' are normal word characters.
        /// </summary>
        private static bool isDelimiter(char c)
        {
            return ",.;:!() ’{}\t\n\r'+/<=>?[\\]^`|§\u00A0".IndexOf(c) >= 0;
        }



        /// <summary>
        /// Checks the delimiter set first, then the quote, minus and '\0' special cases; any other
        /// character is a normal word character.
        /// </summary>
        private static BODY_PARSER_CHAR_TYPE body_parser_char_type(char c)
        {
            var type = BODY_PARSER_CHAR_TYPE.NORMAL_CHAR;

            if (isDelimiter(c))
            {
                return BODY_PARSER_CHAR_TYPE.DELIMITER;
            }
            else
            {
                switch (c)
                {
                    case '\"':
                        type = BODY_PARSER_CHAR_TYPE.DOUBLEQUOTE;
                        break;
                    case '-':
                        type = BODY_PARSER_CHAR_TYPE.MINUS;
                        break;
                    case ' ':
                        type = BODY_PARSER_CHAR_TYPE.DELIMITER;
                        break;
                    case '\0':
                        type = BODY_PARSER_CHAR_TYPE.NULL;
                        break;
                    default:
                        type = BODY_PARSER_CHAR_TYPE.NORMAL_CHAR;
                        break;
                }
            }
            return type;
        }
    }


}
