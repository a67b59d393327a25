// Stand-in for the frames collection of mshtml (document.frames): the frame and iframe elements of a
// page; item(n) loads the n-th frame's page.
using System;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace mshtml
{
    public class FramesCollectionClass : FramesCollection
    {
        private List<HtmlNode> m_Frames;
        private string m_Url;

        internal FramesCollectionClass(List<HtmlNode> frames, string documentUrl)
        {
            m_Frames = frames;
            m_Url = documentUrl;
        }

        public int length
        {
            get { return m_Frames.Count; }
        }

        /// <summary>
        /// The window of the n-th frame, its src taken relative to the page's address. Throws when
        /// the index is out of range or the frame's page cannot be read.
        /// </summary>
        public object item(ref object pvarIndex)
        {
            int index = Convert.ToInt32(pvarIndex);
            if (index < 0 || index >= m_Frames.Count)
                throw new ArgumentOutOfRangeException("pvarIndex");
            string src = HtmlEntity.DeEntitize(m_Frames[index].GetAttributeValue("src", ""));
            string target = src;
            if (PageLoader.GetScheme(src) == null && !src.StartsWith("/") && !src.StartsWith("\\") && PageLoader.GetScheme(m_Url) != "about")
                target = new Uri(new Uri(m_Url), src.Replace('\\', '/')).ToString();
            string location = PageLoader.GetLocation(target);
            if (location == null)
                throw new NotSupportedException(src);
            return new HTMLWindow2Class(new HTMLDocumentClass(PageLoader.Load(location, null), location, null));
        }
    }
}
