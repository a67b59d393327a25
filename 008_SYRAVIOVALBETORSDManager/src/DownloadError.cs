namespace SYRAVIO.VALBETOR.SDManager
{
	/// <summary>
	/// 下载结果：0为成功，失败均为负数（-1为一般错误）
	/// </summary>
	public class DownloadError
	{
		/// <summary>
		/// -1, the general error, has no constant here.
		/// </summary>
		public const int OK = 0;
		public const int LastModify = -2;//页面未修改
		public const int Length = -3;//文件长度不符
		public const int FileNotHtmlOrXmlType = -4;//不是网页或XML文件
		public const int URLIllegal = -5;//网址不合法
		public const int TimeOut = -6;//超时
	}
}
