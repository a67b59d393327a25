/*
 * Runs SQL against SQL Server, records data-changing statements through the base class log, and
 * renumbers parameter placeholders by position. Its execute methods never open or close the
 * connection, so OpenConnection must be called before any statement and CloseConnection when
 * finished. ExecuteSql first passes the untouched statement and values to WriteToLog. GetSqlClause
 * then rewrites the '@' placeholders and builds typed parameters on the shared command, which runs
 * under the lock on m_Conn.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace SYRAVIO.GeneralBase.DBAccess
{
    /// <summary>
    /// 数据库访问的实体类
    /// </summary>
	internal class DBOperator_SQL_WriteLog : DBOperator
    {
        // 对象成员
        //数据库级别的东西，一个程序一个就足够了
        private SqlConnection m_Conn;
        /// <summary>
        /// Shared command reused by every call and guarded by the lock on m_Conn.
        /// </summary>
        private SqlCommand m_DbCommand;

        // 构造函数
        internal DBOperator_SQL_WriteLog(string DBString)
        {
            m_Conn=new SqlConnection(DBString);
            if (m_DbCommand == null)
            {
              m_DbCommand = new SqlCommand();
              m_DbCommand.Connection = m_Conn;
            }
          }
        
        /// <summary>
        /// 打开与数据的连接
        /// </summary>
        public override void OpenConnection()
        {
            lock (m_Conn)
            {
              if (m_Conn.State==ConnectionState.Closed) m_Conn.Open();
              }
        }
        /// <summary>
        /// 关闭与数据的连接
        /// </summary>
        public override void CloseConnection()
        {
            lock (m_Conn)
            {
              if (m_Conn.State!=ConnectionState.Closed) m_Conn.Close();
            }
        }
        /// <summary>
        /// 执行一条SQL语句并且返回命令影响的行数 */
        /// </summary>
        /// <param name="Sql">要执行的Sql语句</param>
        /// <param name="Params">Sql语句中的参数，无参数时为null</param>
        /// <param name="Values">参数对应的值，无参数时为null</param>
        /// <returns>SQL命令影响的行数</returns>
        public override int ExecuteSql(string Sql, string[] Params, object[] Values)
        {
            lock (m_Conn)
            {
                // Logging must run before GetSqlClause, which strips '@' from the caller's Params
                // array in place and rewrites the placeholders that the log text relies on.
                WriteToLog(Sql,Params,Values);
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                // Runs on the connection as it stands, so the connection must already have been
                // opened through OpenConnection.
                return m_DbCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// 执行一条SQL语句并且返回一个对象
        /// </summary>
        /// <param name="Sql">要执行的Sql语句</param>
        /// <param name="Params">Sql语句中的参数，无参数时为null</param>
        /// <param name="Values">参数对应的值，无参数时为null</param>
        /// <returns>执行结果的第一行和第一列的值，如果datatable为空时，返回null</returns>
        public override object ExecuteSqlScalar(string Sql, string[] Params, object[] Values)
        {
            lock (m_Conn)
            {
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values).Trim();
                // ExecuteScalar gives the first column of the first row, or null for no rows.
                // Scalar queries are not logged.
                return m_DbCommand.ExecuteScalar();
            }
        }
        /// <summary>
        /// 执行一条查询语句并且将结果(可以是部分)添加到DataSet中
        /// </summary>
        /// <param name="ds">要加入结果的DataSet</param>
        /// <param name="TableName">结果的表名，在DataSet中的名称</param>
        /// <param name="Sql">要执行的Sql语句</param>
        /// <param name="Params">Sql语句中的参数，无参数时为null</param>
        /// <param name="Values">参数对应的值，无参数时为null</param>
        /// <param name="IndexBegin">结果集开始行</param>
        /// <param name="MaxRecords">结果集最多行数</param>
        public override void ExecuteSqlAddToDataSet(DataSet ds, string TableName, string Sql, string[] Params, object[] Values, int IndexBegin, int MaxRecords)
        {
            lock(m_Conn)
            {
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                // Writes the rewritten text, with its numbered placeholders, to the debug output.
                Debug.WriteLine("sqlcode: " + m_DbCommand.CommandText);
                SqlDataAdapter dbda = new SqlDataAdapter(m_DbCommand);
                // A non-negative IndexBegin loads only MaxRecords rows, starting at that
                // zero-based row. A negative value loads all rows into TableName.
                if (IndexBegin > -1) dbda.Fill(ds, IndexBegin, MaxRecords, TableName);
                else dbda.Fill(ds, TableName);
            }
        }
        /// <summary>
        /// 得到带Param参数的Sql语句,并且将Params处理掉了
        /// </summary>
        private string GetSqlClause(string Sql, string[] Params, object[] Values)
        {
            m_DbCommand.Parameters.Clear();
            m_DbCommand.CommandText = "";
            if (Params != null)
                for (int i = 0; i < Params.Length; i++)
                {

                    // This changes the caller's array: each name loses any '@' it had.
                    Params[i] = Params[i].Replace("@", "");
                    // Takes the first '@' still left in Sql, replaces it with a newline and the
                    // loop index, and keeps the name that followed it. With Sql "where Name=@Name
                    // and ID=@ID" and Params {"Name","ID"}, pass 0 gives newline+"0Name" and pass
                    // 1 gives newline+"1ID". Placeholders therefore match Params by position, not
                    // by name. Sql needs at least as many '@' as Params; with none left, IndexOf
                    // returns -1 and Remove throws.
                    Sql = Sql.Insert(Sql.IndexOf("@") + 1, "\n" + i.ToString()).Remove(Sql.IndexOf("@"), 1);
                    if (Values[i] is int)
                    {
                        // Parameter names carry the index before the name, such as "@0Name", to
                        // match the rewritten text.
                        m_DbCommand.Parameters.Add("@" + i.ToString() + Params[i].ToString(), SqlDbType.Int);
                        m_DbCommand.Parameters["@" + i.ToString() + Params[i].ToString()].Value = Values[i];
                    }
                    if (Values[i] is string)
                    {
                        // Strings are sent as NVarChar; int, DateTime, byte[] and bool get Int,
                        // DateTime, Image and Bit in the neighbouring branches.
                        m_DbCommand.Parameters.Add("@" + i.ToString() + Params[i].ToString(), SqlDbType.NVarChar);
                        m_DbCommand.Parameters["@" + i.ToString() + Params[i].ToString()].Value =
                            Values[i].ToString();
                    }
                    if (Values[i] is DateTime)
                    {
                        m_DbCommand.Parameters.Add("@" + i.ToString() + Params[i].ToString(), SqlDbType.DateTime);
                        m_DbCommand.Parameters["@" + i.ToString() + Params[i].ToString()].Value = Values[i];
                    }
                    if (Values[i] is byte[])
                    {
                        m_DbCommand.Parameters.Add("@" + i.ToString() + Params[i].ToString(), SqlDbType.Image);
                        m_DbCommand.Parameters["@" + i.ToString() + Params[i].ToString()].Value = Values[i];
                    }
                    if (Values[i] is bool)
                    {
                        m_DbCommand.Parameters.Add("@" + i.ToString() + Params[i].ToString(), SqlDbType.Bit);
                        m_DbCommand.Parameters["@" + i.ToString() + Params[i].ToString()].Value = Values[i];
                    }
                    // 其他类型(long、decimal、double等)按值的类型加入，null为数据库的空值
                    if (!m_DbCommand.Parameters.Contains("@" + i.ToString() + Params[i].ToString()))
                        m_DbCommand.Parameters.AddWithValue("@" + i.ToString() + Params[i].ToString(), Values[i] ?? DBNull.Value);
                }
            // Turns each newline marker back into '@', so the example ends as "where Name=@0Name
            // and ID=@1ID".
            Sql = Sql.Replace("\n", "@");
           Debug.WriteLine(Sql);
            return Sql;
        }

        private void WriteToLog(string Sql,string[] Params,object[] Values)
        {
            // Trim and Substring run only when CanWriteLog is true, because && stops early. A
            // trimmed statement shorter than six characters then throws. Statements beginning with
            // select, in any letter case, are not logged.
            if (CanWriteLog&&
                //select语句不写日志
                Sql.Trim().Substring(0,6).ToLower()!="select")
            {
                if (Params != null && Params.Length > 0)
                {
                    for (int i = 0; i < Params.Length; i++)
                    {
                        // Builds a readable copy of the statement with values inlined, for the log
                        // only. A string such as it's becomes 'it''s', a DateTime is wrapped in #,
                        // and other values use Convert.ToString, which turns null into an empty
                        // string. The executed command still uses parameters.
                        if (Values[i] is string) Sql = Sql.Replace("@" + Params[i], "'" + Values[i].ToString().Replace("'", "''") + "'");
                        else if (Values[i] is DateTime)
                            Sql = Sql.Replace("@" + Params[i], "#" + Values[i].ToString() + "#");
                        else
                            Sql = Sql.Replace("@" + Params[i], Convert.ToString(Values[i]));
                    }
                }
                WriteLog(Sql);
            }
        }
        private string transferrStr(string str)
        {
            return str;
        }
    }
}
