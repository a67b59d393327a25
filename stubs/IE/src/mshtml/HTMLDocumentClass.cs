// Stand-in for mshtml.HTMLDocumentClass (Microsoft.mshtml interop): the document Internet Explorer
// shows, here a page parsed by HtmlAgilityPack. Form fields hold the values the page gives them.
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace mshtml
{
    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument2
    {
        private HtmlAgilityPack.HtmlDocument m_Html;
        private string m_Url;
        private TextBoxBase m_View;

        /// <summary>
        /// view: the text box that shows the page's text; the user's selection in it is the
        /// document's selection. Null for a document nobody shows (a frame's).
        /// </summary>
        internal HTMLDocumentClass(HtmlAgilityPack.HtmlDocument html, string url, TextBoxBase view)
        {
            m_Html = html;
            m_Url = url;
            m_View = view;
        }

        /// <summary>
        /// Read-only here, while mshtml's IHTMLDocument2 title can also be set, which changes the
        /// page's title.
        /// </summary>
        public string title
        {
            get
            {
                HtmlNode node = m_Html.DocumentNode.SelectSingleNode("//title");
                return node == null ? "" : CollapseSpace(HtmlEntity.DeEntitize(node.InnerText)).Trim();
            }
        }

        /// <summary>
        /// Read-only here, unlike mshtml's IHTMLDocument2 url, whose setter navigates the document
        /// to the new address.
        /// </summary>
        public string url
        {
            get { return m_Url; }
        }

        /// <summary>
        /// A new list is built on each read, so it holds the elements present at that moment,
        /// whereas mshtml's document.all is a live collection that follows later changes to the
        /// page.
        /// </summary>
        public IHTMLElementCollection all
        {
            get
            {
                List<HtmlNode> nodes = new List<HtmlNode>();
                foreach (HtmlNode node in m_Html.DocumentNode.Descendants())
                {
                    if (node.NodeType == HtmlNodeType.Element)
                        nodes.Add(node);
                }
                return new HTMLElementCollectionClass(nodes);
            }
        }

        /// <summary>
        /// The body element; for a frameset page the frameset, and for a fragment without either the
        /// whole document.
        /// </summary>
        public IHTMLElement body
        {
            get
            {
                HtmlNode node = m_Html.DocumentNode.SelectSingleNode("//body") ?? m_Html.DocumentNode.SelectSingleNode("//frameset");
                return HTMLGenericElementClass.Wrap(node ?? m_Html.DocumentNode);
            }
        }

        public IHTMLSelectionObject selection
        {
            get { return new HTMLSelectionObjectClass(m_View == null ? "" : m_View.SelectedText); }
        }

        public FramesCollection frames
        {
            get
            {
                List<HtmlNode> nodes = new List<HtmlNode>();
                foreach (HtmlNode node in m_Html.DocumentNode.Descendants())
                {
                    if (node.Name == "frame" || node.Name == "iframe")
                        nodes.Add(node);
                }
                return new FramesCollectionClass(nodes, m_Url);
            }
        }

        public IHTMLElementCollection getElementsByName(string v)
        {
            List<HtmlNode> nodes = new List<HtmlNode>();
            foreach (HtmlNode node in m_Html.DocumentNode.Descendants())
            {
                if (node.NodeType == HtmlNodeType.Element && node.GetAttributeValue("name", null) == v)
                    nodes.Add(node);
            }
            return new HTMLElementCollectionClass(nodes);
        }

        /// <summary>
        /// The page as plain text, the way the browser control shows it: scripts, styles and the
        /// head left out, block elements on lines of their own.
        /// </summary>
        internal string GetText()
        {
            StringBuilder text = new StringBuilder();
            AppendText(m_Html.DocumentNode, text);
            StringBuilder lines = new StringBuilder();
            foreach (string line in text.ToString().Split('\n'))
            {
                string trimmed = line.Trim();
                if (trimmed.Length > 0)
                    lines.Append(trimmed).Append("\r\n");
            }
            return lines.ToString();
        }

        private static readonly string[] BlockNames = { "address", "blockquote", "br", "dd", "div", "dl", "dt", "form", "h1", "h2", "h3", "h4", "h5", "h6", "hr", "li", "ol", "p", "pre", "table", "tr", "ul" };

        private static void AppendText(HtmlNode node, StringBuilder text)
        {
            if (node.NodeType == HtmlNodeType.Text)
            {
                text.Append(CollapseSpace(HtmlEntity.DeEntitize(((HtmlTextNode)node).Text)));
                return;
            }
            if (node.Name == "script" || node.Name == "style" || node.Name == "head" || node.NodeType == HtmlNodeType.Comment)
                return;
            bool block = System.Array.IndexOf(BlockNames, node.Name) != -1;
            if (block)
                text.Append('\n');
            foreach (HtmlNode child in node.ChildNodes)
                AppendText(child, text);
            if (block)
                text.Append('\n');
            else if (node.Name == "td" || node.Name == "th")
                text.Append(' ');
        }

        internal static string CollapseSpace(string s)
        {
            StringBuilder result = new StringBuilder(s.Length);
            bool space = false;
            foreach (char c in s)
            {
                if (char.IsWhiteSpace(c) && c != '\u3000')
                {
                    if (!space)
                        result.Append(' ');
                    space = true;
                }
                else
                {
                    result.Append(c);
                    space = false;
                }
            }
            return result.ToString();
        }
    }
}
