/*
 * Wraps the Job table and sets one result's Status column by ID through the inherited DBOperator.
 */
using System;
using SYRAVIO.GeneralBase.DBAccess;

namespace SYRAVIO.VALBETOR.DataManage.DBTEntity
{
	/// <summary>
	/// 职位结果表Job
	/// </summary>
	public class DBTJob : DBTWrapper2
	{
		public DBTJob(DBOperator DBOper) : base(DBOper, "Job") { }

		public void UpdateStatus(int ID, int Status)
		{
			DBOper.ExecuteSql("update Job set Status=@Status where ID=@ID", new string[] { "Status", "ID" }, new object[] { Status, ID });
		}
	}
}
