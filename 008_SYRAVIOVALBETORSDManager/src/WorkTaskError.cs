namespace SYRAVIO.VALBETOR.SDManager
{
	/// <summary>
	/// 处理结果错误，均为负数
	/// </summary>
	public class WorkTaskError
	{
		/// <summary>
		/// Starting at -10 keeps these apart from the DownloadError codes 0 to -6.
		/// </summary>
		public const int irrelevancy = -10;//不相关错误
		public const int KeyAbsAnalyErr = -11;//关键词摘要分析错误
		public const int KeyAbsNotFound = -12;//未找到关键词摘要
	}
}
