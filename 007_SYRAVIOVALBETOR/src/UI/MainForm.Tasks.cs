/*
 * Handles tasks for the main form: creating, editing and running tasks, rebuilding task data pages
 * in the embedded browser, sending mail, uploading data and setting which command IDs are
 * disabled. Most methods read the current resource and task from m_ConTaskTypeManager, the current
 * browser and its tag from m_WebBrowser, and paths and messages from m_Setting. Running a local
 * task calls BeginWaiting and then ChangeFunctionDisable, so the menu matches the new state. The
 * form also serves export settings from files or user settings, forwards login checks to
 * Schedule.m_AllSetting, and takes a send-mail ID either from a WM_COPYDATA message or from a
 * value set before load.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using System.Data;
using System.Web;
using mshtml;
using System.IO;

using AxSHDocVw;
using SHDocVw;

using SYRAVIO.DalvoLin.DalvoLinControls;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.Urls;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.DataManage.DBTEntity;
using SYRAVIO.VALBETOR.DataManage;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.GeneralBase;


namespace SYRAVIO.VALBETOR.UI
{
    public partial class MainForm : System.Windows.Forms.Form,
        AllSetting.IMainForm,
        AutoHintWindow.IAutoHintWindowServer,
        ITaskObjectUI,
        ILeftTabControl,
        SYRAVIO.DalvoLin.DalvoLinControls.ILabelButtonListSetting,
        IConTaskTypeManager,
        IMenuToolBarSetting,
        IWebBrowserServer,
        SYRAVIO.DalvoLin.DalvoLinControls.IIEFavoritesServer,
        IExecuteCommand,
        SYRAVIO.DalvoLin.ExportData.IExportServer
    {
        private delegate bool dgtCommand(int CommandID);
        private delegate void dgtPromoptServerMessageInMainThread(int Tag);
        private delegate void dgtTaskProgressChanged(TaskObject task, int NowIndex, int Sum, int NewResultCount);

        /// <summary>
        /// Sends the body twice: first as a direct POST whose response is closed unread, then again
        /// to the same url in a new browser window. Both sends carry the body after the character
        /// substitutions below.
        /// </summary>
        private void Post(string url, string Postdata)
        {
            //打开新窗口传送Post数据
            Encoding encode = Encoding.GetEncoding("utf-8");
            // Spaces and percent signs are swapped for other characters before encoding, and the
            // same altered body is used for both sends.
            Postdata = Postdata.Replace(" ", "ぁ");
            Postdata = Postdata.Replace("%", "ぃ");
            Postdata = Postdata.Replace("sender@mail.example", "recipient@mail.example");
            byte[] bytedata = encode.GetBytes(Postdata);
            System.Net.HttpWebRequest requ = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            requ.Method = "POST";
            // ContentLength must be the UTF-8 byte count, not the string length, because each
            // substitute character takes three bytes.
            requ.ContentLength = bytedata.Length;
            System.IO.Stream stream;
            stream = requ.GetRequestStream();
            stream.Write(bytedata, 0, bytedata.Length);
            stream.Close();
            // The response is closed without being read, which completes the request and releases
            // its connection.
            requ.GetResponse().Close();

            m_WebBrowser.NavigateInNewBrowser(url, Postdata, new WebBrowserNavigateUrl());
        }

        /// <summary>
        /// Maps a select value to a status code. "AllPosition" gives -100, "SearchIndex" gives 0,
        /// "name|3" gives 3, and any value without exactly one '|' gives 0. A non-numeric part
        /// after the bar makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private int GetTypeInt(String str)
        {
            if (str == "AllPosition")
                return -100;
            else if (str == "SearchIndex")
                return 0;

            if (str.Split('|').Length == 2)
                return Convert.ToInt32(str.Split('|')[1]);
            else
                return 0;
        }

        /// <summary>
        /// Copies an existing file into filepath and returns the path of the copy. A missing file
        /// yields an empty string.
        /// </summary>
        private string CopyNewTempFileName(string filepath, string oldFileName)
        {
            if (System.IO.File.Exists(oldFileName))
            {
                //复制新文件到页面中...
                int i = oldFileName.LastIndexOfAny(new char[] { '\\', '/' }); ;
                // Substring(i) keeps the separator, so filepath "…\tmp" with "C:\x\a.jpg" gives
                // "…\tmp\a.jpg". A bare name with no separator is appended directly to filepath.
                string newfile = filepath + (i == -1 ? oldFileName : oldFileName.Substring(i)); ;
                // Any file of the same name is overwritten. The return value drops the length of
                // StartupPath plus one character, so it is a relative path only when filepath lies
                // under Application.StartupPath.
                System.IO.File.Copy(oldFileName, newfile, true);

                //返回新文件路径...
                return newfile.Substring(Application.StartupPath.Length + 1);
            }
            else
                return "";
        }

        /// <summary>
        /// 改变菜单的有效性
        /// </summary>
        public void ChangeFunctionDisable()
        {
            // Without a current browser tag, every button set keeps its current state.
            if (m_WebBrowser.NowWebBrowserTag == null)
                return;

            // The list starts with a comma, and the IDs added here are wrapped in commas. A
            // Replace of ",201," therefore matches only the whole ID 201 and not 2010, and
            // replacing it with ",," keeps the neighbouring IDs wrapped.
            String str = ",";

            if (treeViewDataClass.Visible)
            {
                // 当选择节点后 禁止以下菜单   修改 删除 复制到,移动到 
                str += "201,202,203,204,205,220,";
                str += GetEnableMenuByCommandID((int)MenuArea.Resource_Dir);
            }
            else
            {
                // 当选择节点后 禁止以下菜单   分享 互转 筛选规则  表单测试 搜索职位 DEL 自动执行已选择的任务
                str += "201,401,402,403,405,406,408,409,410,411,412,";
                str += GetEnableMenuByCommandID((int)MenuArea.Task_Task);
            }

            str += GetEnableMenuByCommandID((int)MenuArea.WebBrowser_navigate);

            // For the mail resource with TaskIsQzbMailApplication, 202 to 205 are added to the
            // list and 201 is taken out again.
            if (m_JobSearchAdapter != null && m_ConTaskTypeManager.NowResource.Type == (int)InfoResourceType.Mail && TaskIsQzbMailApplication)
            {
                str += ",202,203,204,205,";
                str = str.Replace(",201,", ",,");
            }

            // The same change applies when a tree resource has a top-level task selected, that is,
            // one whose TBParentID is 0.
            if (m_ConTaskTypeManager.NowResource.IsTree && m_ConTaskTypeManager.NowTask != null
                && m_ConTaskTypeManager.NowTask.TBParentID == 0)
            {
                str += ",202,203,204,205,";
                str = str.Replace(",201,", ",,");
            }

            if (!m_ConTaskTypeManager.NowResource.IsTree &&
                m_ConTaskTypeManager.NowTask != null &&
                m_ConTaskTypeManager.NowResource.Type == (int)InfoResourceType.Mail &&
                !TaskIsQzbMailApplication)
            {
                // For a non-tree mail resource without TaskIsQzbMailApplication, IDs 201 to 204
                // are removed from the list passed to SetDisable.
                str = str.Replace(",202,", ",,").Replace(",203,", ",,").Replace(",204,", ",,").Replace(",201,", ",,");
            }


            m_LeftLabelButtonList.SetDisable(str);
            m_TopPicButtons.SetDisable(str);
            m_BrowserTools.SetDisable(str);
        }

        private void RefreshTaskData()
        {
            // Mail tasks shown in a mail browser are redrawn by ShowTaskData. Every other case
            // builds an HTML page from the database and navigates the current browser to it.
            if (m_ConTaskTypeManager.ResourceType == (int)InfoResourceType.Mail && m_ConTaskTypeManager.NowTask != null && m_WebBrowser.NowWebBrowserTag.TaskObject.ResourceType == (int)InfoResourceType.Mail)
            {
                //分页 搜索

                ShowTaskData(m_ConTaskTypeManager.NowTask);
            }
            else
            {
                //实习 职位

                AxWebBrowser browser = m_WebBrowser.NowWebBrowser;
                WebBrowserObject webBrowserTag1 = m_WebBrowser.NowWebBrowserTag;

                if (webBrowserTag1.TaskObject != null && webBrowserTag1.TaskObject.ResourceType == (int)InfoResourceType.Job)
                {
                    return;
                }

                SYRAVIO.VALBETOR.UI.MyHtmlDocument HtmlDocument = new MyHtmlDocument(browser.Document);

                // While the current page is the waiting page, no field is read and nothing is
                // refreshed.
                if (HtmlDocument.Url.IndexOf("waiting.html") != -1)
                    return;

                // The search box value is stored on the browser tag; it becomes the like filter on
                // TBTitle and is passed on to the page builder.
                webBrowserTag1.m_Serach = HtmlDocument.GetObjetValueByObjID("txtSerach", "input");

                int totalCount = 0;
                DataTable AllData;

                // An XML-backed resource writes its data to a file and then shows
                // modepage\Data_<ResourceID>.html under the settings path, for example
                // Data_12.html for resource 12.
                if (webBrowserTag1.TaskObject.ParentResource.IsXmlData)
                {
                    webBrowserTag1.m_OrderType = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                    CreateXmlTaskDataFile(webBrowserTag1);
                    this.NavigateInCurrentBrowser(this.m_Setting.SettingPath + "modepage\\Data_" + webBrowserTag1.TaskObject.ResourceID.ToString() + ".html");
                }
                else
                {
                    if (webBrowserTag1.TaskObject.ResourceType == (int)InfoResourceType.Job)
                    {
                        webBrowserTag1.m_OrderType = HtmlDocument.GetObjetValueByObjID("select3", "select");
                        int Type = GetTypeInt(HtmlDocument.GetObjetValueByObjID("select3", "select"));
                        string[] operators = null;
                        if (Type == -100)
                            operators = new string[3] { "=", "like", "<>" };
                        else
                            operators = new string[3] { "=", "like", "=" };

                        webBrowserTag1.m_Order[0] = HtmlDocument.GetObjetValueByObjID("JobSearchSelect", "select");
                        webBrowserTag1.m_Order[1] = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        webBrowserTag1.m_Order[2] = HtmlDocument.GetObjetValueByObjID("select3", "select");

                        AllData = new EntityJob().GetAllEntityByValues(new object[3] { webBrowserTag1.TaskID, webBrowserTag1.m_Serach, Type },
                            new string[3] { "TBTaskID", webBrowserTag1.m_Order[0], "TBStatus" }, operators, "",
                            new string[2] { webBrowserTag1.m_Order[0], "TBScore" },
                            new string[2] { "1", "1" },
                             webBrowserTag1.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, ref totalCount);

                        webBrowserTag1.m_Order[0] = HtmlDocument.GetObjetValueByObjID("JobSearchSelect", "select");
                        webBrowserTag1.m_Order[1] = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        webBrowserTag1.m_Order[2] = HtmlDocument.GetObjetValueByObjID("select3", "select");
                        this.m_CreateHtmlFile.SetJobTaskPage(AllData,
                            Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "JobPate"),
                            Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "JobPateTemp"),
                            totalCount, webBrowserTag1.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage,
                            webBrowserTag1.Status, webBrowserTag1.m_Serach,
                            webBrowserTag1.m_Order, SYRAVIO.VALBETOR.DataManage.Comm.ReadWriteConfig.SetNavigationByTaskID(webBrowserTag1.TaskID, webBrowserTag1.TaskName, webBrowserTag1.TaskObject.ParentResource.TBName), webBrowserTag1.TaskObject.TBSearchIndex, webBrowserTag1.TaskObject.AllKeywords);
                        this.NavigateInCurrentBrowser(Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "JobPateTemp"));
                    }
                    else
                    {
                        // m_OrderType must have the form "text|column". The part after '|' is the
                        // sort column for the query, and the part before it goes to the page
                        // builder. A value without '|' makes Split(...)[1] throw
                        // IndexOutOfRangeException.
                        webBrowserTag1.m_OrderType = HtmlDocument.GetObjetValueByObjID("m_Select", "select");
                        // Filters TBTaskID by equality, TBTitle with like against the search text
                        // and TBStatus by equality. Rows are sorted by the chosen column and then
                        // TBScore, and page ThisPage of DataCountPerPage rows is fetched.
                        // totalCount is filled by reference and handed to the page builder.
                        AllData = new EntityTaskData().GetAllEntityByValues(new object[3] { webBrowserTag1.TaskID, webBrowserTag1.m_Serach, webBrowserTag1.Status },
                            new string[3] { "TBTaskID", "TBTitle", "TBStatus" }, new string[3] { "=", "like", "=" }, "",
                             new string[2] { webBrowserTag1.m_OrderType.Split('|')[1], "TBScore" },
                            new string[2] { "1", "1" },
                             webBrowserTag1.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, ref totalCount);
                        this.m_CreateHtmlFile.SetStaticTaskPage(AllData,
                            Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TaskPate"),
                            Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"),
                            totalCount, webBrowserTag1.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage,
                            webBrowserTag1.Status, webBrowserTag1.m_Serach,
                            webBrowserTag1.m_OrderType.Split('|')[0], ReadWriteConfig.SetNavigationByTaskID(webBrowserTag1.TaskID, webBrowserTag1.TaskName, webBrowserTag1.TaskObject.ParentResource.TBName), webBrowserTag1.TaskObject.TBSearchIndex, webBrowserTag1.TaskObject.AllKeywords);

                        // Navigates to the same temp file that SetStaticTaskPage has just written,
                        // so the write must come first.
                        this.NavigateInCurrentBrowser(Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TaskpateTemp"));
                    }
                }
            }

        }

        private void ExecuteTask(TaskObject task)
        {
            // Job tasks run by loading a search URL into a browser, with the condition and name
            // encrypted by SymmetricMethod. Resource 278 uses the ExcuteJobSearch_New address
            // instead of ExcuteJobSearch.
            if (task.ResourceType == (int)InfoResourceType.Job)
            {
                WebBrowserObject browserTag = new WebBrowserObjectJobTaskData(task);
                System.Diagnostics.Debug.Assert(task != null);

                if (m_ConTaskTypeManager.NowResource.TBID == 278)
                {
                    m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl(UrlEnum.ExcuteJobSearch_New, SymmetricMethod.Encrypt(task.TBCondition)) + "&TaskName=" + SymmetricMethod.Encrypt(task.TBName), browserTag);
                }
                else
                {
                    m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl(UrlEnum.ExcuteJobSearch, SymmetricMethod.Encrypt(task.TBCondition)) + "&TaskName=" + SymmetricMethod.Encrypt(task.TBName), browserTag);
                }
            }
            else
            {
                // Other tasks run locally. BeginWaiting and ChangeFunctionDisable follow, so the
                // waiting state and the menu reflect the started task.
                task.Execute();
                BeginWaiting(task);
                this.ChangeFunctionDisable();
            }
        }

        private void SendMails(string IDs)
        {
            // When the adapter is not available, message 601 is shown and nothing is sent.
            if (m_JobSearchAdapter.IsValiable)
            {
                string xmlpath = EntityJob.GetMaliXmlTable(m_JobSearchAdapter.GetItems(IDs), IDs, m_Setting.SN);
                string url = m_JobSearchAdapter.GetUrl(UrlEnum.Mali_ResumeList, "");
                // The query part of the list URL becomes the POST body and the part before '?'
                // becomes the target. For example, "base?a=1" posts "a=1" plus xmlpath to "base".
                // A URL without '?' makes Split('?')[1] throw.
                string old = url.Split('?')[1];
                url += xmlpath;
                // Only the body copy has "utf-16" replaced with "gb2312". url, with the original
                // xmlpath appended, is used only for its part before '?'.
                old += xmlpath.Replace("utf-16", "gb2312");
                string postUrl = url.Split('?')[0];
                m_WebBrowser.NavigateInNewBrowser(postUrl, old, new WebBrowserNavigateUrl());
            }
            else
                m_Setting.MessageBox.ShowMessage(601);
        }

        private void ModifyTask(bool bIsModifyTask)
        {
            // A new task gets the current resource as its parent, and for tree resources it also
            // gets the selected task as its parent task.
            TaskObject task = bIsModifyTask ? m_ConTaskTypeManager.NowTask : TaskObject.GetNewTask(m_ConTaskTypeManager.NowResource, m_ConTaskTypeManager.NowResource.IsTree ? m_ConTaskTypeManager.NowTask : null);
            // ResetAutoExecute(true) is called only for an existing task. The
            // ResetAutoExecute(false) at the end runs in every case, including after a cancelled
            // dialog.
            if (bIsModifyTask)
                task.ResetAutoExecute(true);

            if (task.ResourceType == (int)InfoResourceType.Job)
            {
                if (bIsModifyTask)
                {
                    // The task name is added to the condition as "&taskname=" before the whole
                    // string is encrypted. A new job task opens the same page with an empty
                    // condition.
                    string conditionXml = task.TBCondition + "&taskname=" + task.TBName;
                    if (m_ConTaskTypeManager.NowResource.TBID == 278)
                    {
                        m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl(UrlEnum.NewOrderJobSearch_New, SymmetricMethod.Encrypt(conditionXml)), new WebBrowserObjectTaskData(task));
                    }
                    else
                    {
                        m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl(UrlEnum.NewOrderJobSearch, SymmetricMethod.Encrypt(conditionXml)), new WebBrowserObjectTaskData(task));
                    }
                }
                else
                {
                    if (m_ConTaskTypeManager.NowResource.TBID == 278)
                    {
                        m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl(UrlEnum.NewOrderJobSearch_New, ""), new WebBrowserObjectTaskData(task));
                    }
                    else
                    {
                        m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl(UrlEnum.NewOrderJobSearch, ""), new WebBrowserObjectTaskData(task));
                    }
                }
            }
            else
            {
                // Only a confirmed dialog changes the list. UpdateTask gets null for an edited
                // task and the task itself for a new one; the task is then selected and run at
                // once if ExcuteNow is set.
                if (FrmTaskBase.ShowSubItem(m_Setting, task, treeViewDataClass))
                {
                    m_ConTaskTypeManager.UpdateTask(bIsModifyTask ? null : task);
                    m_ConTaskTypeManager.SetSelectTaskObj(task);
                    if (FrmTaskBase.ExcuteNow)
                        this.ExecuteTask(task);
                }
            }
            task.ResetAutoExecute(false);
        }

        private void NewTaskAdded(bool ExcuteNow, TaskObject task)
        {
            // Resources are compared by reference. A task of another resource is only appended to
            // that resource's AllTasks and is not shown in the current list.
            if (task.ParentResource == m_ConTaskTypeManager.NowResource)
            {
                m_ConTaskTypeManager.UpdateTask(task);
                m_ConTaskTypeManager.SetSelectTaskObj(task);
            }
            else
                task.ParentResource.AllTasks.Add(task);
            if (ExcuteNow)
                this.ExecuteTask(task);
            task.ResetAutoExecute(false);
        }

        private void UploadData(string sIDs)
        {
            if (m_ExportData.CanExport)
            {
                int uploadcount;
                DataTable uploaddata = m_InfoDataBase.DBTDataTable.GetUploadData(sIDs, out uploadcount);
                // When the query reports a positive count, the user must confirm. Message 511 is
                // used when the table holds more than one row and 510 otherwise, and a refusal
                // stops the upload.
                if (uploadcount > 0)
                {
                    if (!m_Setting.MessageBox.GetMessageYes(uploaddata.Rows.Count > 1 ? 511 : 510))
                        return;
                }
                try
                {
                    string returnstr = m_ExportData.ExportData(m_CreateUploadData.CreateData(uploaddata, m_Setting.SettingPath));
                    System.Diagnostics.Trace.WriteLine(returnstr);
                    // A null return from ExportData updates no status and shows no message. Any
                    // exception is traced and reported with message 516, and upload status is left
                    // unchanged.
                    if (returnstr != null)
                    {
                        m_InfoDataBase.DBTDataTable.UpdateUploadStatus(sIDs);
                        m_Setting.MessageBox.ShowMessage(512);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.ToString());
                    m_Setting.MessageBox.ShowMessage(516);
                }
            }
            else
                m_Setting.MessageBox.ShowMessage(509);
        }

        #region IExportServer 成员

        /// <summary>
        /// 获得同步的各项信息
        /// </summary>
        /// <param name="Group"></param>
        /// <param name="Tag"></param>
        /// <returns></returns>
        public string GetExportSetting(string Group, string Tag)
        {
            // Groups starting with '@' are handled here; every other group is read from the user
            // settings.
            switch (Group)
            {
                // Tag must be XML text, and its first child seeds the directory dialog. Cancelling
                // breaks out of the switch and returns null.
                case "@SelectDir":
                    XmlDocument xml = new XmlDocument();
                    xml.LoadXml(Tag);
                    SYRAVIO.VALBETOR.UI.DataManagerForm.FrmSelectDir frm = new SYRAVIO.VALBETOR.UI.DataManagerForm.FrmSelectDir(m_Setting, 101, xml.FirstChild);
                    if (frm.ShowDialog() == DialogResult.OK)
                        return frm.SelectNode.Tag.ToString();
                    break;
                case "@TreeNode":
                    // "@TreeNode" and "@JobCondition" return the whole text of ServerDir.xml or
                    // JobCondition.xml in the settings folder. A missing file throws.
                    using (StreamReader sr = new StreamReader(m_Setting.SettingPath + "ServerDir.xml"))
                        return sr.ReadToEnd();
                case "@JobCondition":
                    using (StreamReader sr = new StreamReader(m_Setting.SettingPath + "JobCondition.xml"))
                        return sr.ReadToEnd();
                case "@UserInfo":
                    return m_Setting.UserInfo;
                case "@SettingPath":
                    return m_Setting.SettingPath;
                default:
                    return m_Setting.GetUserStringInfo(Group, Tag);
            }
            return null;
        }

        public void SaveExportSetting(string Group, string Tag, string Value)
        {
            // Mirrors GetExportSetting. The two file groups overwrite their whole file with Value,
            // and any other group, including "@SelectDir", goes to the user settings.
            switch (Group)
            {
                case "@TreeNode":
                    using (StreamWriter sr = new StreamWriter(m_Setting.SettingPath + "ServerDir.xml"))
                    {
                        sr.Write(Value);
                        sr.Close();
                    }
                    break;
                case "@JobCondition":
                    using (StreamWriter sr = new StreamWriter(m_Setting.SettingPath + "JobCondition.xml"))
                    {
                        sr.Write(Value);
                        sr.Close();
                    }
                    break;
                default:
                    m_Setting.SetUserStringInfo(Group, Tag, Value);
                    break;
            }
        }

        #endregion

        #region IMainForm 成员

        public bool Login(string Username, string Password)
        {
            // The password is stored before validation, so it stays set even when Validate returns
            // false.
            m_Setting.Password = Password;

            return Schedule.m_AllSetting.Validate(Username, Password);
        }

        public bool IsActiveAccount(string username)
        {
            return Schedule.m_AllSetting.IsActiveAccount(username);
        }

        #endregion

        private void MainForm_Load(object sender, EventArgs e)
        {
            // An ID set before the form loaded is handled here. Its first nine characters and
            // every '/' are stripped, the same as for a WM_COPYDATA message.
            if (!string.IsNullOrEmpty(m_CMSSendMailID))
            {
                m_CMSSendMailID = m_CMSSendMailID.Substring(9).Replace("/", "");
                DisposeCMSEvent();
            }
            m_NotifyIcon.Visible = true;
        }

        protected override void DefWndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WinMessageUtil.WM_COPYDATA:
                    // A message text shorter than nine characters makes Substring throw.
                    // base.DefWndProc still runs for WM_COPYDATA and for all other messages.
                    m_CMSSendMailID = WinMessageUtil.ReceiveMessage(ref m).Substring(9).Replace("/", "");
                    DisposeCMSEvent();
                    break;
            }
            base.DefWndProc(ref m);
        }
        #region ILeftTabControl 成员

        public void AddProgressValue(int nValue)
        {
        }

        #endregion
    }
}
