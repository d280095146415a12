using System;
using BRISANEX.Base.Enums;
using BRISANEX.Base.Helpers;
using Xunit;

namespace BRISANEX.Base.Tests
{
    public class ParserAndConversionTests
    {
        [Fact]
        public void BodySearch_SplitsWordsNegatedWordsAndExactStrings()
        {
            ParserHelper.PARSER_OUTPUT o;
            var r = ParserHelper.Parser(ParserHelper.PARSER_TYPE.BODY_SEARCH, "invoice well-known -spam \"due date\" \"single\" invoice", out o);

            Assert.Equal(ParserHelper.PARSER_RESULT.OK, r);
            Assert.Equal(new[] { "invoice", "well", "known", "due", "date", "single" }, o.positive_words);
            Assert.Equal(new[] { "spam" }, o.negative_words);
            Assert.Equal(new[] { "due date" }, o.exact_strings);
            Assert.Equal(new[] { "due", "date" }, o.words_in_string);
            Assert.Equal(new[] { "invoice", "well", "known", "single" }, o.positive_words_exclusively_outside_string);
            Assert.Equal(string.Empty, o.error);
        }

        [Theory]
        [InlineData("mail --spam", ParserHelper.PARSER_RESULT.DOUBLEMINUS, "minus")]
        [InlineData("-\"exact\"", ParserHelper.PARSER_RESULT.MINUSANDDOUBLEQUOTE, "double quote")]
        [InlineData("word-\"x\"", ParserHelper.PARSER_RESULT.MINUSANDDOUBLEQUOTE, "double quote")]
        [InlineData("\"not closed", ParserHelper.PARSER_RESULT.OPENSTRING, "not closed")]
        public void BodySearch_ReportsEachError(string input, ParserHelper.PARSER_RESULT expected, string text)
        {
            ParserHelper.PARSER_OUTPUT o;
            Assert.Equal(expected, ParserHelper.Parser(ParserHelper.PARSER_TYPE.BODY_SEARCH, input, out o));
            Assert.Contains(text, o.error, StringComparison.OrdinalIgnoreCase);
            Assert.Empty(o.positive_words_exclusively_outside_string);
        }

        [Fact]
        public void BodySearch_EmptyInputGivesNoWords()
        {
            ParserHelper.PARSER_OUTPUT o;
            Assert.Equal(ParserHelper.PARSER_RESULT.OK, ParserHelper.Parser(ParserHelper.PARSER_TYPE.BODY_SEARCH, null, out o));
            Assert.Empty(o.positive_words);
        }

        [Fact]
        public void IpConversion_DottedAndHexBothWays_InvalidGivesEmpty()
        {
            Assert.Equal("C0A8010A", IPConversionHelper.DottedtoHex("192.168.1.10"));
            Assert.Equal("192.168.1.10", IPConversionHelper.HexToDotted("C0A8010A"));
            Assert.Equal(string.Empty, IPConversionHelper.DottedtoHex("300.1.1.1"));
            Assert.Equal(string.Empty, IPConversionHelper.HexToDotted("XYZ"));
        }

        [Fact]
        public void PrettySize_PicksTheLargestUnitOfAtLeastOne()
        {
            Assert.Equal("3 TB", (3L << 40).ToPrettySize());
            Assert.Equal("5 MB", (5L * 1024 * 1024).ToPrettySize());
            Assert.Equal("3 KB", 3072.ToPrettySize());
            Assert.Equal("512 B", 512.ToPrettySize());
        }

        [Fact]
        public void SizeAndUnit_DividesByTheUnitMultiplier()
        {
            var mb = new ExtractSizeAndUnit(3 * 1048576 + 524288);
            Assert.Equal(3.5m, mb.Size);
            Assert.Equal("MB", mb.Unit);
            var kb = new ExtractSizeAndUnit(2048);
            Assert.Equal(2m, kb.Size);
            Assert.Equal("KB", kb.Unit);
            var b = new ExtractSizeAndUnit(100);
            Assert.Equal(100m, b.Size);
            Assert.Equal("Bytes", b.Unit);
            var e = Assert.Throws<ArgumentException>(() => ((FileSizeUnitTypes)5).Multiplier());
            Assert.Equal("Invalid file size unit", e.Message);
        }
    }
}
