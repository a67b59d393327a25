// Stand-in for the AxSHDocVw interop wrapper (aximp of shdocvw.dll): the arguments and handler of the
// DWebBrowserEvents2 event StatusTextChange of AxWebBrowser, raised when the status text changes.
namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_StatusTextChangeEventHandler(object sender, DWebBrowserEvents2_StatusTextChangeEvent e);

    public class DWebBrowserEvents2_StatusTextChangeEvent
    {
        public string text;

        public DWebBrowserEvents2_StatusTextChangeEvent(string text)
        {
            this.text = text;
        }
    }
}
