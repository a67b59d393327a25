using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// Plays the host's part of SearchDisposeManager's settings for the tests of 008 and its native stand-ins.
	/// </summary>
	public class HostThreadTaskSetting : IThreadTaskSetting
	{
		public int DownloadTimeOut { get { return 10000; } }
		public int DownloadMaxFileLength { get { return 0; } }
		public string DownloadProxyInfo { get { return ""; } }
		public string AbsDictFilePath { get; set; }
		public double AbsRadio { get { return 0.2; } }
		public int AbsMaxSize { get { return 200; } }
		public int AbsMinSize { get { return 20; } }
		public int AbsMutWordNum { get { return 2; } }
		public short ThreadCountDownload { get { return 2; } }
		public short ThreadCountDispose { get { return 1; } }
	}
}
