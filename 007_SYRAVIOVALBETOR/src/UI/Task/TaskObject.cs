/*
 * Runs one search task for a resource: it queues per-site jobs on the shared SearchDisposeManager,
 * takes extracted items back through SaveInfos and SaveExtractResult, filters them by keyword,
 * stores them, and reports progress to a static UI object. m_nStatus holds the run state: 0 never
 * run, 1 running, 2 stopped, 3 ended. Execute, Stop, the progress callbacks and a stop timer move
 * it between these states, and it decides whether work is still accepted. Progress is counted in
 * pages: each site adds MaxDownloadPage to the total, and finished or abandoned pages are added
 * back as sites report in. The static members are shared by every instance, so SDManager and
 * InitStaticInfo must be set up before any task runs or any temp task is made. Every constructor
 * is private, so instances come only from GetAllTasks, GetNewTask and GetTempTask.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.TaskManager;
using SYRAVIO.VALBETOR.SDManager;
using System.Diagnostics;
using System.Data.SqlClient;

namespace SYRAVIO.VALBETOR.UI.Task
{
    /// <summary>
    /// A task acts as its own callback target: the manager, the mail reader and the extractor call
    /// back into it through the interfaces it implements.
    /// </summary>
    public sealed class TaskObject : EntityTask, ITaskBase, EntityEmail.IMailProgress,
        SYRAVIO.VALBETOR.SDManager.ITaskThreadWatch, SYRAVIO.VALBETOR.TaskManager.IWorkTask,
        SYRAVIO.VALBETOR.TaskManager.IInfoExtractAbs
    {

        #region private

        /// <summary>
        /// The progress text seen at the previous stop-timer tick; timer_Tick compares against it
        /// to tell whether work is still moving.
        /// </summary>
        private String oldProgressString = "";

        /// <summary>
        /// When set, each newly stored row pushes a refresh to UIObject. Execute turns it on and
        /// the bAutoRefresh setter can turn it off.
        /// </summary>
        private bool m_bAutoRefresh = false;

        private System.Windows.Forms.Timer timer = null;
        /// <summary>
        /// Run state read by Status, CanExecute, CanStop, IsStop, IsExecuteEnd, Progress and
        /// ToString; any value outside 0 to 3 makes ToString throw.
        /// </summary>
        private int m_nStatus = 0;

        /// <summary>
        /// Its change callback is TaskProgressChanged, so AddSum and AddProgress calls end up in
        /// the UI notification below.
        /// </summary>
        private ProgressManager m_Progress;
        
        /// <summary>
        /// Shared extractor that every task uses to queue keyword and abstract extraction. It is
        /// built in InitStaticInfo.
        /// </summary>
        internal static SearchDispose m_SearchDispose;
        internal static SearchDisposeManager SDManager;

        /// <summary>
        /// Two site-index lists for temp tasks, read from the setting string: index 0 is used for
        /// keywords with no character above 128 and index 1 for all others.
        /// </summary>
        private static int[][] TempTaskWebSiteIndex;
        private static ITaskObjectUI UIObject;
        private static EntityResource ResourceTempTask;
        /// <summary>
        /// Counter for temp task IDs. InitStaticInfo resets it to -10 and GetTempTask decrements it
        /// before use, so temp IDs start at -11.
        /// </summary>
        private static int TempTaskID;

        /// <summary>
        /// Rows stored in the current run, excluding rows saved with DeleteNull. Execute resets it
        /// and it is shown in UI progress updates.
        /// </summary>
        private int m_NewResultCount = 0;

        #endregion

        #region construct func

        private TaskObject(EntityResource ParentResource)
            : base(ParentResource)
        {
            m_Progress = new ProgressManager(new ProgressManager.dgtProgressChanged(TaskProgressChanged));
        }

        private TaskObject(EntityResource ParentResource, string DefaultCondition)
            : this(ParentResource)
        {
            // Only a non-empty default replaces the condition set by the base constructor; a null
            // argument throws NullReferenceException here.
            if (DefaultCondition.Length > 0)
                m_ConditionManager.Value = DefaultCondition;
        }
        public override string ToString()
        {
                // Status 1 shows a percentage, except for resource type 3, which shows the text
                // progress instead. Status 2 also shows that text, and status 3 shows the time of
                // the last run.
                switch (m_nStatus)
                {
                    case 0:
                        return TBName;
                    case 1:
                        if (ResourceType == 3)
                            return TBName + "(" + m_Progress.ProgressString + ")";
                        else
                            return TBName + "(" + m_Progress.Progress + "%)";
                    case 2:
                        return TBName + "(" + m_Progress.ProgressString + ")";
                    case 3:
                        return TBName + "(" + m_LastExecuteTime.ToLongTimeString() + ")";
                    default:
                        throw new Exception("m_nStatus  Error!");
                }
        }
        private TaskObject(DataRow dr, EntityResource ParentResource)
            : base(dr, ParentResource)
        {
            m_Progress = new ProgressManager(new ProgressManager.dgtProgressChanged(TaskProgressChanged));
        }
        #endregion

        #region public
        public DateTime ExecuteTime
        {
            // Computed on every read from the last execution time and the auto-search setting.
            // ResetAutoExecute treats DateTime.MaxValue as meaning no next run.
            get { return AutoExecuteSetting.GetNextTime(m_LastExecuteTime, m_AutoSearch); }
        }

        public short InfoLength
        {
            get
            {
                // Number of result columns mapped for this resource; SaveInfos reads this many
                // Infos entries for type 1. Convert.ToInt16 throws OverflowException above 32767.
                return Convert.ToInt16(m_ParentResource.ResultIndexs.Length);
            }
        }
        /// <summary>
        /// PageIndex=0时,PageNo=1;
        /// </summary>
        public string GetSearchCondition(int PageNo)
        {
                // Page number is sent as a query-style suffix, so PageNo 3 yields the condition
                // value followed by "&PAGENO=3".
                return m_ConditionManager.Value + "&PAGENO=" + PageNo.ToString();
        }

        public void AddNextTask(ISiteTask siteTask, string ExtractRule, int PageIndex)
        {
            // Temp tasks use a limit of 0, so they never queue further pages. Other tasks queue
            // pages while PageIndex is below MaxDownloadPage.
            if (PageIndex < ((IsTempTask) ? 0 : (m_ParentResource.MaxDownloadPage)))
            {
                AddSDTask(siteTask, ExtractRule);
                if (PageIndex == 0)
                    m_Progress.AddSum(m_ParentResource.MaxDownloadPage);//只有第一次提交下载页面才加入进度
            }
            else
                m_Progress.AddProgress(m_ParentResource.MaxDownloadPage - PageIndex);
        }

        public string GetConditionValue(string ConditionName)
        {
            return m_ConditionManager.GetTypeValue(ConditionName);
        }

        private bool CheckKeywordNotInInfos(bool NeedCheck, string[] SaveInfos)
        {
            // Returns true when the item should be dropped. That happens when the Filter condition
            // is "0" and the title lacks every keyword, or when checking is requested and neither
            // the title nor field 2 holds a keyword.
            return ((m_ConditionManager.GetTypeValue("Filter") == "0" && KeywordsNotInString(SaveInfos[0]))
               || (NeedCheck && KeywordsNotInString(SaveInfos[0] + "\n" + SaveInfos[2])));
        }

        public bool SaveInfos(string SiteName, double Score, bool CheckHasKeyword, string[] Infos)
        {
            // A stopped task stores nothing. The return value tells the caller whether to keep
            // sending items, and it is false once stopped.
            if (IsStop)
                return false;

            if (m_ParentResource.IsXmlData)
            {
                if (!CheckKeywordNotInInfos(CheckHasKeyword, Infos))
                    m_ParentResource.SaveXmlData(m_ID, SiteName, m_SearchIndex, Infos);
            }
            else
            {
                // Six columns handed to EntityTaskData.SaveInfos. They start empty so that
                // unmapped columns are stored as empty strings, not null.
                String[] ts = new String[6];
                for (int i = 0; i < ts.Length; i++)
                    ts[i] = "";
                bool NeedReloadPubDate = true;

                // Type 4 items need a title longer than 5 characters, while type 3 only needs a
                // non-empty title.
                int MinLen = (ResourceType == 4) ? 5 : 0;
                switch (ResourceType)
                {
                    case 1:
                        String OtherInfo = "";
                        for (int i = 0; i < InfoLength; i++)
                        {
                            // A non-negative index names the target column. A negative one, such
                            // as -2, picks label ResultOtherInfos[2], which is joined with the
                            // value and appended to column 2.
                            int Index = m_ParentResource.ResultIndexs[i];
                            if (Index > -1)
                                ts[Index] = Infos[i];
                            else
                                OtherInfo += m_ParentResource.ResultOtherInfos[-Index] + Infos[i];
                        }
                        //对该字段赋值（作者、转载数、访问数信息）
                        ts[2] += OtherInfo;

                        // Rows with no source in column 4 fall back to the site name.
                        if (ts[4] == "")
                            ts[4] = SiteName;

                        if (CheckKeywordNotInInfos(CheckHasKeyword, ts))
                            return !IsStop;
                        break;
                    case 2:
                        // The item is dropped only when neither field 2 nor the title contains a
                        // keyword.
                        if (KeywordsNotInString(Infos[2]) && KeywordsNotInString(Infos[0]))
                            return !IsStop;
                        ts[0] = Infos[0];
                        ts[1] = Infos[1];
                        ts[2] = Infos[2];
                        ts[3] = Infos[3];
                        ts[4] = Infos[4];
                        if (ts[4].Trim().Length == 0)
                            ts[4] = SiteName;
                        // Type 2 takes column 5 from Infos[8] and supplies its own date, so the
                        // date is not reloaded when saving.
                        ts[5] = Infos[8];
                        NeedReloadPubDate = false;
                        break;
                    case 3:
                    case 4:
                        if (Infos[0].Length > MinLen && !KeywordsNotInString(Infos[0]))
                        {
                            ts[0] = Infos[0];
                            ts[1] = Infos[1];
                            ts[4] = SiteName;
                        }
                        else
                            return !IsStop;
                        break;
                    default:
                        m_ParentResource.SaveXmlData(m_ID, SiteName, m_SearchIndex, Infos);
                        break;
                }

                // Rows with an empty title are still passed to SaveInfos but flagged for deletion
                // when the DeleteTitleNull setting is on. Those rows are not counted as new
                // results.
                bool DeleteNull = (Schedule.m_AllSetting.m_TaskSetting.DeleteTitleNull) && (ts[0].Trim().Length == 0);
                int InfoID = EntityTaskData.SaveInfos(m_ID, m_SearchIndex, RecaluateScore(Score, ts[0], ts[2]),
                    ts
                    , DeleteNull, NeedReloadPubDate);
                // A positive ID means a row was stored, and only then is the UI refreshed and
                // extraction queued.
                if (InfoID > 0)
                {
                    if (!DeleteNull)
                    {
                        m_NewResultCount++;
                    }
                    if (m_bAutoRefresh)
                        UIObject.TaskAutoRefresh(this, m_NewResultCount);
                    if (AutoDispose)
                        m_SearchDispose.AddExtractAbsKeysTask(InfoID, ts[1], this);
                }
            }
            return !IsStop;
        }

        public bool bAutoRefresh
        {
            set { m_bAutoRefresh = value; }
        }

        public string GetLastModifyContent(string Url, string LastModify, out string DownloadedFileName)
        {
            DownloadedFileName = null;
            string EncodingName;
            // A history ID of 0 gives an empty string and -1 gives null. Any other ID reads the
            // stored file, and only that case sets DownloadedFileName.
            int HistoryID = EntityDownloadHistory.GetSameHistoryID(m_ID, Url, LastModify, out EncodingName);
            if (HistoryID == 0)
                return "";
            else if (HistoryID == -1)
                return null;
            else
                return Schedule.m_AllSetting.ReadDownloadFile(HistoryID, EncodingName, out DownloadedFileName);
        }

        public string SaveDownloadHistory(string Url, string[] Infos)
        {
            int LastHistoryID = EntityDownloadHistory.SaveHistory(m_ID, Url, Infos[0], Infos[1]);
            // Infos[2] is passed by ref, so the caller's array element may be rewritten by
            // SaveDownloadFile.
            return Schedule.m_AllSetting.SaveDownloadFile(LastHistoryID, Infos[1], ref Infos[2]);
        }

        public bool DisposeError(int ErrorID)
        {
            // Always reports the error as not handled.
            return false;
        }

        public void Stop()
        {
            // Setting status 2 first makes IsStop true, so SaveInfos and AddSDTask refuse further
            // work while the manager stops this task's jobs.
            m_nStatus = 2;
            SDManager.StopSearch(TBID);
            //停止时进度条不归零
            if (ResourceType == 3)
            {
                // For type 3, the task only ends once the progress text stays the same over a full
                // 10-second tick.
                timer = new System.Windows.Forms.Timer();
                timer.Interval = 10000;
                timer.Tick += new EventHandler(timer_Tick);
                timer.Start();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (m_Progress.ProgressString.Equals(oldProgressString))
            {
                m_nStatus = 3;
                // Passing NowIndex equal to Sum (200 of 200) shows the task as complete without
                // going through the progress manager.
                UIObject.TaskProgressChanged(this, 200, 200, 0);
                timer.Stop();
                timer = null;
            }
            else
                oldProgressString = m_Progress.ProgressString;


        }

        public void Execute()
        {
            // Resets per-run state before any job is queued, so callbacks from the new jobs see
            // status 1 and a zero result count.
            m_bAutoRefresh = true;
            m_nStatus = 1;
            m_NewResultCount = 0;
            m_Progress.Reset(0);
            Trace.WriteLine("Execute");
            // Removed from the auto schedule while running; ResetAutoExecute can add it back.
            SDManager.RemoveAutoExecuteTask(this);
            UpdateSearchInfo();

            if (ResourceType == (int)InfoResourceType.Mail)
            {
                //启动单独线程收信
                new Thread(new ThreadStart(ThreadSearchMail)) { Priority = ThreadPriority.Lowest }.Start();
            }
            else if (m_ParentResource.IsSearchByRule)
                AddTaskData(GetSelectedRule(), 1);
            else
                AddTaskData(GetSelectedWebSite(), ResourceType);
        }

        public bool IsTask(int ParentTaskTag)
        {
            // Always returns false, whatever tag is given.
            return false;
        }

        public void TaskProgressChanged(int NowIndex, int Sum)
        {
            // -10 is a control value, not a page index: a positive Sum raises the total by Sum,
            // and anything else counts one step done.
            if (NowIndex == -10)
            {
                if (Sum > 0)
                    m_Progress.AddSum(Sum);
                else
                    m_Progress.AddProgress(1);
            }
            else
            {
                Trace.WriteLine("TaskProgressChanged:TaskID=" + m_ID + "\tNowIndex=" + NowIndex + "\tSum=" + Sum);
                // Reaching the total ends the run. A Sum of 0 never does, so an empty progress
                // total does not mark the task as ended.
                if (NowIndex >= Sum && Sum > 0)
                {
                    Trace.WriteLine("Task End!");
                    m_nStatus = 3;
                }
                // Until InitStaticInfo sets the UI, progress changes stay internal.
                if (UIObject == null)
                    return;

                UIObject.TaskProgressChanged(this, NowIndex, Sum, m_NewResultCount);

            }
        }

        public int Status
        {
            get
            {
                return m_nStatus;
            }
        }
        public bool CanExecute
        {
            get
            {
                // A task can run again after it ends, but not while it is running or stopped.
                return (m_nStatus == 0 || m_nStatus == 3);
            }
        }
        public bool CanStop
        {
            get { return m_nStatus == 1; }
        }
        public bool IsStop
        {
            get
            {
                return m_nStatus == 2;
            }
        }
        public bool IsExecuteEnd
        {
            get { return m_nStatus == 3; }
        }
        public int Progress
        {
            // Reports 0 outside a run or a stop, so a finished task shows no leftover percentage.
            get { return (m_nStatus == 0 || m_nStatus == 3) ? 0 : m_Progress.Progress; }
        }
        #endregion

        #region MailConnect
        //for Email
        private void ThreadSearchMail()
        {
            EntityEmail.DelIsStop pIsStop = new EntityEmail.DelIsStop(MailStop);
            // This task is passed twice: once as the mail task and once as the IMailProgress sink.
            FrmTaskMail.GetMailContent(this, this, pIsStop);
        }

        private bool MailStop()
        {
            return Status == 2;
        }
        #endregion


        #region GetConditionValue
        private bool GetConditionValue(string ConditionName, out string Value)
        {
            Value = GetConditionValue(ConditionName);
            // A condition counts as present whenever GetTypeValue gives non-null, even if the
            // value is empty.
            return (Value != null);
        }

        private bool GetConditionValue(string ConditionName, out int Value)
        {
            string strValue = GetConditionValue(ConditionName);
            if (strValue != null)
            {
                // A present but non-numeric value throws FormatException here, and is not reported
                // as missing.
                Value = Convert.ToInt32(strValue);
                return true;
            }
            Value = 0;
            return false;
        }
        #endregion

        #region AddTaskData
        /// <summary>
        /// Queues one job per row and then adds rows times MaxDownloadPage to the progress total.
        /// For example, 4 rows with MaxDownloadPage 5 add 20.
        /// </summary>
        private void AddTaskData(DataTable dt, int ResourceType)
        {
            int SiteSum = 0;
            foreach (DataRow dr in dt.Rows)
            {
                SiteSum++;
                switch (ResourceType)
                {
                    case 2:
                        AddSDTask(new SitePage(Convert.ToInt32(dr["ID"]), dr["Name"].ToString(), dr["Url"].ToString(), this, 10), null);
                        break;
                    case 4:
                        AddSDTask(new SitePage(Convert.ToInt32(dr["ID"]), dr["Name"].ToString(), dr["Url"].ToString(), this, 3), null);
                        break;
                    case 3:
                        short DLevel;
                        string DCondition, DispCondition;
                        // The download level defaults to 1 when the condition is absent.
                        if (GetConditionValue("DownloadLevel", out DCondition))
                            DLevel = Convert.ToInt16(DCondition);
                        else
                            DLevel = 1;
                        DCondition = GetConditionValue("DownloadCondi");
                        DispCondition = GetConditionValue("DisposeCondi");
                        SiteCrawler pSiteTask = new SiteCrawler(Convert.ToInt32(dr["ID"]), dr["Name"].ToString(),
                            dr["Url"].ToString(), DLevel, DCondition, DispCondition, this);

                        // The crawler is started directly and is not queued through AddSDTask. The
                        // row is then left out of the page total, since it reports its own
                        // progress through TaskProgressChanged.
                        pSiteTask.StartCrawl();
                        SiteSum--;
                        break;
                    case 1:
                        // Decrypted rule content must split into exactly five fields. Rows with
                        // any other count are skipped and not counted in the progress total.
                        string[] ruleInfoes = SecurityService.SymmetricDecrypt(dr["Content"].ToString()).Split('\u0007');
                        if (ruleInfoes.Length != 5)
                        {
                            SiteSum--;
                            break;
                        }

                        ISiteTask Rule = new SiteRule(Convert.ToInt32(dr["ID"]),
                            ruleInfoes[0], //检入的网站名称
                            1 + Convert.ToInt32(dr["Reliability"]),
                            ruleInfoes[1],//SiteUrlReplace,检入的检索URL
                            ruleInfoes[3],//DownloadRule,提取列表的文本包围矩阵规则的xml输出
                            ruleInfoes[2],//SearchExpression,提取URL列表文本的正则表达式
                            this, ruleInfoes[4]);//AllSiteRule的单条内容	
                        AddSDTask(Rule, ruleInfoes[4]);
                        break;
                    default:
                        // Any type outside 1 to 4 throws, but only when the table has at least one
                        // row.
                        throw new Exception("SearchTask Error TaskType" + ResourceType.ToString());
                }
            }
            m_Progress.AddSum(SiteSum * m_ParentResource.MaxDownloadPage);
        }
        #endregion

        #region AutoExecute
        public void ResetAutoExecute(bool Stop)
        {
            // Stopping, or having no next run time, removes the task from the scheduler; otherwise
            // it is registered again with its current next time.
            if (Stop || ExecuteTime == DateTime.MaxValue)
                SDManager.RemoveAutoExecuteTask(this);
            else
                SDManager.AddAutoExecuteTask(this);
        }
        #endregion

        #region static

        public bool IsTempTask
        {
            // Temp tasks are those given an ID below -10 by GetTempTask.
            get { return (m_ID < -10); }
        }

        public static void GetAllTasks(EntityResource Resource)
        {
            // Resource types -2 and -4 list site groups as lightweight entries of other task
            // classes; only other types load full TaskObject rows.
            if (Resource.Type == -2)
            {
                DataTable dt = EntityBaseID.GetTable("select * from SiteGroup where ParentID=" + Resource.TBID+" and charge=0", null, null);
                foreach (DataRow dr in dt.Rows)
                {
                    Resource.AllTasks.Add(new TaskObjectTrait(Convert.ToInt32(dr["ID"]), dr["Name"].ToString()));
                }
            }
            else if (Resource.Type == -4)
            {
                DataTable dt = EntityBaseID.GetTable("select * from SiteGroup where ParentID=" + Resource.TBID + " and charge=0", null, null);
                foreach (DataRow dr in dt.Rows)
                {
                    Resource.AllTasks.Add(new TaskNavigateUrl(Convert.ToInt32(dr["ID"]), dr["Name"].ToString()));
                }
            }
            else
            {
                DataTable dtTask = EntityBaseID.GetTable("select * from Task where ResourceID=" + Resource.TBID.ToString() +
                    " Order By [ID] asc ", null, null);
                TaskObject newTask;
                foreach (DataRow drTask in dtTask.Rows)
                {
                    newTask = new TaskObject(drTask, Resource);
                    Resource.AllTasks.Add(newTask);
                    // Each loaded task is registered with the scheduler at once when its next
                    // execution time is not DateTime.MaxValue.
                    newTask.ResetAutoExecute(false);
                }
            }
        }

        public static TaskObject GetNewTask(EntityResource ParentResource, TaskObject ParentTask)
        {
            TaskObject newTask = new TaskObject(ParentResource, ParentResource.m_DefaultCondition);
            if (ParentTask != null)
            {
                newTask.TBParentID = ParentTask.TBID;
                // A parent task's full condition replaces the resource default set by the
                // constructor.
                newTask.m_ConditionManager.Value = ParentTask.m_ConditionManager.Value;
            }
            return newTask;
        }
        #endregion

        //以下为信息抽取自动调用
        #region IInfoExtractAbs 成员
        public void SaveExtractResult(int ID, string Url, string Keywords, string Abstract, string Content, string PubDate, double KeywordScore, string RedundanceKeys, string SourceFile)
        {
            try
            {
                // A missing date falls back to the modify time recorded in download history for
                // the URL.
                if (PubDate == null || PubDate.Length == 0)
                    PubDate = EntityDownloadHistory.GetHistoryModifyTime(Url);

                PubDate = Convert.ToDateTime(PubDate).ToString();
            }
            catch
            {
                // Any failure, whether a missing date or an unparseable one, leaves the date empty
                // instead of aborting the save.
                PubDate = "";
            }
            //对于没有Abstract的抽取任务，则保留默认的空置information
            if (Schedule.m_AllSetting.m_TaskSetting.DeleteAbstractNull && string.IsNullOrEmpty(Abstract))
                EntityTaskData.SaveExtractResult2(ID, ParserKeys(Keywords), "&nbsp;&nbsp;" + Content, PubDate, SourceFile);
            else
                EntityTaskData.SaveExtractResult2(ID, ParserKeys(Keywords), Abstract, "&nbsp;&nbsp;" + Content, PubDate, SourceFile);

            // When auto save is on, the info ID is also filed under the configured directory.
            if (m_AutoSave.AutoSave)
                EntityDataTable.AddData(m_AutoSave.AutoSaveDirID, ID.ToString(), ResourceID, m_AutoSave.AutoSaveOtherTag, null);
        }
        #endregion

        #region IWorkTask 成员

        int IWorkTask.TBID
        {
            get { return TBID; }
        }
        #endregion

        public static void InitStaticInfo(ITaskObjectUI UI, EntityResource[] AllResource, string Setting)
        {
            // The setting string must have exactly three ';'-separated parts: a resource ID and
            // two site-index lists. Otherwise, or if no resource matches, the temp-task statics
            // are left as they were.
            UIObject = UI;
            TempTaskID = -10;
            string[] TempSetting = Setting.Split(';');
            if (TempSetting.Length == 3)
            {
                int rID = Convert.ToInt32(TempSetting[0]);
                foreach (EntityResource resource in AllResource)
                {
                    if (resource.TBID == rID)
                    {
                        ResourceTempTask = resource;
                        TempTaskWebSiteIndex = new int[2][];
                        TempTaskWebSiteIndex[0] = EntityBaseID.ConvertStringToIntArray(TempSetting[1]);
                        TempTaskWebSiteIndex[1] = EntityBaseID.ConvertStringToIntArray(TempSetting[2]);
                        break;
                    }

                }
            }
            // SDManager is read at this call, so it must already be assigned; the extractor
            // reports count changes to the UI.
            m_SearchDispose = new SearchDispose(SDManager,
                new ExtractKeysAbs.dgtCountChanged(UI.ExtractAbsCountChanged));
        }


        public static TaskObject GetTempTask(string Keyword)
        {
            TempTaskID--;
            TaskObject tto = new TaskObject(ResourceTempTask);
            // The temp task is built on the resource chosen in InitStaticInfo, and its only
            // condition set here is the keyword.
            tto.m_ConditionManager.SetTypeValue("KEYWORD", Keyword);
            tto.m_ID = TempTaskID;

            int LanguageType = 0;
            foreach (char ch in Keyword)
            {
                // A single character above 128 switches to the second site list. For example,
                // "news" uses list 0 and any keyword with an accented letter uses list 1.
                if (ch > 128)
                {
                    LanguageType = 1;
                    break;
                }
            }
            tto.AddWebSites(TempTaskWebSiteIndex[LanguageType]);
            // Clears any rows left under this task ID before the task is used.
            tto.DeleteTaskData();
            return tto;
        }

        #region Extract
        private static string ParserKeys(string KeywordString)
        {
            if (KeywordString == null || KeywordString.Length == 0)
                return "";
            string NewString = "";
            // Each line must contain ':'. The text before it is kept and the pieces are joined by
            // commas, so "alpha:3\nbeta:1" becomes "alpha,beta". A line without ':' makes
            // Substring throw.
            string[] subKeywords = KeywordString.Split('\n');
            foreach (string Keyword in subKeywords)
                NewString += Keyword.Substring(0, Keyword.IndexOf(':')) + ",";

            return NewString.Substring(0, NewString.Length - 1);
        }

        public static bool GetKeysAbsFromContent(string Content, bool bTxtFile, out string[] Infos)
        {
            bool Result = SDManager.GetKeysAbsFromContent(Content, bTxtFile,
                Schedule.m_AllSetting.m_TaskSetting.KeywordSum,
                Schedule.m_AllSetting.m_TaskSetting.AbsMaxSize,
                Schedule.m_AllSetting.m_TaskSetting.AbsMinSize,
                out Infos);
            if (Result)
                Infos[0] = ParserKeys(Infos[0]);
            return Result;
        }

        public static string GetKeysFromFileContent(ref string FileContent, bool bTxt)
        {
            // FileContent is passed by ref, so the caller's string may be replaced by the manager.
            string keys = SDManager.GetKeysFromFileContent(ref FileContent, bTxt,
                Schedule.m_AllSetting.m_TaskSetting.TempTaskKeywordSum);
            return ParserKeys(keys);
        }
        #endregion

        private void AddSDTask(ISiteTask siteTask, string ExtractRule)
        {
            // No new job is queued after Stop, which keeps a stopped task from growing again.
            if (IsStop)
                return;

            switch (ResourceType)
            {
                case 2:
                    SDManager.AddTaskExtractRss(siteTask);
                    break;
                case 3:
                case 4:
                    SDManager.AddTaskExtractHtml(siteTask);
                    break;
                default:
                    // Other types queue list extraction only for rule-based resources; otherwise
                    // nothing is queued.
                    if (m_ParentResource.IsSearchByRule)
                        SDManager.AddTaskExtractList(siteTask, ExtractRule, IsTempTask);
                    break;
            }
        }

        public void OneSiteSearchEnd(int PageIndex, int ErrorCode)
        {
            // An error counts as one page done. A negative page index closes all MaxDownloadPage
            // pages, and otherwise the pages from PageIndex on are closed.
            if (ErrorCode > 0)
                m_Progress.AddProgress(1);
            else if (PageIndex < 0)
                m_Progress.AddProgress(m_ParentResource.MaxDownloadPage);
            else
                m_Progress.AddProgress(m_ParentResource.MaxDownloadPage - PageIndex);
        }


        public int ID
        {
            get
            {
                return m_ID;
            }
        }
    }
}
