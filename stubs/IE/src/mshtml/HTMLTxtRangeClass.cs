// Stand-in for mshtml.HTMLTxtRangeClass: the range of the selection in the browser control's text
// view ("" when nothing is selected).
using System.Web;

namespace mshtml
{
    public class HTMLTxtRangeClass : IHTMLTxtRange
    {
        private string m_Text;

        internal HTMLTxtRangeClass(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }

        /// <summary>
        /// The view shows text, not markup, so the selection's HTML is its text encoded, with its
        /// line breaks as br elements.
        /// </summary>
        public string htmlText
        {
            get { return HttpUtility.HtmlEncode(m_Text).Replace("\r\n", "<BR>").Replace("\n", "<BR>"); }
        }
    }
}
