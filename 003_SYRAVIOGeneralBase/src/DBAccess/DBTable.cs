/*
 * Wraps one table name and a DBOperator, and turns insert, update, delete, query, count and scalar
 * requests into SQL text passed to that operator. The array overloads build @name placeholders
 * from the field names and pass the same names and values as parameters. The string overloads
 * splice the given clauses into the statement. Where and order clauses that are null or empty are
 * left out.
 */
using System;
using System.Data;

namespace SYRAVIO.GeneralBase.DBAccess
{
	public sealed class DBTable
	{
		private DBOperator m_DBO;
		private string m_TableName;

		#region	访问属性
		public string TableName
		{
			get{return m_TableName;}
			set{m_TableName=value;}
		}

		#endregion
		
		#region 构造函数
		public DBTable(DBOperator DBOper,string TableName)
		{
			m_DBO=DBOper;
			m_TableName=TableName;
		}
		#endregion

		#region	访问数据库API
		public void InsertData(string FieldNames,string Values)
		{
			m_DBO.ExecuteSql("Insert Into "+m_TableName+"("+FieldNames+") Values("+Values+")");
		}
		public void InsertData(string[] FieldNames,object[] Values)
		{
			// An empty field array sends nothing to the database.
			if(FieldNames.Length>0)m_DBO.ExecuteSql(GetParamInsertSql(FieldNames),FieldNames,Values);
		}
		private string GetParamInsertSql(string[] FieldNames)
		{
			string sFieldName="";
			string sValueName="";
			foreach(string field in FieldNames)
			{
				sFieldName+=field+",";
				sValueName+="@"+field+",";				
			}
			// Each name is followed by a comma, and Substring drops the last one; e.g. {Name,Age}
			// on table T gives Insert Into T(Name,Age) Values(@Name,@Age).
			return "Insert Into "+m_TableName+"("+sFieldName.Substring(0,sFieldName.Length-1)+") Values("+sValueName.Substring(0,sValueName.Length-1)+")";
		}

		public void UpdateData(string[] FieldNames,object[] Values,string WhereSql)
		{
			if(FieldNames.Length>0)
				m_DBO.ExecuteSql(GetUpdateSql(FieldNames,WhereSql),FieldNames,Values);
		}
		public void UpdateData(string Values,string WhereSql)
		{
			if(WhereSql!=null && WhereSql.Length>0)
				m_DBO.ExecuteSql("Update "+m_TableName+" set "+Values+" Where "+WhereSql);
			else
				m_DBO.ExecuteSql("Update "+m_TableName+" set "+Values);
		}
		private string GetUpdateSql(string[] FieldNames,string WhereSql)
		{
			string sField="";
			foreach(string field in FieldNames)
			{
				sField+=field+"=@"+field+",";
			}
			// Example: {Name,Age} with where Id=1 gives Update T set Name=@Name,Age=@Age where
			// Id=1, and the parameters follow the same order as their placeholders.
			sField = sField.Substring(0, sField.Length-1);
			if(WhereSql!=null && WhereSql.Length>0)
				sField = sField + " where "+WhereSql;
			
			return "Update "+m_TableName+" set "+sField;
		}
				
		public void DeleteData(string WhereSql)
		{
			// With no where clause, every row of the table is deleted.
			if(WhereSql!=null && WhereSql.Length>0)
				m_DBO.ExecuteSql("delete from "+m_TableName+" where "+WhereSql);
			else
				m_DBO.ExecuteSql("delete from "+m_TableName);
		}
		public DataTable QueryData()
		{
			return m_DBO.ExecuteSqlToDataTable("Select * from "+m_TableName);
		}
		public DataTable QueryData(string WhereSql)
		{
			if(WhereSql!=null && WhereSql.Length>0)
				return m_DBO.ExecuteSqlToDataTable("Select * from "+m_TableName+" Where "+WhereSql);
			else
				return QueryData();
		}
		public DataTable QueryData(string WhereSql,string OrderBySql)
		{
			return QueryData("*", WhereSql, OrderBySql);
		}
		public DataTable QueryData(string Fields,string WhereSql, string OrderBySql)
		{
			string sql="Select "+Fields+" from "+m_TableName;
			if(WhereSql!=null && WhereSql.Length>0)
				sql+=" Where "+WhereSql;
			if(OrderBySql!=null && OrderBySql.Length>0)
				sql+=" Order By "+OrderBySql;
			return m_DBO.ExecuteSqlToDataTable(sql);
		}
		public DataTable QueryData(string Fields,string WhereSql, string OrderBySql,int IndexBegin,int MaxRecords)
		{
			string sql="Select "+Fields+" from "+m_TableName;
			if(WhereSql!=null && WhereSql.Length>0)
				sql+=" Where "+WhereSql;
			if(OrderBySql!=null && OrderBySql.Length>0)
				sql+=" Order By "+OrderBySql;
			// IndexBegin and MaxRecords are passed through to the operator for paging; the shorter
			// overloads pass -1 and 0 for no paging.
			return m_DBO.ExecuteSqlToDataTable(sql,null,null,IndexBegin,MaxRecords);
		}
		public DataTable QueryData(string Fields,string[] WhereFiledNames, object[] WhereValues, string OrderBySql)
		{
			return QueryData(Fields,WhereFiledNames,WhereValues,OrderBySql,-1,0);
		}
		public DataTable QueryData(string Fields,string[] WhereFiledNames, object[] WhereValues, string OrderBySql,int IndexBegin,int MaxRecords)
		{
			string sql="Select "+Fields+" from "+m_TableName;
			if(WhereFiledNames!=null && WhereFiledNames.Length>0)
			{
				sql+=" Where ";
				for(int i=0;i<WhereFiledNames.Length;i++)
					sql+=WhereFiledNames[i]+"=@"+WhereFiledNames[i]+" and ";
				// Each condition ends with " and ", so cutting the last five characters removes
				// the final one; e.g. {A,B} gives Where A=@A and B=@B.
				sql = sql.Substring(0, sql.Length-5);
			}
			if(OrderBySql!=null && OrderBySql.Length>0)
				sql+=" Order By "+OrderBySql;
			return m_DBO.ExecuteSqlToDataTable(sql,WhereFiledNames, WhereValues, IndexBegin,MaxRecords);
		}
		public int GetCount(string WhereSql)
		{
			return GetSqlScalar("count(*)",WhereSql);
		}
		public bool CheckExist(string WhereSql)
		{
			return GetCount(WhereSql)>0;
		}
		public int GetSqlScalar(string Value,string WhereSql)
		{
			string sql="select "+Value+" from "+m_TableName;
			if(WhereSql!=null && WhereSql.Length>0)
				sql+=" Where "+WhereSql;
			object o=m_DBO.ExecuteSqlScalar(sql);
			// A DBNull result, such as an aggregate over no rows, becomes 0.
			return o==DBNull.Value ? 0 : Convert.ToInt32(o);
		}
		public string GetSqlString(string Value,string WhereSql)
		{
			string sql="select "+Value+" from "+m_TableName;
			if(WhereSql!=null && WhereSql.Length>0)
				sql+=" Where "+WhereSql;
			// Convert.ToString turns a null or DBNull result into an empty string.
			return Convert.ToString(m_DBO.ExecuteSqlScalar(sql));
		}
		#endregion
	}
}
