/*
 * Groups the three table wrappers the main window uses. All three are built on the single
 * DBOperator passed in, so they work through that one object.
 */
using System;
using SYRAVIO.GeneralBase.DBAccess;

namespace SYRAVIO.VALBETOR.DataManage.DBTEntity
{
	/// <summary>
	/// 资料库(datamanage)中主窗口直接操作的表
	/// </summary>
	public class InfoDataBase
	{
		private DBTDataTable m_DataTable;
		private DBTTaskData m_TaskData;
		private DBTJob m_Job;

		public InfoDataBase(DBOperator DBOper)
		{
			m_DataTable = new DBTDataTable(DBOper);
			m_TaskData = new DBTTaskData(DBOper);
			m_Job = new DBTJob(DBOper);
		}

		public DBTDataTable DBTDataTable { get { return m_DataTable; } }
		public DBTTaskData DBTTaskData { get { return m_TaskData; } }
		public DBTJob DBTJob { get { return m_Job; } }
	}
}
