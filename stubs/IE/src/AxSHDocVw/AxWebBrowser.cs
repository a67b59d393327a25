// Stand-in for AxSHDocVw.AxWebBrowser, the aximp wrapper of Internet Explorer's WebBrowser control
// (shdocvw.dll). A plain WinForms control: it loads pages synchronously (local files, file:, http and
// https through the framework's WebClient), raises the DWebBrowserEvents2 events the program handles,
// exposes the page through the mshtml stand-in (Document) and shows the page's text in a read-only
// text box instead of rendering it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using mshtml;

namespace AxSHDocVw
{
    public class AxWebBrowser : Control
    {
        private const int navOpenInNewWindow = 0x1;
        private const uint NWMF_USERINITED = 0x2;
        private const uint NWMF_FIRST = 0x4;
        private const int CSC_NAVIGATEFORWARD = 1;
        private const int CSC_NAVIGATEBACK = 2;
        private const int INET_E_RESOURCE_NOT_FOUND = unchecked((int)0x800C0005);
        private const int INET_E_DOWNLOAD_FAILURE = unchecked((int)0x800C0008);

        private TextBox m_View;
        private HTMLDocumentClass m_Document;
        private string m_LocationURL = "";
        private string m_Headers;
        private bool m_Busy;
        private bool m_Silent;
        private List<string> m_History = new List<string>();
        private int m_HistoryIndex = -1;
        private int m_NavigationCount;

        public event DWebBrowserEvents2_BeforeNavigate2EventHandler BeforeNavigate2;
        public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;
        public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
        public event DWebBrowserEvents2_NewWindow3EventHandler NewWindow3;
        public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;
        public event DWebBrowserEvents2_StatusTextChangeEventHandler StatusTextChange;
        public event DWebBrowserEvents2_TitleChangeEventHandler TitleChange;
        public event DWebBrowserEvents2_CommandStateChangeEventHandler CommandStateChange;

        public AxWebBrowser()
        {
            m_View = new TextBox();
            m_View.Multiline = true;
            m_View.ReadOnly = true;
            m_View.ScrollBars = ScrollBars.Vertical;
            m_View.Dock = DockStyle.Fill;
            Controls.Add(m_View);
        }

        #region properties
        /// <summary>
        /// The address of the page shown: "" before the first navigation; local pages as file://.
        /// </summary>
        public string LocationURL
        {
            get { return m_LocationURL; }
        }

        /// <summary>
        /// The page shown, as an mshtml.HTMLDocumentClass (IHTMLDocument2, HTMLDocument); null before
        /// the first page.
        /// </summary>
        public object Document
        {
            get { return m_Document; }
        }

        /// <summary>
        /// The browser's automation object: the control itself. A NewWindow2 handler hands it back in
        /// ppDisp to have the new window's page loaded here.
        /// </summary>
        public object Application
        {
            get { return this; }
        }

        /// <summary>
        /// True while a page is being read.
        /// </summary>
        public bool Busy
        {
            get { return m_Busy; }
        }

        /// <summary>
        /// Kept for the program; this control opens no dialogs either way.
        /// </summary>
        public bool Silent
        {
            get { return m_Silent; }
            set { m_Silent = value; }
        }
        #endregion

        #region navigation
        /// <summary>
        /// Navigates to URL. Flags navOpenInNewWindow (1) or TargetFrameName "_blank" ask for a new
        /// window (NewWindow2, NewWindow3). Headers: extra request header lines for http. PostData is
        /// not sent.
        /// </summary>
        public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            object url = URL;
            Navigate2(ref url, ref Flags, ref TargetFrameName, ref PostData, ref Headers);
        }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            string url = Convert.ToString(URL);
            string headers = Headers as string;
            bool newWindow = (Flags != null && !(Flags is System.Reflection.Missing) && (Convert.ToInt32(Flags) & navOpenInNewWindow) != 0)
                || string.Equals(TargetFrameName as string, "_blank", StringComparison.OrdinalIgnoreCase);
            if (newWindow)
                OpenNewWindow(url, headers);
            else
                NavigateTo(url, headers, -1);
        }

        public void GoBack()
        {
            if (m_HistoryIndex < 1)
                throw new COMException("Unspecified error", unchecked((int)0x80004005));
            NavigateTo(m_History[m_HistoryIndex - 1], null, m_HistoryIndex - 1);
        }

        public void GoForward()
        {
            if (m_HistoryIndex + 1 >= m_History.Count)
                throw new COMException("Unspecified error", unchecked((int)0x80004005));
            NavigateTo(m_History[m_HistoryIndex + 1], null, m_HistoryIndex + 1);
        }

        /// <summary>
        /// The home page: this host has no Internet Explorer start page, so it is about:blank.
        /// </summary>
        public void GoHome()
        {
            NavigateTo(PageLoader.Blank, null, -1);
        }

        /// <summary>
        /// Reads the current page again. Like Internet Explorer's refresh, it raises no
        /// BeforeNavigate2, NavigateComplete2 or DocumentComplete, and adds no history entry. A page
        /// that cannot be read any more stays as it was.
        /// </summary>
        public void Refresh2()
        {
            if (m_Document == null)
                return;
            HtmlAgilityPack.HtmlDocument html;
            m_Busy = true;
            try
            {
                html = PageLoader.Load(m_LocationURL, m_Headers);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                m_Busy = false;
            }
            ShowDocument(html, m_LocationURL);
            RaiseTitleChange();
        }

        /// <summary>
        /// BeforeNavigate2 first: a handler that cancels, or that starts another navigation of this
        /// browser, ends this one. Addresses of other schemes (actiondo:, javascript: ...) then load
        /// nothing. historyIndex: -1 for a new history entry, else the entry GoBack/GoForward go to.
        /// </summary>
        private void NavigateTo(string url, string headers, int historyIndex)
        {
            int navigation = ++m_NavigationCount;
            DWebBrowserEvents2_BeforeNavigate2Event before = new DWebBrowserEvents2_BeforeNavigate2Event(this, url, false);
            if (BeforeNavigate2 != null)
                BeforeNavigate2(this, before);
            if (before.cancel || navigation != m_NavigationCount)
                return;
            string location = PageLoader.GetLocation(url);
            if (location == null)
                return;

            HtmlAgilityPack.HtmlDocument html = null;
            m_Busy = true;
            RaiseStatusText(location);
            if (ProgressChange != null)
                ProgressChange(this, new DWebBrowserEvents2_ProgressChangeEvent(0, 100));
            try
            {
                html = PageLoader.Load(location, headers);
            }
            catch (Exception e)
            {
                m_Busy = false;
                DWebBrowserEvents2_NavigateErrorEvent error = new DWebBrowserEvents2_NavigateErrorEvent(this, location, GetStatusCode(e), false);
                if (NavigateError != null)
                    NavigateError(this, error);
                if (error.cancel || navigation != m_NavigationCount)
                    return;
                html = new HtmlAgilityPack.HtmlDocument();
                html.LoadHtml("<html><head><title>无法显示网页</title></head><body><p>无法显示网页</p><p>"
                    + HtmlAgilityPack.HtmlDocument.HtmlEncode(location) + "</p><p>"
                    + HtmlAgilityPack.HtmlDocument.HtmlEncode(e.Message) + "</p></body></html>");
            }

            m_Headers = headers;
            if (historyIndex == -1)
            {
                m_History.RemoveRange(m_HistoryIndex + 1, m_History.Count - m_HistoryIndex - 1);
                m_History.Add(location);
                m_HistoryIndex = m_History.Count - 1;
            }
            else
                m_HistoryIndex = historyIndex;
            ShowDocument(html, location);
            if (NavigateComplete2 != null)
                NavigateComplete2(this, new DWebBrowserEvents2_NavigateComplete2Event(this, location));
            RaiseTitleChange();
            if (CommandStateChange != null)
            {
                CommandStateChange(this, new DWebBrowserEvents2_CommandStateChangeEvent(CSC_NAVIGATEFORWARD, m_HistoryIndex + 1 < m_History.Count));
                CommandStateChange(this, new DWebBrowserEvents2_CommandStateChangeEvent(CSC_NAVIGATEBACK, m_HistoryIndex > 0));
            }
            m_Busy = false;
            if (ProgressChange != null)
                ProgressChange(this, new DWebBrowserEvents2_ProgressChangeEvent(-1, 100));
            RaiseStatusText("完成");
            if (DocumentComplete != null)
                DocumentComplete(this, new DWebBrowserEvents2_DocumentCompleteEvent(this, location));
        }

        /// <summary>
        /// A page asking for a new window: NewWindow2 first. The browser a handler hands back in
        /// ppDisp loads the page. When NewWindow2 neither hands one back nor cancels, NewWindow3
        /// follows (flags: a user-started first window). Left open by both, the page loads here, as
        /// this host has no separate Internet Explorer window.
        /// </summary>
        private void OpenNewWindow(string url, string headers)
        {
            DWebBrowserEvents2_NewWindow2Event e2 = new DWebBrowserEvents2_NewWindow2Event(null, false);
            if (NewWindow2 != null)
                NewWindow2(this, e2);
            AxWebBrowser target = e2.ppDisp as AxWebBrowser;
            if (target == null && !e2.cancel)
            {
                DWebBrowserEvents2_NewWindow3Event e3 = new DWebBrowserEvents2_NewWindow3Event(null, false, NWMF_USERINITED | NWMF_FIRST, m_LocationURL, url);
                if (NewWindow3 != null)
                    NewWindow3(this, e3);
                target = e3.ppDisp as AxWebBrowser;
                if (target == null && !e3.cancel)
                    target = this;
            }
            if (target != null)
                target.NavigateTo(url, headers, -1);
        }
        #endregion

        private void ShowDocument(HtmlAgilityPack.HtmlDocument html, string location)
        {
            m_Document = new HTMLDocumentClass(html, location, m_View);
            m_LocationURL = location;
            m_View.Text = m_Document.GetText();
        }

        /// <summary>
        /// The page's title, or its address when it has none.
        /// </summary>
        private void RaiseTitleChange()
        {
            if (TitleChange != null)
            {
                string title = m_Document.title;
                TitleChange(this, new DWebBrowserEvents2_TitleChangeEvent(title.Length > 0 ? title : m_LocationURL));
            }
        }

        private void RaiseStatusText(string text)
        {
            if (StatusTextChange != null)
                StatusTextChange(this, new DWebBrowserEvents2_StatusTextChangeEvent(text));
        }

        /// <summary>
        /// The http status of a refused request, else the urlmon error code.
        /// </summary>
        private static int GetStatusCode(Exception e)
        {
            WebException we = e as WebException;
            if (we != null && we.Response is HttpWebResponse)
                return (int)((HttpWebResponse)we.Response).StatusCode;
            if (e is FileNotFoundException || e is DirectoryNotFoundException)
                return INET_E_RESOURCE_NOT_FOUND;
            return INET_E_DOWNLOAD_FAILURE;
        }
    }
}
