// Stand-in for the AxSHDocVw interop wrapper (aximp of shdocvw.dll): the arguments and handler of the
// DWebBrowserEvents2 event TitleChange of AxWebBrowser, raised when the page's title is known.
namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_TitleChangeEventHandler(object sender, DWebBrowserEvents2_TitleChangeEvent e);

    public class DWebBrowserEvents2_TitleChangeEvent
    {
        public string text;

        public DWebBrowserEvents2_TitleChangeEvent(string text)
        {
            this.text = text;
        }
    }
}
