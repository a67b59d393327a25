// Stand-in for mshtml.HTMLInputElementClass: an input field of a page parsed by HtmlAgilityPack.
// Setting value or checked stands for the user filling in the field (the control shows no fields).
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLInputElementClass : HTMLGenericElementClass, IHTMLInputElement
    {
        internal HTMLInputElementClass(HtmlNode node) : base(node)
        {
        }

        /// <summary>
        /// In lower case; "text" when the page gives none.
        /// </summary>
        public string type
        {
            get
            {
                string type = GetAttribute("type");
                return string.IsNullOrEmpty(type) ? "text" : type.Trim().ToLowerInvariant();
            }
        }

        /// <summary>
        /// A checkbox or radio button without a value attribute has the value "on".
        /// </summary>
        public string value
        {
            get
            {
                string value = GetAttribute("value");
                if (value == null)
                    return (type == "checkbox" || type == "radio") ? "on" : "";
                return value;
            }
            set { m_Node.SetAttributeValue("value", value); }
        }

        /// <summary>
        /// Checking a radio button unchecks the others of its name in the same form.
        /// </summary>
        public bool @checked
        {
            get { return m_Node.Attributes["checked"] != null; }
            set
            {
                if (!value)
                {
                    m_Node.Attributes.Remove("checked");
                    return;
                }
                string name = m_Node.GetAttributeValue("name", null);
                if (type == "radio" && name != null)
                {
                    HtmlNode form = m_Node.ParentNode;
                    while (form.ParentNode != null && form.Name != "form")
                        form = form.ParentNode;
                    foreach (HtmlNode other in form.Descendants("input"))
                    {
                        if (other.GetAttributeValue("name", null) == name)
                            other.Attributes.Remove("checked");
                    }
                }
                m_Node.SetAttributeValue("checked", "checked");
            }
        }
    }
}
