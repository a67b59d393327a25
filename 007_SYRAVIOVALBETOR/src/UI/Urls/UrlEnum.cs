/*
 * Gives job-task names to inherited JobSearchAdapter.UrlType constants; each member equals one of
 * them, e.g. ExcuteJobSearch is SearchResult.
 */
namespace SYRAVIO.VALBETOR.UI.Urls
{
	/// <summary>
	/// 求职任务用的网址类型（JobSearchAdapter.GetUrl的Type），_New为校园招聘
	/// </summary>
	public class UrlEnum : JobSearchAdapter.UrlType
	{
		public const int NewOrderJobSearch = Search;
		public const int NewOrderJobSearch_New = SchoolSearch;
		public const int ExcuteJobSearch = SearchResult;
		public const int ExcuteJobSearch_New = SchoolSearchResult;
		public const int Mali_ResumeList = SendMail;
	}
}
