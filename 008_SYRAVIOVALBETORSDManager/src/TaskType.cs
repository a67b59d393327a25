namespace SYRAVIO.VALBETOR.SDManager
{
	/// <summary>
	/// 任务步骤：偶数为下载，下载后加1为对应的分析步骤
	/// </summary>
	internal class TaskType
	{
		internal const short InfoDownload = 0;//搜索结果页下载
		/// <summary>
		/// ExtractList shares value 0 with InfoDownload, so the two steps cannot be told apart by
		/// value.
		/// </summary>
		internal const short ExtractList = InfoDownload;//按规则提取列表
		internal const short InfoExtract = 1;//搜索结果页分析
		internal const short RssDownload = 2;//RSS下载
		internal const short RssExtract = 3;//RSS分析
		internal const short HtmlDownload = 4;//网页下载
		internal const short HtmlExtract = 5;//网页分析
		internal const short KeySAbsDownload = 6;//关键词摘要下载
		internal const short KeySAbs = 7;//关键词摘要分析
	}
}
