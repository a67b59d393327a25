/*
 * Wraps the TaskData table. It marks results as read and fetches their ID and Url, each time for a
 * comma list of IDs that IdList.ToParams expands into parameters.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase.DBAccess;

namespace SYRAVIO.VALBETOR.DataManage.DBTEntity
{
	/// <summary>
	/// 任务结果表TaskData
	/// </summary>
	public class DBTTaskData : DBTWrapper2
	{
		public DBTTaskData(DBOperator DBOper) : base(DBOper, "TaskData") { }

		/// <summary>
		/// 标为已读
		/// </summary>
		public void ChangeDataReadSign(string Ids)
		{
			string[] names; object[] values;
			// Sets ReadSign to 1 for every listed ID.
			DBOper.ExecuteSql("update TaskData set ReadSign=1 where ID in (" + IdList.ToParams(Ids, "ID", out names, out values) + ")", names, values);
		}

		/// <summary>
		/// 要重新抽取关键词与摘要的结果(列ID,Url)
		/// </summary>
		public DataTable GetDatas(string Ids)
		{
			string[] names; object[] values;
			// Rows are ordered by ID whatever the order of Ids.
			return DBOper.ExecuteSqlToDataTable("select ID,Url from TaskData where ID in (" + IdList.ToParams(Ids, "ID", out names, out values) + ") order by ID", names, values);
		}
	}
}
