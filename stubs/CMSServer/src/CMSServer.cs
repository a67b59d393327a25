// Stand-in for the CMS web service that UploadToCMS.dll talks to: it answers the SOAP calls of
// the CPMService (Validate, GetClassInfo, TransfersInfo), document/literal in the namespace
// http://tempuri.org/, each taking and returning one xml string. Plain SOAP: the client applies
// no compression extension. It listens on 127.0.0.1 only.
using System.Xml;
using StubServers;

namespace CMSServer
{
    /// <summary>
    /// CMS 服务器: HttpListener 上的 CPMService Web 服务
    /// </summary>
    public class CMSServer : SoapServer
    {
        private readonly CMSData m_Data;

        public CMSServer(int Port, CMSData Data) : base(Port)
        {
            m_Data = Data;
        }

        public void Run()
        {
            Run("CMSServer listening on " + m_BaseUrl + "CPMService.asmx");
        }

        protected override string Call(string Method, XmlElement call)
        {
            switch (Method)
            {
                case "Validate":
                    return m_Data.Validate(Arg(call, "xml"));
                case "GetClassInfo":
                    return m_Data.GetClassInfo(Arg(call, "xml"));
                case "TransfersInfo":
                    return m_Data.TransfersInfo(Arg(call, "xml"));
                default:
                    return null;
            }
        }
    }
}
