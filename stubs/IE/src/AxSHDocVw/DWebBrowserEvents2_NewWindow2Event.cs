// Stand-in for the AxSHDocVw interop wrapper (aximp of shdocvw.dll): the arguments and handler of the
// DWebBrowserEvents2 event NewWindow2 of AxWebBrowser, raised when a page asks for a new window; the
// handler may hand back in ppDisp the browser (its Application) that takes the page, or cancel it.
namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(object sender, DWebBrowserEvents2_NewWindow2Event e);

    public class DWebBrowserEvents2_NewWindow2Event
    {
        public object ppDisp;
        public bool cancel;

        public DWebBrowserEvents2_NewWindow2Event(object ppDisp, bool cancel)
        {
            this.ppDisp = ppDisp;
            this.cancel = cancel;
        }
    }
}
