using System;
using System.Diagnostics;
using System.IO;
using SYRAVIO.Tests.Common;

namespace SYRAVIO.Tests.JobSearch
{
	/// <summary>
	/// Runs the stand-in job-search server (stubs/JobSearchServer) on a free port of 127.0.0.1,
	/// with its shipped jobs.xml and a temporary folder for what it is sent.
	/// </summary>
	public sealed class JobServerProcess : IDisposable
	{
		private readonly Process m_Process;

		public JobServerProcess()
		{
			string bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "stubs", "JobSearchServer", "bin"));
			SentFolder = Path.Combine(Path.GetTempPath(), "jobsearch-sent-" + Guid.NewGuid().ToString("N"));
			int port = LocalServer.FreePort();
			Url = "http://127.0.0.1:" + port + "/";
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "JobSearchServer.exe") + "\" " + port
				+ " \"" + Path.Combine(bin, "jobs.xml") + "\" \"" + SentFolder + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			m_Process = Process.Start(info);
			// The server writes its first line once it listens.
			string line = m_Process.StandardOutput.ReadLine();
			if (line == null || line.IndexOf("listening") == -1)
				throw new InvalidOperationException("JobSearchServer did not start: " + line);
		}

		public string Url { get; private set; }

		public string SentFolder { get; private set; }

		public void Dispose()
		{
			if (!m_Process.HasExited)
				m_Process.Kill();
			m_Process.WaitForExit();
			if (Directory.Exists(SentFolder))
				Directory.Delete(SentFolder, true);
		}
	}
}
