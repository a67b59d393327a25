// The SOAP side shared by the stand-in servers of stubs/ (JobSearchServer, CMSServer): an
// HttpListener on 127.0.0.1 that answers document/literal SOAP 1.1 calls in the namespace
// http://tempuri.org/ (one string result each) and hands other requests to the server's pages.
// Compiled into each server.
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace StubServers
{
    public abstract class SoapServer
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://tempuri.org/";

        private readonly HttpListener m_Listener = new HttpListener();
        protected readonly string m_BaseUrl;

        protected SoapServer(int Port)
        {
            m_BaseUrl = "http://127.0.0.1:" + Port + "/";
            m_Listener.Prefixes.Add(m_BaseUrl);
        }

        /// <summary>
        /// The result of the web method, null when the server has no such method.
        /// </summary>
        protected abstract string Call(string Method, XmlElement Args);

        /// <summary>
        /// Answers a request that is no SOAP call; none by default.
        /// </summary>
        protected virtual void AnswerPage(HttpListenerContext context)
        {
            Write(context.Response, 404, "text/html; charset=utf-8", "<html><body>没有这个页面</body></html>");
        }

        public void Run(string Listening)
        {
            m_Listener.Start();
            Console.WriteLine(Listening);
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
                // Only a POST to a path ending in .asmx is treated as a SOAP call. A GET of an
                // .asmx address, such as ?wsdl, goes to AnswerPage and by default gets the 404
                // page, whereas an ASP.NET web service answers it with a help page or its WSDL.
                if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
                    AnswerSoap(context);
                else
                    AnswerPage(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { Write(context.Response, 500, "text/xml; charset=utf-8", Fault("soap:Server", e.Message)); }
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
            // The operation is chosen by the local name of the first element in the Body alone.
            // Neither the SOAPAction header nor that element's namespace is checked, unlike an
            // ASP.NET .asmx service, which routes by the SOAPAction header by default.
            XmlElement call = request.SelectSingleNode("/soap:Envelope/soap:Body/*", ns) as XmlElement;
            string method = call == null ? "" : call.LocalName;
            string result = call == null ? null : Call(method, call);
            if (result == null)
            {
                Write(context.Response, 500, "text/xml; charset=utf-8", Fault("soap:Client", "没有这个方法: " + method));
                return;
            }
            Console.WriteLine(method);
            Write(context.Response, 200, "text/xml; charset=utf-8", Envelope("<" + method + "Response xmlns=\"" + ServiceNamespace + "\"><"
                + method + "Result>" + SecurityElement.Escape(result) + "</" + method + "Result></" + method + "Response>"));
        }

        protected static string Arg(XmlElement call, string name)
        {
            foreach (XmlNode node in call.ChildNodes)
                if (node.NodeType == XmlNodeType.Element && node.LocalName == name)
                    return node.InnerText;
            return null;
        }

        private static string Fault(string code, string text)
        {
            return Envelope("<soap:Fault><faultcode>" + code + "</faultcode><faultstring>" + SecurityElement.Escape(text) + "</faultstring></soap:Fault>");
        }

        private static string Envelope(string body)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace
                + "\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><soap:Body>"
                + body + "</soap:Body></soap:Envelope>";
        }

        /// <summary>
        /// The value as an XPath string literal (concat() when it holds both kinds of quote).
        /// </summary>
        public static string Quote(string value)
        {
            if (value.IndexOf('\'') == -1)
                return "'" + value + "'";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private static readonly object KeepLock = new object();

        /// <summary>
        /// Keeps what the server was sent as Prefix_yyyyMMddHHmmss_n.xml in the folder.
        /// </summary>
        public static void Keep(XmlDocument Sent, string Folder, string Prefix)
        {
            lock (KeepLock)
            {
                Directory.CreateDirectory(Folder);
                string file;
                int n = 0;
                do
                {
                    file = Path.Combine(Folder, Prefix + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + (++n) + ".xml");
                } while (File.Exists(file));
                Sent.Save(file);
            }
        }

        protected static void Write(HttpListenerResponse response, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
