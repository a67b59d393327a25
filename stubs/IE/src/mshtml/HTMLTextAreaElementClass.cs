// Stand-in for mshtml.HTMLTextAreaElementClass: a text area of a page parsed by HtmlAgilityPack.
// Setting value stands for the user typing in it (the control shows no fields).
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLTextAreaElementClass : HTMLGenericElementClass, IHTMLTextAreaElement
    {
        internal HTMLTextAreaElementClass(HtmlNode node) : base(node)
        {
        }

        /// <summary>
        /// The element's text; a line break right after the start tag is not part of it.
        /// </summary>
        public string value
        {
            get
            {
                string text = HtmlEntity.DeEntitize(m_Node.InnerHtml);
                if (text.StartsWith("\r\n"))
                    return text.Substring(2);
                if (text.StartsWith("\n"))
                    return text.Substring(1);
                return text;
            }
            set { m_Node.InnerHtml = HtmlDocument.HtmlEncode(value ?? ""); }
        }
    }
}
