/*
 * Runs SQL against a Jet database file through OleDb, with one command and one data adapter per
 * instance, both bound to a single connection. Every execute call locks the connection, loads
 * parameters into the shared command, opens the connection, runs the command and closes it again
 * in a finally block. Because each call opens and closes the connection itself, OpenConnection and
 * CloseConnection have nothing to do.
 */
using System;
using System.Data;  
using System.Data.OleDb;

namespace SYRAVIO.GeneralBase.DBAccess
{	
	internal class DBOperator_MTI_MDB : DBOperator
	{
		private OleDbConnection m_Conn;
		private OleDbCommand m_DbCommand = null;
		private OleDbDataAdapter m_DbDataAdapter = null;

		internal DBOperator_MTI_MDB(string MDBName)
		{
			m_Conn=new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0; Data Source="+MDBName);
			if (m_DbCommand == null)
			{
				m_DbCommand = new OleDbCommand();
				m_DbCommand.Connection = m_Conn;
				m_DbDataAdapter = new OleDbDataAdapter();
				m_DbDataAdapter.SelectCommand = m_DbCommand;
			}
		}
		public override void	OpenConnection()
		{
		}
		public override void CloseConnection()
		{
		}
		public override int ExecuteSql(string Sql,string[] Params,object[] Values)
		{
			lock(m_Conn)
			{
				// A null Params means no parameters, and Values is then not checked; otherwise
				// both arrays must have the same length.
				if(Params!=null && Params.Length!=Values.Length)throw new Exception("Params.Length!=Values.Length in ExecuteSql");
				this.m_DbCommand.CommandText=GetSqlClause(Sql,Params,Values);
				m_Conn.Open();
				try
				{
					return this.m_DbCommand.ExecuteNonQuery();
				}
				finally
				{
					m_Conn.Close();
				}
			}
		}
		public override object ExecuteSqlScalar(string Sql,string[] Params,object[] Values)
		{
			lock(m_Conn)
			{
				if(Params!=null && Params.Length!=Values.Length)throw new Exception("Params.Length!=Values.Length in ExecuteSqlScalar");
				this.m_DbCommand.CommandText=GetSqlClause(Sql,Params,Values);
				m_Conn.Open();
				try
				{
					return m_DbCommand.ExecuteScalar();
				}
				finally
				{
					m_Conn.Close();
				}
			}
		}
		public override void ExecuteSqlAddToDataSet(DataSet ds,string TableName,string Sql,string[] Params,object[] Values,int IndexBegin,int MaxRecords)
		{
			lock(m_Conn)
			{
				if(Params!=null && Params.Length!=Values.Length)throw new Exception("Params.Length!=Values.Length in ExecuteSqlToDataTable!");
				this.m_DbCommand.CommandText=GetSqlClause(Sql,Params,Values);
				m_Conn.Open();
				try
				{
					// A negative IndexBegin fills every row; otherwise the adapter skips
					// IndexBegin rows and adds up to MaxRecords, so 40 and 20 give rows 41 to 60.
					if(IndexBegin>-1)
						m_DbDataAdapter.Fill(ds,IndexBegin,MaxRecords,TableName);
					else
						m_DbDataAdapter.Fill(ds,TableName);
				}
				finally
				{
					m_Conn.Close();
				}
			}
		}	

		private string GetSqlClause(string Sql,string[] Params,object[] Values)
		{
			// Clearing first drops the parameters left over from the previous call on the shared
			// command; this runs inside the caller's lock because that parameter collection is
			// shared.
			this.m_DbCommand.Parameters.Clear(); 
			if(Params!=null)
			for(int i=0;i<Params.Length;i++)
			{
				m_DbCommand.Parameters.AddWithValue(Params[i],Values[i]);
			}
			return Sql;
		}
	
	}
}
