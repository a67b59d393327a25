// Stand-in for the element collections of mshtml (document.all, getElementsByName), over the nodes
// HtmlAgilityPack parsed.
using System;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLElementCollectionClass : IHTMLElementCollection
    {
        private List<HtmlNode> m_Nodes;

        internal HTMLElementCollectionClass(List<HtmlNode> nodes)
        {
            m_Nodes = nodes;
        }

        public int length
        {
            get { return m_Nodes.Count; }
        }

        /// <summary>
        /// item(n): the n-th element. item("x"): the element whose id or name is x, a collection of
        /// them when several match, null when none does. item("x", n): the n-th of those.
        /// </summary>
        public object item(object name, object index)
        {
            if (name == null)
                return null;
            if (!(name is string))
            {
                int at = Convert.ToInt32(name);
                return at >= 0 && at < m_Nodes.Count ? HTMLGenericElementClass.Wrap(m_Nodes[at]) : null;
            }
            string key = (string)name;
            List<HtmlNode> found = m_Nodes.FindAll(delegate (HtmlNode node)
            {
                return node.GetAttributeValue("id", null) == key || node.GetAttributeValue("name", null) == key;
            });
            if (index != null && !(index is System.Reflection.Missing))
            {
                int at = Convert.ToInt32(index);
                return at >= 0 && at < found.Count ? HTMLGenericElementClass.Wrap(found[at]) : null;
            }
            if (found.Count == 0)
                return null;
            if (found.Count == 1)
                return HTMLGenericElementClass.Wrap(found[0]);
            return new HTMLElementCollectionClass(found);
        }
    }
}
