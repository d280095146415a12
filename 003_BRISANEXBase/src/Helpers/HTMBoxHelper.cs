using Gizmox.WebGUI.Common;
using Gizmox.WebGUI.Forms;
using System;
using System.Drawing;
using System.Runtime.InteropServices;



namespace BRISANEX.Base.Helpers
{
    /// <summary>
    /// Klasa pomocnicza do budowania znaczników HTML dla kontrolek
    /// </summary>
    public class HTMBoxHelper
    {
        private String _fontFamily;
        private String _fontSize;
        private String _emptyHTML;
        private String _baseHTML;
        private String _scriptHTML;
        private String _scriptHTMLNoScroll;

        /// <summary>
        /// Właściwość przechowuje nazwę czcionki, w którą musi być zapakowany HTML. Muszą być te sanie dla wszystkich kontrolek.
        /// </summary>
        public String FontFamily { get { return _fontFamily; } }

        /// <summary>
        /// Właściwość przechowuje rozmiar czcionki, w którą musi być zapakowany HTML. Muszą być te sanie dla wszystkich kontrolek.
        /// </summary>
        public String FontSize { get { return _fontSize; } }

        /// <summary>
        /// Właściwość przechowuje pusty HTML z podstawowymi znacznikami.
        /// </summary>
        public String EmptyHTML { get { return _emptyHTML; } }

        /// <summary>
        /// Właściwość przechowuje znaczniki HTML w postaci String.Format
        /// </summary>
        public String BaseHTML { get { return _baseHTML; } }
        
        /// <summary>
        /// Właściwość przechowuje znaczniki HTML z tagiem script w postaci String.Format
        /// </summary>
        public String ScriptHTML { get { return _scriptHTML; } }

        /// <summary>
        /// Właściwość przechowuje znaczniki HTML z tagiem script i zablokowanym scrollem w postaci String.Format
        /// </summary>
        public String ScriptHTMLNoScroll { get { return _scriptHTMLNoScroll; } }
        

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="control">Kontrolka, z której pobierana jest czcionka</param>
        /// <param name="color">Kolor tła</param>
        public HTMBoxHelper(Control control, [Optional]String color)
        {
            _fontFamily = control.Font.FontFamily.Name;
            _fontSize = (control.Font.Size).ToString().Replace(",", ".");
            _fontSize += "pt";
            
            //podstawowe tagi
            String header = String.Format("<HTML><document><body style='margin:0px;padding:5px;background-color:{0};font-family:{1};font-size:{2};'>", color, _fontFamily, _fontSize);
            String footer = "</body></document></HTML>";

            //pusty HTML do wpisania w background
            _emptyHTML = String.Format("{0}{1}", header, footer);

            //baza do setowania HTML
            _baseHTML = String.Format("{0}{1}{2}", header, "{0}", footer);

            //tagi z opcją używania tagu <script>
            String headerScript = "<HTML><document><script>{0}</script><body style='background-color:{1};font-family:{2};font-size:{3};'>";
            String bodyScript = String.Format(headerScript, "{0}", color, _fontFamily, _fontSize);
            _scriptHTML = String.Format("{0}{1}{2}", bodyScript, "{1}", footer);

            //tagi z zablokowaniem scrollowania
            String headerScriptNoScroll = "<HTML><document><script>{0}</script><body style='background-color:{1};font-family:{2};font-size:{3};overflow:hidden;'>";
            String bodyScriptNoScroll = String.Format(headerScriptNoScroll, "{0}", color, _fontFamily, _fontSize);
            _scriptHTMLNoScroll = String.Format("{0}{1}{2}", bodyScriptNoScroll, "{1}", footer);
        }
    }
}
