// Stand-in for the AxSHDocVw interop wrapper (aximp of shdocvw.dll): the arguments and handler of the
// DWebBrowserEvents2 event CommandStateChange of AxWebBrowser, raised when going forward (command 1)
// or back (command 2) becomes possible or impossible.
namespace AxSHDocVw
{
    public delegate void DWebBrowserEvents2_CommandStateChangeEventHandler(object sender, DWebBrowserEvents2_CommandStateChangeEvent e);

    public class DWebBrowserEvents2_CommandStateChangeEvent
    {
        public int command;
        public bool enable;

        public DWebBrowserEvents2_CommandStateChangeEvent(int command, bool enable)
        {
            this.command = command;
            this.enable = enable;
        }
    }
}
