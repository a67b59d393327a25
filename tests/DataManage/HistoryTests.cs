/*
 * Checks the download history's lookups against a fresh DownloadHistory database made from the
 * shipped schema. The connection is closed even when an assertion fails.
 */
using SYRAVIO.GeneralBase.DBAccess;
using SYRAVIO.VALBETOR.DataManage.Entity;
using Xunit;

namespace SYRAVIO.Tests.DataManage
{
	/// <summary>
	/// The download history, in its own database: a page seen before, by another task, modified since.
	/// </summary>
	[Collection("Database")]
	public class HistoryTests : LibraryDatabase
	{
		[Fact]
		public void HistoryTellsSamePageOtherTaskAndModifyTime()
		{
			DBOperator history = OpenShipped("DownloadHistory");
			try
			{
				EntityDownloadHistory.InitialDBOperator(history);
				string enc;
				// An address with no history gives -1.
				Assert.Equal(-1, EntityDownloadHistory.GetSameHistoryID(1, "http://127.0.0.1/a", "t1", out enc));
				int id = EntityDownloadHistory.SaveHistory(1, "http://127.0.0.1/a", "t1", "utf-8");
				// After task 1 saves the page, task 1 asking with the same time gets 0, while task
				// 2 gets the saved ID and the stored encoding.
				Assert.Equal(0, EntityDownloadHistory.GetSameHistoryID(1, "http://127.0.0.1/a", "t1", out enc));
				Assert.Equal(id, EntityDownloadHistory.GetSameHistoryID(2, "http://127.0.0.1/a", "t1", out enc));
				Assert.Equal("utf-8", enc);
				// Saving the address again keeps its ID and replaces the time with t2, so task 2's
				// lookup with the old time t1 then gives -1.
				Assert.Equal(id, EntityDownloadHistory.SaveHistory(1, "http://127.0.0.1/a", "t2", "gb2312"));
				Assert.Equal(-1, EntityDownloadHistory.GetSameHistoryID(2, "http://127.0.0.1/a", "t1", out enc));
				Assert.Equal("t2", EntityDownloadHistory.GetHistoryModifyTime("http://127.0.0.1/a"));
				// An unknown address has the empty string as its time.
				Assert.Equal("", EntityDownloadHistory.GetHistoryModifyTime("http://127.0.0.1/b"));
			}
			finally
			{
				history.CloseConnection();
			}
		}
	}
}
