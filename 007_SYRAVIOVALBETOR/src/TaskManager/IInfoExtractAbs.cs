/*
 * A task that receives full-text extraction results and answers download-history and last-modified
 * content queries by URL.
 */
namespace SYRAVIO.VALBETOR.TaskManager
{
	/// <summary>
	/// 接收全文关键词、摘要抽取结果的任务
	/// </summary>
	public interface IInfoExtractAbs
	{
		int ID
		{
			get;
		}

		void SaveExtractResult(int ID, string Url, string Keywords, string Abstract, string Content, string PubDate, double KeywordScore, string RedundanceKeys, string SourceFile);

		string SaveDownloadHistory(string Url, string[] Infos);

		string GetLastModifyContent(string Url, string LastModify, out string DownloadedFileName);
	}
}
