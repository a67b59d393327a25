/*
 * Base download sink that HttpDownLoad reports into: BeginDownload and EndDownload register the
 * running download with the shared _ThreadWatch, and SetDownResult keeps the decoded text. The
 * static DownLoad runs a one-off fetch with a plain instance, whose last-modified hook never asks
 * to skip the body, and hands back the text together with the result code.
 */
using System;
using System.Text;

namespace SYRAVIO.VALBETOR.SDManager
{
    class DownloadEntity : IDownload
    {
        /// <summary>
        /// Shared by every instance and dereferenced by BeginDownload and EndDownload, so it must
        /// be set before any download starts.
        /// </summary>
        internal static ThreadWatch _ThreadWatch;
        protected string m_DownloadResult;

        protected DownloadEntity()
        {
        }

        virtual public bool CheckLastModifytime(DateTime LastModifytime)
        {
            return false;
        }

        virtual public void SetDownResult(Encoding ContentEncoding, string Result)
        {
            this.m_DownloadResult = Result;
        }

        virtual public void BeginDownload(HttpDownLoad objHttpDownLoad)
        {
            DownloadEntity._ThreadWatch.Add(objHttpDownLoad);
        }

        virtual public void EndDownload(HttpDownLoad objHttpDownLoad)
        {
            DownloadEntity._ThreadWatch.Remove(objHttpDownLoad);
        }

        virtual public bool IsTask(int Tag)
        {
            return false;
        }

        public static int DownLoad(string Url, Encoding ContentEncoding, int TimeOut, long MaxFileLength, string ProxyInfo, bool bAddBaseUrl, bool bAddSourceUrl,  out string Content)
        {
            DownloadEntity objDownloadEntity = new DownloadEntity();
            int Ret = new HttpDownLoad(objDownloadEntity).DownLoadPage(Url, ContentEncoding, TimeOut, MaxFileLength, ProxyInfo, bAddBaseUrl, bAddSourceUrl);
            Content = objDownloadEntity.m_DownloadResult;
            return Ret;
        }

    }
}
