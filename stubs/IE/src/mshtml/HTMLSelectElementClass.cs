// Stand-in for mshtml.HTMLSelectElementClass: a drop-down list of a page parsed by HtmlAgilityPack.
// Setting value stands for the user choosing an option (the control shows no fields).
using System.Collections.Generic;
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLSelectElementClass : HTMLGenericElementClass, IHTMLSelectElement
    {
        internal HTMLSelectElementClass(HtmlNode node) : base(node)
        {
        }

        private List<HtmlNode> Options
        {
            get { return new List<HtmlNode>(m_Node.Descendants("option")); }
        }

        private static string OptionValue(HtmlNode option)
        {
            string value = option.GetAttributeValue("value", null);
            if (value == null)
                return HTMLDocumentClass.CollapseSpace(HtmlEntity.DeEntitize(option.InnerText)).Trim();
            return HtmlEntity.DeEntitize(value);
        }

        /// <summary>
        /// The value of the last option marked selected, else of the first option; "" without
        /// options. An option without a value attribute has its text as value.
        /// </summary>
        public string value
        {
            get
            {
                List<HtmlNode> options = Options;
                if (options.Count == 0)
                    return "";
                HtmlNode chosen = options[0];
                foreach (HtmlNode option in options)
                {
                    if (option.Attributes["selected"] != null)
                        chosen = option;
                }
                return OptionValue(chosen);
            }
            set
            {
                foreach (HtmlNode option in Options)
                {
                    if (OptionValue(option) == value)
                        option.SetAttributeValue("selected", "selected");
                    else
                        option.Attributes.Remove("selected");
                }
            }
        }
    }
}
