// Stand-in for the job-search server that JobSearch.dll talks to: it answers the SOAP calls of
// the QueryJob service (GetItems, getEnterpriseMail, SendMail, GetJobInfo, GetUrl) and of the
// Validate service (GET_USER_CHECK), document/literal in the namespace http://tempuri.org/, and
// serves the pages that GetUrl hands out. It listens on 127.0.0.1 only.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace JobSearchServer
{
    /// <summary>
    /// 求职服务器: HttpListener 上的 Web 服务和页面
    /// </summary>
    public class JobServer
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://tempuri.org/";

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly JobData m_Data;
        private readonly JobPages m_Pages;
        private readonly string m_BaseUrl;

        public JobServer(int Port, JobData Data)
        {
            m_Data = Data;
            m_Pages = new JobPages(Data);
            m_BaseUrl = "http://127.0.0.1:" + Port + "/";
            m_Listener.Prefixes.Add(m_BaseUrl);
        }

        public void Run()
        {
            m_Listener.Start();
            Console.WriteLine("JobSearchServer listening on " + m_BaseUrl);
            while (m_Listener.IsListening)
            {
                HttpListenerContext context = m_Listener.GetContext();
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
                    AnswerSoap(context);
                else
                    AnswerPage(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { Write(context.Response, 500, "text/plain; charset=utf-8", e.Message); }
                catch (Exception) { }
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void AnswerSoap(HttpListenerContext context)
        {
            XmlDocument request = new XmlDocument();
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                request.LoadXml(reader.ReadToEnd());
            XmlNamespaceManager ns = new XmlNamespaceManager(request.NameTable);
            ns.AddNamespace("soap", SoapNamespace);
            XmlElement call = request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
            string method = call == null ? "" : call.LocalName;
            string result;
            switch (method)
            {
                case "GetItems":
                    result = m_Data.GetItems(Arg(call, "mParms"));
                    break;
                case "getEnterpriseMail":
                    result = m_Data.GetEnterpriseMail(Arg(call, "ids"));
                    break;
                case "SendMail":
                    result = m_Data.SendMail(Arg(call, "ids"), Arg(call, "resumeinfo"));
                    break;
                case "GetJobInfo":
                    result = m_Data.GetJobInfo(Arg(call, "ids"), Arg(call, "url"));
                    break;
                case "GetUrl":
                    result = m_Data.GetUrl(m_BaseUrl, Convert.ToInt32(Arg(call, "Type")), Arg(call, "Userinfo"), Arg(call, "Param"));
                    break;
                case "GET_USER_CHECK":
                    result = m_Data.CheckUser(Arg(call, "uname"), Arg(call, "pwd"));
                    break;
                default:
                    Write(context.Response, 500, "text/xml; charset=utf-8", Envelope("<soap:Fault><faultcode>soap:Client</faultcode><faultstring>"
                        + SecurityElement.Escape("没有这个方法: " + method) + "</faultstring></soap:Fault>"));
                    return;
            }
            Console.WriteLine(method);
            Write(context.Response, 200, "text/xml; charset=utf-8", Envelope("<" + method + "Response xmlns=\"" + ServiceNamespace + "\"><"
                + method + "Result>" + SecurityElement.Escape(result) + "</" + method + "Result></" + method + "Response>"));
        }

        private void AnswerPage(HttpListenerContext context)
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
                Write(context.Response, 404, "text/html; charset=utf-8", "<html><body>没有这个页面</body></html>");
            else
                Write(context.Response, 200, "text/html; charset=utf-8", html);
        }

        private static string Arg(XmlElement call, string name)
        {
            foreach (XmlNode node in call.ChildNodes)
                if (node.NodeType == XmlNodeType.Element && node.LocalName == name)
                    return node.InnerText;
            return null;
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace
                + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>";
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
