/*
 * Wraps one download address as a site task: the constructor keeps the address and derives a base
 * address from it, the content and history calls forward the address to the inherited work task,
 * and TaskEnd reports the finish to that task.
 */
using System;
using System.Web;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.TaskManager
{
    internal class SitePage : SiteBase, SYRAVIO.VALBETOR.SDManager.ISiteTask
    {
        private string m_Url;//下载地址
        private string m_BaseUrl;//基准地址(由下载地址修改而得)
        private short m_InfoLength;//下载数据的长度(附近是由创建方法传入的)

        // Methods
        internal SitePage(int ID, string SiteName, string Url, IWorkTask ParentTask, short InfoLength)
            : base(ID, SiteName, 1, ParentTask)
        {
            this.m_Url = Url;
            this.m_BaseUrl = Url.Replace('\\', '/');
            if (this.m_BaseUrl.IndexOf("://") < 0)
            {
                this.m_BaseUrl = "http://" + this.m_BaseUrl;
            }
            int index = this.m_BaseUrl.LastIndexOf('/');
            if (index > 12)
            {
                this.m_BaseUrl = this.m_BaseUrl.Substring(0, index + 1);
            }
            this.m_InfoLength = InfoLength;
        }

        public string GetLastModifyContent(string LastModify,out string DownloadedFileName)
        {
            return this.m_WorkTask.GetLastModifyContent(this.m_Url, LastModify, out DownloadedFileName);
        }

        public string SaveDownloadHistory(string[] Infos)
        {
            return this.m_WorkTask.SaveDownloadHistory(this.m_Url, Infos);
        }


        // Properties
        public string DownloadUrl
        {
            get
            {
                return this.m_Url;
            }
        }

        public short InfoLength
        {
            get
            {
                return this.m_InfoLength;
            }
        }


        // Methods

        public override void TaskEnd(int ErrorCode)
        {
            // Reports -1 when InfoLength is 6 and 0 otherwise, together with the error code.
            this.m_WorkTask.OneSiteSearchEnd((this.m_InfoLength == 6) ? -1 : 0, ErrorCode);


        }
    }
}
