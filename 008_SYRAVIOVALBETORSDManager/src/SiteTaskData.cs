/*
 * Carries one site task through its download and extract steps. As the IDownload sink for
 * HttpDownLoad, SiteTaskData asks the site task for cached content by last-modified time and saves
 * each fresh download to its history. It also tracks running downloads in a shared list so they
 * can be closed on request. During extraction, SetResult collects values into a row that is saved
 * when the flush index arrives. The two subclasses add what their extract steps need.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace SYRAVIO.VALBETOR.SDManager
{
    /// <summary>
    /// 任务数据。
    /// </summary>
    class SiteTaskData : DownloadEntity
    {
        /// <summary>
        /// Holds every SiteTaskData that has a download in progress, across all threads. Guarded by
        /// locking the list itself.
        /// </summary>
        private static ArrayList m_WorkTasks = new ArrayList();
        protected ISiteTask m_SiteTask;
        private String m_DownloadedFileName;
        /// <summary>
        /// One row of extracted values, InfoLength slots wide, reset to empty strings after each
        /// save.
        /// </summary>
        private String[] m_RetInfo;
        private DateTime m_LastModifytime;//最后修改时间
        private HttpDownLoad m_objHttpDownLoad;

        protected short m_TaskType = SDManager.TaskType.RssDownload;

        internal SiteTaskData(ISiteTask SiteTask)
        {
            m_SiteTask = SiteTask;
            m_RetInfo = new String[SiteTask.InfoLength];
            ClearRetInfo();
        }

        internal String DownloadUrl
        {
            get { return m_SiteTask.DownloadUrl; }
        }

        internal short TaskType
        {
            get { return m_TaskType; }
        }

        internal String FileContent
        {
            get 
            {
                // Every NUL character is removed before the text goes to the extract steps.
                return m_DownloadResult.Replace("\0", ""); 
            }
        }

        /// <returns>如果只需要下载并不是最终任务则返回True；否则返回False</returns>
        internal bool TaskEnd(int ErrorCode)
        {
            // An even type is a download step. On success, or on a last-modified hit that returned
            // non-empty cached content, the type moves on by one and true tells the caller to
            // queue the task again. Any other outcome is reported to the site task, and false is
            // returned.
            if ((m_TaskType & 1) == 0 && (ErrorCode == DownloadError.OK || (ErrorCode == DownloadError.LastModify && m_DownloadResult != null && m_DownloadResult.Length > 0)))
            {
                m_TaskType++;
                return true;
            }
            else
            {
                m_SiteTask.TaskEnd(ErrorCode);
                return false;
            }
        }

        private void ClearRetInfo()
        {
            for (int i = 0; i < m_RetInfo.Length; i++)
                m_RetInfo[i] = "";
        }

        internal bool SetResult(String Info, int Index)
        {
            bool Flag = true;
            // -100 is the end-of-row signal: the row is saved and cleared. For KeySAbs tasks, slot
            // 2 is set to a newline just before saving, replacing whatever was there.
            if (Index == -100)
            {
                if (m_TaskType == SDManager.TaskType.KeySAbs)
                    m_RetInfo[2] = "\n";
                Flag = m_SiteTask.SaveInfos(m_RetInfo);
                ClearRetInfo();
            }
            else if (Index > -1 && Info != null)
                m_RetInfo[Index] = Info;

            // Returns true only if the save succeeded and the call was a flush or carried a value;
            // a null Info returns false.
            return (Flag && (Index == -100 ||  Info != null));//是否继续，设置指针只在抽取时有效

        }

        public override bool IsTask(int ParentTaskTag)
        {
            return m_SiteTask.ParentTaskTag == ParentTaskTag;
        }

        internal void SetKeysAbsSrcFile()
        {
            this.m_RetInfo[0] = m_DownloadedFileName ;
        }

        public override bool CheckLastModifytime(DateTime LastModifytime)
        {
            m_LastModifytime = LastModifytime;//记录下载的文件的最后修改时间
            // A non-null answer is cached content for this modification time. It becomes the
            // result, DownLoadPage returns LastModify, and TaskEnd still advances the task when
            // that content is not empty.
            m_DownloadResult = m_SiteTask.GetLastModifyContent(LastModifytime.ToString(), out m_DownloadedFileName);

            return m_DownloadResult != null;
        }

        public override void SetDownResult(Encoding ContentEncoding, string Result)
        {
            base.SetDownResult(ContentEncoding, Result);

            // The history entry holds the modification time, the charset name and the text. The
            // file name it returns is what SetKeysAbsSrcFile later puts in slot 0.
            m_DownloadedFileName =  m_SiteTask.SaveDownloadHistory(new String[]{this.m_LastModifytime.ToString(), ContentEncoding.BodyName.ToString(), Result});
        }

        public override void BeginDownload(HttpDownLoad objHttpDownLoad)
        {
            lock (m_WorkTasks)
            {
                // Recorded under the lock, so the stop methods see the download as soon as it is
                // listed.
                this.m_objHttpDownLoad = objHttpDownLoad;
                m_WorkTasks.Add(this);
            }
            base.BeginDownload(objHttpDownLoad);
        }

        public override void EndDownload(HttpDownLoad objHttpDownLoad)
        {
            lock (m_WorkTasks)
            {
                this.m_objHttpDownLoad = null;
                m_WorkTasks.Remove(this);
            }
            base.EndDownload(objHttpDownLoad);
        }

        internal static void StopTasks()
        {
            lock (m_WorkTasks)
            {
                // Clearing m_objHttpDownLoad inside the lock keeps a later stop call from closing
                // the same download twice.
                foreach (object TaskData in m_WorkTasks)
                {
                    SiteTaskData objSiteTaskData = TaskData as SiteTaskData;
                    if (objSiteTaskData != null && objSiteTaskData.m_objHttpDownLoad != null)
                    {
                        Trace.WriteLine("StopDownload:" + objSiteTaskData.DownloadUrl);
                        objSiteTaskData.m_objHttpDownLoad.Close();
                        objSiteTaskData.m_objHttpDownLoad = null;
                    }
                }
            }
        }

        internal static void StopTasks(int ParentTaskTag)
        {
            lock (m_WorkTasks)
            {
                foreach (object TaskData in m_WorkTasks)
                {
                    SiteTaskData objSiteTaskData = TaskData as SiteTaskData;
                    if (objSiteTaskData != null && objSiteTaskData.IsTask(ParentTaskTag) && objSiteTaskData.m_objHttpDownLoad != null)
                    {
                        Trace.WriteLine("StopDownload ParentTaskTag=" + ParentTaskTag.ToString() + ":" + objSiteTaskData.DownloadUrl);
                        objSiteTaskData.m_objHttpDownLoad.Close();
                        objSiteTaskData.m_objHttpDownLoad = null;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same as StopTasks() and differs only in its trace line.
        /// </summary>
        internal static void StopAllTasks()
        {
            lock (m_WorkTasks)
            {
                foreach (object TaskData in m_WorkTasks)
                {
                    SiteTaskData objSiteTaskData = TaskData as SiteTaskData;
                    if (objSiteTaskData != null && objSiteTaskData.m_objHttpDownLoad != null)
                    {
                        Trace.WriteLine("StopDownload");
                        objSiteTaskData.m_objHttpDownLoad.Close();
                        objSiteTaskData.m_objHttpDownLoad = null;
                    }
                }
            }
        }
    }

    class SiteTaskDataKeysAbs : SiteTaskData
    {
        /// <summary>
        /// Passed as the content tag and keyword count to the keyword parser in
        /// ThreadTask.GetKeysAbs.
        /// </summary>
        private int m_AbsContentTag;
        private int m_AbsKeywordSum;
        internal SiteTaskDataKeysAbs(ISiteTask SiteTask, int AbsContentTag, int AbsKeywordSum)
            : base(SiteTask)
        {
            m_AbsContentTag = AbsContentTag;
            m_AbsKeywordSum = AbsKeywordSum;
            m_TaskType = SDManager.TaskType.KeySAbsDownload;
        }

        internal int  AbsContentTag
        {
            get { return m_AbsContentTag; }
        }
        internal int  AbsKeywordSum
        {
            get { return m_AbsKeywordSum; }
        }

    }

    class SiteTaskDataExtractHtml : SiteTaskData
    {
        internal SiteTaskDataExtractHtml(ISiteTask SiteTask)
            : base(SiteTask)
        {
            this.m_TaskType = SDManager.TaskType.HtmlDownload;
        }
        /// <summary>
        /// Same value as DownloadUrl; ThreadTask passes it as the base URL to the HTML extraction.
        /// </summary>
        internal String BaseUrl
        {
            get
            {
                return this.m_SiteTask.DownloadUrl;
            }
        }

    }
}
