/*
 * Records which pages each task has downloaded, in a database of its own reached through the
 * static HistoryDBO. InitialDBOperator must therefore be called before any other method.
 * GetSameHistoryID decides before a download whether the page can be skipped or a cached copy
 * reused. SaveHistory records the download afterwards and keeps one row per task and URL.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase;
using SYRAVIO.GeneralBase.DBAccess;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 下载历史，表DownloadHistory(ID,TaskID,Url,LastModify,Encoding,SaveTime)，存在单独的数据库中，
	/// 所以有自己的数据库对象(由InitialDBOperator交入)。ID即下载文件缓存的编号。
	/// </summary>
	public class EntityDownloadHistory : EntityBase
	{
		/// <summary>
		/// Stays null until InitialDBOperator is called, and every method dereferences it.
		/// </summary>
		private static DBOperator HistoryDBO = null;

		public static new void InitialDBOperator(DBOperator DBOper)
		{
			HistoryDBO = DBOper;
		}

		/// <summary>
		/// 0：本任务已下载过未改动的这一页；大于0：其它任务下载过，返回可重用的历史ID并带回编码；-1：需要下载
		/// </summary>
		public static int GetSameHistoryID(int TaskID, string Url, string LastModify, out string EncodingName)
		{
			EncodingName = null;
			// Sorting by ID descending makes row 0 the newest matching download, which is the one
			// offered for reuse.
			DataTable dt = HistoryDBO.ExecuteSqlToDataTable("select ID,TaskID,Encoding from DownloadHistory where Url=@Url and LastModify=@LastModify order by ID desc",
				new string[] { "Url", "LastModify" }, new object[] { Url, LastModify });
			if (dt.Rows.Count == 0)
				return -1;
			// A match by this task wins over any other task's row, even a newer one. For example,
			// rows for tasks 7 and 4 with TaskID 4 give 0, not 7's ID.
			foreach (DataRow dr in dt.Rows)
				if (Convert.ToInt32(dr["TaskID"]) == TaskID)
					return 0;
			EncodingName = dt.Rows[0]["Encoding"].ToString();
			return Convert.ToInt32(dt.Rows[0]["ID"]);
		}

		/// <summary>
		/// 记下本任务对该网址的下载，返回历史ID(同一任务同一网址只保留一条)
		/// </summary>
		public static int SaveHistory(int TaskID, string Url, string LastModify, string EncodingName)
		{
			object id = HistoryDBO.ExecuteSqlScalar("select ID from DownloadHistory where TaskID=@TaskID and Url=@Url",
				new string[] { "TaskID", "Url" }, new object[] { TaskID, Url });
			// With no row for this task and URL a new one is inserted; otherwise the existing row
			// is updated, so the pair never gets a second row.
			if (id == null || id == DBNull.Value)
			{
				HistoryDBO.InsertInfo("DownloadHistory", new string[] { "TaskID", "Url", "LastModify", "Encoding", "SaveTime" },
					new object[] { TaskID, Url, LastModify, EncodingName, DateTime.Now });
				return Convert.ToInt32(HistoryDBO.ExecuteSqlScalar("select max(ID) from DownloadHistory"));
			}
			HistoryDBO.ExecuteSql("update DownloadHistory set LastModify=@LastModify,Encoding=@Encoding,SaveTime=@SaveTime where ID=@ID",
				new string[] { "LastModify", "Encoding", "SaveTime", "ID" }, new object[] { LastModify, EncodingName, DateTime.Now, Convert.ToInt32(id) });
			return Convert.ToInt32(id);
		}

		/// <summary>
		/// 网址最近一次下载时页面的修改时间，没有时为""
		/// </summary>
		public static string GetHistoryModifyTime(string Url)
		{
			// Rows are sorted by SaveTime descending and the scalar is the first row's value, so
			// the most recently saved modify time wins.
			object o = HistoryDBO.ExecuteSqlScalar("select LastModify from DownloadHistory where Url=@Url order by SaveTime desc", new string[] { "Url" }, new object[] { Url });
			return (o == null || o == DBNull.Value) ? "" : o.ToString();
		}

		public static void DeleteAllHistory()
		{
			HistoryDBO.ExecuteSql("delete from DownloadHistory");
		}
	}
}
