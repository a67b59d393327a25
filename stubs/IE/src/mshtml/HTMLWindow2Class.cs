// Stand-in for mshtml.HTMLWindow2Class: the window of a frame, holding the frame's document.
namespace mshtml
{
    public class HTMLWindow2Class
    {
        private IHTMLDocument2 m_Document;

        internal HTMLWindow2Class(IHTMLDocument2 document)
        {
            m_Document = document;
        }

        public IHTMLDocument2 document
        {
            get { return m_Document; }
        }
    }
}
