/*
 * Hosts several ActiveX web browsers as tabs of one TabControl, each tab holding one browser as
 * its first child, with a BrowserHistory object in the tab's Tag and a WebBrowserObject in the
 * browser's Tag. CreateNewBrowser builds each tab, wires every browser event back into this class
 * and selects the new tab, so the Navigate methods can then work on whichever tab is selected.
 * Browser events report to the server interface: it may cancel navigation, it is told the URL
 * before each navigate, and it is asked to refresh its commands when the selected tab's
 * back/forward state or selection changes. LoadWebBrowser reuses a matching tab where it can and
 * otherwise opens a new one.
 */
using System;
using System.Collections.Generic;
using AxSHDocVw;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.UI
{
    public class MyWebBrowser
    {
        private TabControl Parent;
        IWebBrowserSetting Setting;
        private Control ControlUrl;
        /// <summary>
        /// Per-tab back/forward availability, kept in the TabPage's Tag and updated from
        /// CommandStateChange. A new tab starts with both false.
        /// </summary>
        class BrowserHistory
        {
            public bool CanBack;
            public bool CanForward;
            public BrowserHistory()
            {
                this.CanForward = this.CanBack = false;
            }
        }

        private IWebBrowserServer Server;
        public MyWebBrowser(TabControl tabParent, Control conUrl, IWebBrowserServer IServer, IWebBrowserSetting Setting)
        {
            Parent = tabParent;
            Server = IServer;
            this.Setting = Setting;
            ControlUrl = conUrl;
            // Disposes a tab's browser whenever its tab leaves the control, whatever code removed
            // it.
            Parent.ControlRemoved += new ControlEventHandler(Parent_ControlRemoved);

            Parent.SelectedIndexChanged += new EventHandler(Parent_SelectedIndexChanged);
            Parent.Click += new EventHandler(Parent_Click);
        }

        #region 控件事件
        private void _axWebBrowser_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
        {
            string Url = e.uRL.ToString();
            // The server decides per URL whether the navigation goes ahead; true cancels it.
            e.cancel = Server.BeforeNavigate(sender as AxWebBrowser, Url);
        }

        private void axWebBrowser1_NavigateComplete2(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateComplete2Event e)
        {
        }

        private void axWebBrowser1_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
        }

        private void axWebBrowser1_ProgressChange(object sender, AxSHDocVw.DWebBrowserEvents2_ProgressChangeEvent e)
        {
        }

        private void axWebBrowser1_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
        {
        }

        private void axWebBrowser1_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
        {
            AxWebBrowser Browser = sender as AxWebBrowser;
            if (Browser != null)
            {
                // Titles shorter than 8 characters are shown whole; longer ones keep the first 8
                // plus "...", e.g. "Example Domain" becomes "Example ...".
                if (e.text.Length < 8)
                    Browser.Parent.Text = e.text;
                else
                    Browser.Parent.Text = e.text.Substring(0, 8) + "...";
            }
        }
        /// <summary>
        /// Stores a back (GoBack true) or forward flag for the browser's tab and asks the server to
        /// refresh its commands only when the flag actually changed and the tab is the selected
        /// one. Hidden tabs just keep their state until they are selected.
        /// </summary>
        private void BrowserHistoryChanged(AxWebBrowser Browser, bool GoBack, bool Value)
        {
            BrowserHistory bh = Browser.Parent.Tag as BrowserHistory;
            if (GoBack)
            {
                if (Value != bh.CanBack)
                {
                    bh.CanBack = Value;
                    if (Browser.Parent == Parent.SelectedTab)
                        Server.ChangeFunctionDisable();
                }
            }
            else
            {
                if (Value != bh.CanForward)
                {
                    bh.CanForward = Value;
                    if (Browser.Parent == Parent.SelectedTab)
                        Server.ChangeFunctionDisable();
                }
            }
        }
        private void axWebBrowser1_CommandStateChange(object sender, AxSHDocVw.DWebBrowserEvents2_CommandStateChangeEvent e)
        {
            // Command 1 is the forward-button state and command 2 the back-button state, as the
            // WebBrowser control reports them; other commands are ignored.
            if (e.command == 1)
            {
                BrowserHistoryChanged(sender as AxWebBrowser, false, e.enable);
            }
            else if (e.command == 2)
            {
                BrowserHistoryChanged(sender as AxWebBrowser, true, e.enable);
            }
        }

        private void axWebBrowser1_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
        {
            // Only when the OpenWindows setting is "0" does the popup go into a new tab; otherwise
            // the event is left untouched.
            if (Setting.GetStringInfo("SystemSet", "OpenWindows") == "0")
            {
                this.NavigateInNewBrowser2(e, new WebBrowserObjectPage());
                // NavigateInNewBrowser2 sets cancel to true; this later assignment leaves it
                // false, so the popup goes ahead inside the browser handed back through ppDisp.
                e.cancel = false;
            }
        }

        private void axWebBrowser1_NewWindow3(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow3Event e)
        {
            if (Setting.GetStringInfo("SystemSet", "OpenWindows") == "0")
            {
                // With the setting at "0" the popup window is always cancelled; a new tab is
                // opened for its URL only when the flags are not exactly 4.
                if (Convert.ToInt32(e.dwFlags) == 0x04)
                { }
                else//IE中点击链接，ToInt32：4  例：如果按动ctrl+f5键，ToInt32：1
                    this.NavigateInNewBrowser(e.bstrUrl);
                e.cancel = true;
            }
        }

        private void _axWebBrowser_VisibleChanged(object sender, EventArgs e)
        {
            // A browser becoming hidden closes its own tab.
            if (!((AxWebBrowser)sender).Visible)
                Parent.TabPages.Remove(((AxWebBrowser)sender).Parent as TabPage);
        }

        private void axWebBrowser1_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            AxWebBrowser wb = sender as AxWebBrowser;
            enuBrowserType bType = ((WebBrowserObject)wb.Tag).BType;
            // Picks the tab icon from the browser's WebBrowserObject type, replacing the index 14
            // that CreateNewBrowser gives every new tab. The cast needs every browser Tag to be a
            // WebBrowserObject.
            if (bType == enuBrowserType.DirectoryData || bType == enuBrowserType.Tags)
                ((TabPage)wb.Parent).ImageIndex = 15;
            else if (bType == enuBrowserType.Page || bType == enuBrowserType.Mail)
                ((TabPage)wb.Parent).ImageIndex = 16;
            else
                ((TabPage)wb.Parent).ImageIndex = 17;
        }
        #endregion

        #region 外部使用的功能
        public AxWebBrowser NowWebBrowser
        {
            get
            {
                // The browser is always the first child of its tab, as placed by
                // CreateNewBrowser. Null when there are no tabs or the selected tab is empty.
                if (this.Parent.TabPages.Count > 0 && this.Parent.SelectedTab.Controls.Count > 0)
                    return this.Parent.SelectedTab.Controls[0] as AxWebBrowser;
                else
                    return null;
            }
        }
        /// <summary>
        /// Null when no tab is selected, so CanBack and CanForward need a selected tab to read
        /// from.
        /// </summary>
        BrowserHistory NowBrowserHistory
        {
            get
            {
                if (this.Parent.SelectedTab == null)
                    return null;
                return this.Parent.SelectedTab.Tag as BrowserHistory;
            }
        }
        public bool CanBack
        {
            get
            {
                return NowBrowserHistory.CanBack;
            }
        }
        public bool CanForward
        {
            get
            {
                return NowBrowserHistory.CanForward;
            }
        }
        public WebBrowserObject NowWebBrowserTag
        {
            get
            {
                // Needs a current browser; with no tabs NowWebBrowser is null.
                return (WebBrowserObject)NowWebBrowser.Tag;
            }
        }
        public void NavigateInCurrentBrowser(String Url)
        {
            // Null or empty URLs do nothing. The server is told the URL before the selected tab's
            // browser starts navigating.
            if (!string.IsNullOrEmpty(Url))
            {
                object Flag = null;

                object newUrl = Url;
                Server.SetUrl(Url);

                this.NowWebBrowser.Navigate2(ref newUrl, ref Flag, ref Flag, ref Flag, ref Flag);
            }
        }
        /// <summary>
        /// When the selected browser is already at this URL and the tag is job-task data, the tab
        /// is dropped and a fresh browser created; otherwise the current browser is just retagged.
        /// Either way the public overload then navigates whatever tab is selected, which after
        /// replacement is the new tab.
        /// </summary>
        private void NavigateInCurrentBrowser(String Url, WebBrowserObject BrowserTag)
        {
            if ((NowWebBrowser.LocationURL == Url) && (BrowserTag is WebBrowserObjectJobTaskData))
            {
                // Removing the tab fires Parent_ControlRemoved, which disposes its browser.
                Parent.TabPages.Remove(Parent.SelectedTab);
                AxWebBrowser TmpAxWebBrowser = CreateNewBrowser(BrowserTag);
                TmpAxWebBrowser.Silent = true;
            }
            else
                NowWebBrowser.Tag = BrowserTag;

            NavigateInCurrentBrowser(Url);
        }

        public void NavigateInNewBrowser(String Url)
        {
            NavigateInNewBrowser(Url, new WebBrowserObjectPage());
        }
        /// <summary>
        /// Builds a tab around a new browser docked to fill it, wires every event handler, then
        /// adds and selects the tab. Selecting it makes it the target of NowWebBrowser and raises
        /// SelectedIndexChanged, which refreshes the server's commands.
        /// </summary>
        private AxWebBrowser CreateNewBrowser(WebBrowserObject BrowserTag)
        {
            AxWebBrowser _axWebBrowser = new AxWebBrowser();
            _axWebBrowser.Tag = BrowserTag;
            TabPage TmpTabPage = new TabPage();
            // Every new tab takes the "BrowserTabNotSelected" colour from settings.
            TmpTabPage.BackColor = Setting.GetColor("BrowserTabNotSelected");
            TmpTabPage.Tag = new BrowserHistory();
            TmpTabPage.ImageIndex = 14;

            TmpTabPage.Controls.Add(_axWebBrowser);
            _axWebBrowser.Dock = DockStyle.Fill;
            _axWebBrowser.BeforeNavigate2 += new DWebBrowserEvents2_BeforeNavigate2EventHandler(_axWebBrowser_BeforeNavigate2);
            _axWebBrowser.DocumentComplete += new DWebBrowserEvents2_DocumentCompleteEventHandler(axWebBrowser1_DocumentComplete);
            _axWebBrowser.NavigateComplete2 += new DWebBrowserEvents2_NavigateComplete2EventHandler(axWebBrowser1_NavigateComplete2);
            _axWebBrowser.NavigateError += new DWebBrowserEvents2_NavigateErrorEventHandler(axWebBrowser1_NavigateError);
            _axWebBrowser.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(axWebBrowser1_NewWindow2);
            _axWebBrowser.NewWindow3 += new DWebBrowserEvents2_NewWindow3EventHandler(axWebBrowser1_NewWindow3);
            _axWebBrowser.ProgressChange += new DWebBrowserEvents2_ProgressChangeEventHandler(axWebBrowser1_ProgressChange);
            _axWebBrowser.StatusTextChange += new DWebBrowserEvents2_StatusTextChangeEventHandler(axWebBrowser1_StatusTextChange);
            _axWebBrowser.TitleChange += new DWebBrowserEvents2_TitleChangeEventHandler(axWebBrowser1_TitleChange);
            _axWebBrowser.CommandStateChange += new DWebBrowserEvents2_CommandStateChangeEventHandler(axWebBrowser1_CommandStateChange);
            _axWebBrowser.VisibleChanged += new EventHandler(_axWebBrowser_VisibleChanged);
            Parent.TabPages.Add(TmpTabPage);
            Parent.SelectedTab = TmpTabPage;
            _axWebBrowser.Silent = true;//silent=true 意味着请求脚本，窗口，或者用户界面将会取消。

            return _axWebBrowser;
        }
        public void NavigateInNewBrowser(String Url, WebBrowserObject BrowserTag)
        {
            AxWebBrowser TmpAxWebBrowser = CreateNewBrowser(BrowserTag);
            TmpAxWebBrowser.Silent = true;
            if ((Url != null) && (Url.Length > 0))
            {
                TmpAxWebBrowser.Parent.Text = Url.Length > 12 ? Url.Substring(0, 9) + "..." : Url;
                object Flag = null;
                try
                {
                    Server.SetUrl(Url);
                    TmpAxWebBrowser.Navigate(Url, ref Flag, ref Flag, ref Flag, ref Flag);
                }
                catch
                {
                    // If the navigate throws, the tab just created is removed again, which also
                    // disposes its browser.
                    Parent.TabPages.Remove(TmpAxWebBrowser.Parent as TabPage);
                }
            }
        }
        /// <summary>
        /// Sends the post data as a URL-encoded "userinfo" query value rather than as a request
        /// body; only the form content-type header is passed to Navigate2.
        /// </summary>
        public void NavigateInNewBrowser(Object Url, Object PostData, WebBrowserObject BrowserTag)
        {
            AxWebBrowser TmpAxWebBrowser = CreateNewBrowser(BrowserTag);
            TmpAxWebBrowser.Silent = true;
            if (Url != null && Url.ToString().Length > 0)
            {
                try
                {
                    object Flag = null;
                    object PostFlags = "Content-Type: application/x-www-form-urlencoded";
                    // Drops the first nine characters (the length of "userinfo="), e.g.
                    // "userinfo=a b" becomes "a b" and is then encoded as "a+b". Post data shorter
                    // than nine characters, or null, throws and falls to the catch, which removes
                    // the tab.
                    PostData = PostData.ToString().Substring(9, PostData.ToString().Length - 9);
                    PostData = System.Web.HttpUtility.UrlEncode(PostData.ToString());
                    Url = Url.ToString() + "?userinfo=" + PostData.ToString();
                    Server.SetUrl(Url.ToString());
                    TmpAxWebBrowser.Navigate2(ref Url, ref Flag, ref Flag, ref Flag, ref PostFlags);
                }
                catch
                {
                    Parent.TabPages.Remove(TmpAxWebBrowser.Parent as TabPage);
                }
            }
        }
        public void NavigateInNewBrowser2(AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e, WebBrowserObject BrowserTag)
        {
            AxWebBrowser TmpAxWebBrowser = CreateNewBrowser(BrowserTag);
            TmpAxWebBrowser.Silent = true;
            // Handing the new browser's Application object back through ppDisp makes the popup
            // load inside the new tab instead of a separate window.
            e.ppDisp = TmpAxWebBrowser.Application;
            e.cancel = true;
        }
        #endregion

        /// <summary>
        /// Scans the tabs in order and reuses the first one that matches; if none matches, a new
        /// tab is opened. Each reuse selects the tab first, because NavigateInCurrentBrowser works
        /// on the selected tab.
        /// </summary>
        public void LoadWebBrowser(string url, WebBrowserObject hewb)
        {
            for (int i = 0; i < Parent.TabPages.Count; i++)
            {
                TabPage _tp = Parent.TabPages[i];
                string tabName = _tp.Text;
                // Split always returns at least one element, so the name is always cut at the
                // first '_' and then to at most 8 characters, e.g. "ABCDEFGHIJ_x" gives
                // "ABCDEFGH".
                if (tabName.Split('_').Length > 0)
                {
                    tabName = tabName.Split('_')[0];
                    if (tabName.Length >= 8)
                        tabName = tabName.Substring(0, 8);
                }
                // A tab whose trimmed name equals the task name is reused, whatever the browser
                // type.
                if (hewb.TaskName != null)
                {
                    if (tabName == hewb.TaskName)
                    {
                        Parent.SelectedTab = _tp;
                        _tp.Text = url;
                        ((AxWebBrowser)_tp.Controls[0]).Tag = hewb;
                        NavigateInCurrentBrowser(url, hewb);
                        return;
                    }
                }
                // A FixStartUrl request only reuses a tab whose browser tag is a FixStartUrl
                // object with the same start URL; such requests never fall through to the name
                // rules below.
                if (hewb.BType == enuBrowserType.FixStartUrl)
                {
                    WebBrowserObjectFixStarUrl f = ((AxWebBrowser)_tp.Controls[0]).Tag as WebBrowserObjectFixStarUrl;
                    if (f != null && url == f.StartUrl)
                    {
                        Parent.SelectedTab = _tp;
                        _tp.Text = url;
                        ((AxWebBrowser)_tp.Controls[0]).Tag = hewb;
                        NavigateInCurrentBrowser(url, hewb);
                        // Walks backwards so that removing a tab does not shift the indexes still
                        // to be checked. Every tab whose AccessibleName contains "waiting.html" is
                        // closed.
                        for (int j = Parent.TabPages.Count - 1; j >= 0; j--)
                        {
                            TabPage tp = Parent.TabPages[j];
                            if (tp.AccessibleName != null)
                            {
                                if (tp.AccessibleName.IndexOf("waiting.html") != -1)
                                    Parent.TabPages.Remove(tp);
                            }
                        }
                        return;
                    }
                }
                else
                {
                    // Tabs named like a local path (containing ":\"), the fixed waiting-page name,
                    // or empty are reused for any request.
                    if (tabName.IndexOf(":\\") != -1 || tabName == "等待页面" || string.IsNullOrEmpty(tabName))
                    {
                        Parent.SelectedTab = _tp;
                        _tp.Text = url;
                        ((AxWebBrowser)_tp.Controls[0]).Tag = hewb;
                        NavigateInCurrentBrowser(url, hewb);
                        return;
                    }
                    // DirectoryData requests take over any tab except the two fixed names checked
                    // here.
                    if (hewb.BType == enuBrowserType.DirectoryData && tabName != "欢迎界面" && tabName != "信息管理")
                    {
                        Parent.SelectedTab = _tp;
                        _tp.Text = url;
                        ((AxWebBrowser)_tp.Controls[0]).Tag = hewb;
                        NavigateInCurrentBrowser(url, hewb);
                        return;
                    }
                    // The two help pages may only reuse the tabs carrying those two fixed names.
                    if (((url.IndexOf("\\Help\\InfoManage.html") != -1) || (url.IndexOf("\\Help\\welcome.html") != -1)) && (tabName == "欢迎界面" || tabName == "信息管理"))
                    {
                        Parent.SelectedTab = _tp;
                        _tp.Text = url;
                        ((AxWebBrowser)_tp.Controls[0]).Tag = hewb;
                        NavigateInCurrentBrowser(url, hewb);
                        return;
                    }
                }
            }

            NavigateInNewBrowser(url, hewb);
        }

        /// <summary>
        /// Closes only the first tab whose browser tag reports that it represents obj. Every tab
        /// must hold a browser with a WebBrowserObject tag.
        /// </summary>
        public void RemoveObjectPage(object obj)
        {
            foreach (TabPage tp in Parent.TabPages)
            {
                if (((WebBrowserObject)((AxWebBrowser)tp.Controls[0]).Tag).IsObject(obj))
                {
                    Parent.TabPages.Remove(tp);
                    break;
                }
            }
        }
        #region 控件事件
        private void Parent_ControlRemoved(object sender, ControlEventArgs e)
        {
            TabPage _tp = e.Control as TabPage;
            if (e.Control != null && e.Control.Controls.Count > 0)
            {
                AxWebBrowser _axWebBrowser = e.Control.Controls[0] as AxWebBrowser;
                if (_axWebBrowser != null)
                    _axWebBrowser.Dispose();
            }
        }
        private void Parent_Click(object sender, EventArgs e)
        {
        }
        private void Parent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes refresh the server's commands so that they follow the newly
            // selected tab's history state.
            if (this.Parent.SelectedTab != null)
                Server.ChangeFunctionDisable();
        }
        #endregion
    }
}
