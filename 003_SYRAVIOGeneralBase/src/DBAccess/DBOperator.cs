/*
 * Defines the abstract database access layer: CreateInstance maps a numeric type code to a
 * concrete operator, and subclasses supply the connection and execution overrides. The base
 * class's convenience overloads and its insert and count helpers call into those overrides. The
 * base versions of the overridable methods throw, so only a subclass instance can run SQL.
 * SetdgtWriteLog stores an optional logging delegate, and a flag reports logging as unavailable
 * while a log call is running.
 */
using System;
using System.Data;
using System.Runtime.Remoting;

namespace SYRAVIO.GeneralBase.DBAccess
{
	public abstract class DBOperator :System.Object
	{
		#region
		public delegate void dgtWriteLog(string LogInfo);

		public class enuDBOType{
			public const int MT_MDB=1;
			public const int MTI_MDB=2;
			public const int SQL_WriteLog=3;
            public const int MTI_SQL = 4;
            public const int SQL_To_Oracle = 5;
		}
		private dgtWriteLog m_funWriteLog=null;
        private bool IsWriteLog=false;
		#endregion

		/// <summary>
		/// Any Type code that is not one of the enuDBOType constants falls through the switch and
		/// returns null, so an unknown code raises no exception here.
		/// </summary>
		public static DBOperator CreateInstance(int Type,string DBString)
		{
			switch(Type){
                case enuDBOType.MT_MDB: return new DBOperator_MT_MDB(DBString);
				case enuDBOType.MTI_MDB:return new DBOperator_MTI_MDB(DBString);
				case enuDBOType.SQL_WriteLog:return new DBOperator_SQL_WriteLog(DBString);
                case enuDBOType.MTI_SQL: return new DBOperator_SQL(DBString);
                case enuDBOType.SQL_To_Oracle: return new DBOperator_SQL_To_Oracle(DBString);
			}
			return null;
		}

		public virtual void SetdgtWriteLog(dgtWriteLog funWriteLog)
		{
			m_funWriteLog=funWriteLog;
		}

        protected bool CanWriteLog
        {
            // Reads false both when no delegate is set and while WriteLog is inside the delegate,
            // so code that checks it before logging will not log again from within a log call.
            get { return m_funWriteLog!=null && !IsWriteLog;}
        }
        protected void WriteLog(string LogInfo)
        {
            // The lock makes concurrent log calls on the same delegate run one at a time, and the
            // flag is set only for the span of the delegate call.
            lock (m_funWriteLog)
            {
                IsWriteLog = true;
                m_funWriteLog(LogInfo);
                IsWriteLog = false;
            }
        }

		#region	DB OPERATOR FUNCTIONS BASE
		protected DBOperator()
		{
		}
		public virtual void	OpenConnection()
		{
			throw new Exception("must override!");
		}
		public virtual void CloseConnection()
		{
			throw new Exception("must override!");
		}
		public virtual void ExecuteSqlAddToDataSet(DataSet ds,string TableName,string Sql,string[] Params,object[] Values,int IndexBegin,int MaxRecords)
		{
			throw new Exception("must override!");
		}
		public virtual object ExecuteSqlScalar(string Sql,string[] Params,object[] Values)
		{
			throw new Exception("must override!");
		}
		public virtual int ExecuteSql(string Sql,string[] Params,object[] Values)
		{
			throw new Exception("must override!");
		}
        public virtual MarshalByRefObject ExcuteSqlToDataRead(string Sql, string[] Params, object[] Values)
		{
            throw new Exception("must override!");
		}

        public DataTable ExecuteSqlToDataTable(string Sql, string[] Params, object[] Values)
		{
			return ExecuteSqlToDataTable(Sql,Params,Values,-1,0);
		}
		public DataTable ExecuteSqlToDataTable(string Sql)
		{
			return ExecuteSqlToDataTable(Sql,null,null,-1,0);
		}
		/// <summary>
		/// Each call builds a fresh DataSet with one table named table1 and lets the subclass fill
		/// it. The shorter overloads pass an IndexBegin of -1, which the OleDb subclass treats as
		/// unpaged.
		/// </summary>
		public DataTable ExecuteSqlToDataTable(string Sql,string[] Params,object[] Values,int IndexBegin,int MaxRecords)
		{
			DataSet ds=new DataSet();
			ds.Tables.Add("table1");
			ExecuteSqlAddToDataSet(ds,"table1",Sql,Params,Values,IndexBegin,MaxRecords);
			return ds.Tables[0];
		}
		public object ExecuteSqlScalar(string Sql)
		{
			return ExecuteSqlScalar(Sql,null,null);
		}
		public int ExecuteSql(string Sql)
		{
			return ExecuteSql(Sql,null,null);
		}

		#endregion	
	
		#region	DATA SET OPERATOR
		public int InsertInfo(string TableName,string[] Fields,object[] Values)
		{
			// Column names are bracketed and each placeholder reuses its field name, so Fields
			// doubles as the parameter name list; e.g. Fields {A,B} on table T gives insert into
			// T([A],[B]) Values(@A,@B).
			string sql="insert into "+ TableName+"([";
			string sqlvalue="";
			for(int i=0;i<Fields.Length;i++)
			{
				if(i>0){sql+="],[";sqlvalue+=",";}
				sql+=Fields[i];
				sqlvalue+="@"+Fields[i];
			}		
			return this.ExecuteSql(sql+"]) Values("+sqlvalue+")",Fields,Values);
		}

        public int SelectCount(string TableName, string Where)
        {
            // Where is appended as given after the where keyword, and the scalar result is
            // converted to int.
            return Convert.ToInt32(ExecuteSqlScalar("select count(*) from " + TableName + " where " + Where));
        }
        #endregion 		
	}
}
