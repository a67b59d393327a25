// Stand-in for the element objects of mshtml: any element of a page parsed by HtmlAgilityPack. The
// form fields and frames have their own classes below it; Wrap picks the class for a node.
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLGenericElementClass : IHTMLElement
    {
        protected HtmlNode m_Node;

        internal HTMLGenericElementClass(HtmlNode node)
        {
            m_Node = node;
        }

        internal static HTMLGenericElementClass Wrap(HtmlNode node)
        {
            switch (node.Name)
            {
                case "input":
                    return new HTMLInputElementClass(node);
                case "select":
                    return new HTMLSelectElementClass(node);
                case "textarea":
                    return new HTMLTextAreaElementClass(node);
                case "frame":
                case "iframe":
                    return new HTMLFrameElementClass(node);
                default:
                    return new HTMLGenericElementClass(node);
            }
        }

        public string outerHTML
        {
            get { return m_Node.OuterHtml; }
        }

        protected string GetAttribute(string name)
        {
            string value = m_Node.GetAttributeValue(name, null);
            return value == null ? null : HtmlEntity.DeEntitize(value);
        }
    }
}
