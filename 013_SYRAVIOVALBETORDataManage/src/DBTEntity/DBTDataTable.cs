/*
 * Query and update helpers for the DataTable table, run through the DBOperator held by
 * DBTWrapper2. Comma lists of IDs go through IdList.ToParams, which turns each ID into a named
 * parameter.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase.DBAccess;

namespace SYRAVIO.VALBETOR.DataManage.DBTEntity
{
	/// <summary>
	/// 资料库数据表DataTable。Upload：1为已同步到服务器
	/// </summary>
	public class DBTDataTable : DBTWrapper2
	{
		public DBTDataTable(DBOperator DBOper) : base(DBOper, "DataTable") { }

		/// <summary>
		/// 文件夹中是否已有相同标题和网址的数据
		/// </summary>
		public bool IsExistData(int DirID, string Title, string Url)
		{
			// Existence means QueryDataID found a positive newest ID.
			return QueryDataID(DirID, Title, Url) > 0;
		}

		/// <summary>
		/// 文件夹中相同标题和网址的数据ID(最新的)，没有时为0
		/// </summary>
		public int QueryDataID(int DirID, string Title, string Url)
		{
			object o = DBOper.ExecuteSqlScalar("select max(ID) from DataTable where DirectoryID=@DirectoryID and Title=@Title and URL=@URL",
				new string[] { "DirectoryID", "Title", "URL" }, new object[] { DirID, Title, Url });
			// max(ID) over no matching rows returns NULL, which is mapped to 0.
			return (o == null || o == DBNull.Value) ? 0 : Convert.ToInt32(o);
		}

		/// <summary>
		/// 要同步的数据；UploadedCount带回其中已同步过的条数
		/// </summary>
		public DataTable GetUploadData(string Ids, out int UploadedCount)
		{
			string[] names; object[] values;
			DataTable dt = DBOper.ExecuteSqlToDataTable("select * from DataTable where ID in (" + IdList.ToParams(Ids, "ID", out names, out values) + ") order by ID", names, values);
			UploadedCount = 0;
			// Counts the rows whose Upload flag is non-zero, meaning already synced.
			foreach (DataRow dr in dt.Rows)
				if (Convert.ToInt32(dr["Upload"]) != 0)
					UploadedCount++;
			return dt;
		}

		public void UpdateUploadStatus(string Ids)
		{
			string[] names; object[] values;
			// Marks every listed row as synced by setting Upload to 1.
			DBOper.ExecuteSql("update DataTable set Upload=1 where ID in (" + IdList.ToParams(Ids, "ID", out names, out values) + ")", names, values);
		}
	}
}
