using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.VALBETOR.TaskManager
{
	/// <summary>
	/// 采集任务：各站点（SiteRule、SitePage、SiteCrawler）把下载和抽取的结果交给它
	/// </summary>
	public interface IWorkTask
	{
		int TBID
		{
			get;
		}

		/// <summary>
		/// 每条结果的字段数
		/// </summary>
		short InfoLength
		{
			get;
		}

		/// <summary>
		/// 保存一条结果，返回false时站点停止提交
		/// </summary>
		bool SaveInfos(string SiteName, double Score, bool CheckHasKeyword, string[] Infos);

		bool DisposeError(int ErrorID);

		/// <summary>
		/// 一个站点搜索结束，PageIndex为结束时的页号（负数表示整个站点结束）
		/// </summary>
		void OneSiteSearchEnd(int PageIndex, int ErrorCode);

		/// <summary>
		/// 提交站点的下一页
		/// </summary>
		void AddNextTask(ISiteTask siteTask, string ExtractRule, int PageIndex);

		string GetLastModifyContent(string Url, string LastModify, out string DownloadedFileName);

		string SaveDownloadHistory(string Url, string[] Infos);

		/// <summary>
		/// 第PageNo页的检索条件
		/// </summary>
		string GetSearchCondition(int PageNo);
	}
}
