// Stand-in for the CMS web service that the upload plug-in (UploadToCMS.dll) calls: a small
// console program answering the CPMService SOAP calls (Validate, GetClassInfo, TransfersInfo)
// over HttpListener on 127.0.0.1, from the data file cms.xml, keeping each upload in a folder.
// Usage: mono CMSServer.exe [port (8731)] [data file (cms.xml beside the exe)] [folder for
// what it receives (received/ beside the data file)]
using System;
using System.IO;

namespace CMSServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 8731;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cms.xml");
            string receivedFolder = args.Length > 2 ? args[2] : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "received");
            CMSServer server = new CMSServer(port, new CMSData(dataFile, receivedFolder));
            server.Run();
            return 0;
        }
    }
}
