/*
 * Wraps ExtractKeysAbs by passing the manager and count callback to its base. It adds two entry
 * points that feed AddTask: one result given by ID and URL, or each row of a DataTable.
 */
using System;
using System.Data;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.VALBETOR.TaskManager;

namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 任务结果的关键词、摘要抽取队列（即ExtractKeysAbs）
	/// </summary>
	internal class SearchDispose : ExtractKeysAbs
	{
		public SearchDispose(SearchDisposeManager SDManager, dgtCountChanged funCountChanged)
			: base(SDManager, funCountChanged)
		{
		}

		/// <summary>
		/// 抽取一条已保存结果的全文关键词和摘要
		/// </summary>
		public void AddExtractAbsKeysTask(int ID, string Url, IInfoExtractAbs ParentTask)
		{
			AddTask(ID, Url, ParentTask);
		}

		/// <summary>
		/// 抽取选中的多条结果（列ID、Url），结果存回所属任务
		/// </summary>
		public void AddExtractAbsKeysTask(DataTable Datas, TaskObject ParentTask)
		{
			// Each row needs ID and Url columns; ID goes through Convert.ToInt32.
			foreach (DataRow dr in Datas.Rows)
				AddTask(Convert.ToInt32(dr["ID"]), dr["Url"].ToString(), ParentTask);
		}
	}
}
