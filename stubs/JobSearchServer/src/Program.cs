// Stand-in for the job-search server that the JobSearch plug-in (JobSearch.dll) calls: a small
// console program answering the QueryJob and Validate SOAP calls and serving its pages over
// HttpListener on 127.0.0.1, from the data file jobs.xml.
// Usage: mono JobSearchServer.exe [port (8732)] [data file (jobs.xml beside the exe)] [folder for
// what it is sent (sent/ beside the data file)]
using System;
using System.IO;

namespace JobSearchServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 8732;
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jobs.xml");
            string sentFolder = args.Length > 2 ? args[2] : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "sent");
            JobServer server = new JobServer(port, new JobData(dataFile, sentFolder));
            server.Run();
            return 0;
        }
    }
}
