// Stand-in for the job-search server that JobSearch.dll talks to: it answers the SOAP calls of
// the QueryJob service (GetItems, getEnterpriseMail, SendMail, GetJobInfo, GetUrl) and of the
// Validate service (GET_USER_CHECK), document/literal in the namespace http://tempuri.org/, and
// serves the pages that GetUrl hands out. It listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using StubServers;

namespace JobSearchServer
{
    /// <summary>
    /// 求职服务器: HttpListener 上的 Web 服务和页面
    /// </summary>
    public class JobServer : SoapServer
    {
        private readonly JobData m_Data;
        private readonly JobPages m_Pages;

        public JobServer(int Port, JobData Data) : base(Port)
        {
            m_Data = Data;
            m_Pages = new JobPages(Data, m_BaseUrl);
        }

        public void Run()
        {
            Run("JobSearchServer listening on " + m_BaseUrl);
        }

        protected override string Call(string Method, XmlElement call)
        {
            switch (Method)
            {
                case "GetItems":
                    return m_Data.GetItems(Arg(call, "mParms"));
                case "getEnterpriseMail":
                    return m_Data.GetEnterpriseMail(Arg(call, "ids"));
                case "SendMail":
                    return m_Data.SendMail(Arg(call, "ids"), Arg(call, "resumeinfo"));
                case "GetJobInfo":
                    return m_Data.GetJobInfo(Arg(call, "ids"), Arg(call, "url"));
                case "GetUrl":
                    return m_Data.GetUrl(m_BaseUrl, Convert.ToInt32(Arg(call, "Type")), Arg(call, "Userinfo"), Arg(call, "Param"));
                case "GET_USER_CHECK":
                    return m_Data.CheckUser(Arg(call, "uname"), Arg(call, "pwd"));
                default:
                    return null;
            }
        }

        protected override void AnswerPage(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string postData = null;
            if (context.Request.HttpMethod == "POST")
                using (StreamReader reader = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding))
                    postData = reader.ReadToEnd();
            string html = null;
            if (path.EndsWith(".aspx") || path.EndsWith(".htm"))
                html = m_Pages.Build(Path.GetFileNameWithoutExtension(path), HttpUtility.ParseQueryString(context.Request.Url.Query, Encoding.UTF8), postData);
            if (html == null)
                base.AnswerPage(context);
            else
                Write(context.Response, 200, "text/html; charset=utf-8", html);
        }
    }
}
