/*
 * Runs one step of a site task on a worker thread. Execute picks the step from the task's current
 * type. Download types fetch the page through HttpDownLoad, and extract types hand the downloaded
 * text and a rule to the native ExtractContent, whose callback fills the task's result row. The
 * keyword step runs a shared parser. The result code goes to TaskEnd, and a task that advanced to
 * another step is queued again. InitSetting must run before any task, because every step reads the
 * static settings.
 */
using System;
using System.Runtime.InteropServices;

namespace SYRAVIO.VALBETOR.SDManager
{
    class ThreadTask : IThreadTask
    {
        [DllImport("ExtractInfo.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi) ]
        private static extern int ExtractContent(int Type, string FileContent, string BaseUrl, string Rule , dgtSetResult funCallBack);

        private static ThreadTaskManager DisposeManager;
        internal static IThreadTaskSetting ThreadTaskSetting;
        private SiteTaskData m_TaskData;
        private static KeysAbstract m_HtmlParser ;

        internal static void InitSetting(IThreadTaskSetting ThreadTaskSetting, ThreadTaskManager DisposeManager)
        {
            ThreadTask.ThreadTaskSetting = ThreadTaskSetting;
            ThreadTask.DisposeManager = DisposeManager;
        }

        internal ThreadTask(SiteTaskData taskData)
        {
            m_TaskData = taskData;
        }

        public bool IsTask(int ParentTaskTag)
        {
            return m_TaskData.IsTask(ParentTaskTag);
        }

        public void Execute()
        {
            int ReturnCode = 0;
            switch (m_TaskData.TaskType)
            {
                case TaskType.RssDownload:
                case TaskType.HtmlDownload:
                case TaskType.KeySAbsDownload:
                case TaskType.InfoDownload:
                    ReturnCode = DownloadData(m_TaskData);
                    break;
                case TaskType.InfoExtract:
                    ReturnCode = ExtractResult(m_TaskData as SiteTaskDataExtractList);
                    break;
                case TaskType.RssExtract:
                    ReturnCode = ExtractRss(m_TaskData);
                    break;
                case TaskType.HtmlExtract:
                    ReturnCode = ExtractHtml(m_TaskData as SiteTaskDataExtractHtml);
                    break;
                case TaskType.KeySAbs:
                    ReturnCode = GetKeysAbs(m_TaskData as SiteTaskDataKeysAbs);
                    break;
                default:
                    throw new Exception("**Code Error In ThreadTask.Execute!");
            }
            // A true answer means TaskEnd moved the type on. An InfoExtract step is put at the
            // head of the queue, and every other step at the tail.
            if (m_TaskData.TaskEnd(ReturnCode))
            {
                if (m_TaskData.TaskType == TaskType.InfoExtract)
                    DisposeManager.AddTaskAtHead(this);
                else
                    DisposeManager.AddTask(this);
            }
        }

        public void TaskRemoved()
        {
            // Reports a task dropped from the queue to its site task as an irrelevancy error, so
            // the site task still learns that it ended.
            m_TaskData.TaskEnd(WorkTaskError.irrelevancy);//不相关错误
        }



        private int DownloadData(SiteTaskData taskData)
        {
            // The timeout setting is in seconds and is converted to milliseconds. No encoding is
            // forced, so it is detected from the response. The source URL comment is added, but no
            // base tag.
            return new HttpDownLoad(taskData).DownLoadPage(
                taskData.DownloadUrl.Trim(),
                null,
                ThreadTaskSetting.DownloadTimeOut * 1000,
                ThreadTaskSetting.DownloadMaxFileLength,
                ThreadTaskSetting.DownloadProxyInfo,
                false,
                true
                );
        }

        private int ExtractResult(SiteTaskDataExtractList taskData)
        {
            //连接的url测试(SearchRule规则)
            // Rules shorter than 20 characters, or made only of newlines, are skipped and the task
            // counts as complete.
            if (taskData.ExtractRule.Trim('\n').Length != 0 && taskData.ExtractRule.Length >= 20)
            {
                try
                {
                    return ExtractContent(SearchEngineFlagDefine._ExtractListRule, taskData.FileContent, taskData.DownloadUrl, taskData.ExtractRule, new dgtSetResult(taskData.SetResult));
                }
                catch//当解析的内容有问题，会抛出异常，这个时候处理一下，直接跳入下个正常的工作。
                {
                    return 0;//正常完成。
                }
            }
            return 0;
        }

        private int ExtractRss(SiteTaskData taskData)
        {
            //连接的url测试(RSS规则)
            try
            {
                // RSS extraction passes neither a base URL nor a rule.
                return ExtractContent(SearchEngineFlagDefine._RssRule, taskData.FileContent, null, null, new dgtSetResult(taskData.SetResult));
            }
            catch//当解析的内容有问题，会抛出异常，这个时候处理一下，直接跳入下个正常的工作。
            {
                return 0;//正常完成。
            }
        }

        private int ExtractHtml(SiteTaskDataExtractHtml taskData)
        {
            return ExtractContent(SearchEngineFlagDefine._ExtractHtml, taskData.FileContent, taskData.BaseUrl, null, new dgtSetResult(taskData.SetResult));
        }

        private int GetKeysAbs(SiteTaskDataKeysAbs taskData)
        {
            string KeysAbs = null;
            // One parser is shared by all threads; its lazy create and every Parse call are
            // serialised.
            lock (typeof(ThreadTask))
            {
                if (m_HtmlParser == null)
                    m_HtmlParser = new KeysAbstract(ThreadTaskSetting.AbsDictFilePath);
                KeysAbs = m_HtmlParser.Parse(m_TaskData.FileContent,
                          false,
                          taskData.AbsContentTag,
                          ThreadTaskSetting.AbsMutWordNum,
                          taskData.AbsKeywordSum,
                          ThreadTaskSetting.AbsRadio,
                          ThreadTaskSetting.AbsMaxSize,
                          ThreadTaskSetting.AbsMinSize
                          );
            }

            // A null result means the parser failed, and an empty one means it found nothing; each
            // ends the task with its own error code.
            if (KeysAbs == null)
                return WorkTaskError.KeyAbsAnalyErr;//关键词摘要分析错误

            if (KeysAbs.Length == 0)
                return WorkTaskError.KeyAbsNotFound;//未找到关键词摘要

            // Slot 0 gets the saved file name, and each paragraph of the result that ends in a
            // blank line fills the next slot, starting at 1. For "a\n\nb\n\n", slot 1 gets "a" and
            // slot 2 gets "b"; text after the last blank line is not stored.
            int Index = 1;
            taskData.SetKeysAbsSrcFile();
            int NewIndex = 0;
            int EndIndex = KeysAbs.IndexOf("\n\n", NewIndex);
            while (EndIndex > -1)
            {
                taskData.SetResult(KeysAbs.Substring(NewIndex, EndIndex - NewIndex), Index);
                Index++;
                NewIndex = EndIndex + 2;
                EndIndex = KeysAbs.IndexOf("\n\n", NewIndex);
            }
            // Flushes the row through the site task.
            taskData.SetResult(null, -100);
            return 0;
        }

    }
}
