using System;
using System.Diagnostics;
using System.IO;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// Runs a stand-in server of stubs/ (JobSearchServer, CMSServer) on a free port of 127.0.0.1,
	/// with its shipped data file and a temporary folder for what it is sent.
	/// </summary>
	public sealed class StubServerProcess : IDisposable
	{
		private readonly Process m_Process;

		public StubServerProcess(string Name, string DataFile)
		{
			// a main-program test's child runs from a copy of out/: ProgramFolder tells it where the tests are
			string tests = Environment.GetEnvironmentVariable("SYRAVIO_TESTS") ?? AppDomain.CurrentDomain.BaseDirectory;
			string bin = Path.GetFullPath(Path.Combine(tests, "..", "..", "stubs", Name, "bin"));
			Folder = Path.Combine(Path.GetTempPath(), Name + "-" + Guid.NewGuid().ToString("N"));
			int port = LocalServer.FreePort();
			Url = "http://127.0.0.1:" + port + "/";
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, Name + ".exe") + "\" " + port
				+ " \"" + Path.Combine(bin, DataFile) + "\" \"" + Folder + "\"");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			m_Process = Process.Start(info);
			// The server writes its first line once it listens.
			string line = m_Process.StandardOutput.ReadLine();
			if (line == null || line.IndexOf("listening") == -1)
				throw new InvalidOperationException(Name + " did not start: " + line);
		}

		public string Url { get; private set; }

		public string Folder { get; private set; }

		public void Dispose()
		{
			if (!m_Process.HasExited)
				m_Process.Kill();
			m_Process.WaitForExit();
			if (Directory.Exists(Folder))
				Directory.Delete(Folder, true);
		}
	}
}
