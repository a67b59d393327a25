// Stand-in for mshtml.HTMLFrameElementClass / HTMLIFrameClass: a frame or iframe element of a page
// parsed by HtmlAgilityPack.
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLFrameElementClass : HTMLGenericElementClass, IHTMLFrameBase
    {
        internal HTMLFrameElementClass(HtmlNode node) : base(node)
        {
        }

        /// <summary>
        /// The src attribute as the page writes it.
        /// </summary>
        public string src
        {
            get { return GetAttribute("src"); }
        }
    }
}
