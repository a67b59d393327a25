// Stand-in for the AxSHDocVw interop wrapper (aximp of shdocvw.dll): the arguments and handler of the
// DWebBrowserEvents2 event NavigateError of AxWebBrowser, raised when a page cannot be loaded; setting
// cancel keeps the previous page instead of an error page.
namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);

    public class DWebBrowserEvents2_NavigateErrorEvent
    {
        public object pDisp;
        public object uRL;
        public object statusCode;
        public bool cancel;

        public DWebBrowserEvents2_NavigateErrorEvent(object pDisp, object uRL, object statusCode, bool cancel)
        {
            this.pDisp = pDisp;
            this.uRL = uRL;
            this.statusCode = statusCode;
            this.cancel = cancel;
        }
    }
}
