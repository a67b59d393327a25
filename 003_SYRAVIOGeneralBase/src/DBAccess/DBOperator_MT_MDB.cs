/*
 * Runs SQL against an Access database file through OLE DB, using one connection, one command and
 * one adapter that every call on the instance shares. Each execute method takes a lock on the
 * connection and loads the caller's parameters into the shared command through GetSqlClause. It
 * then opens the connection through ReOpen if it is closed, and runs the command. The connection
 * is left open after each call and is closed only by CloseConnection.
 */
using System;
using System.Data;
using System.Data.OleDb;

//Access2000
namespace SYRAVIO.GeneralBase.DBAccess
{
	/// <summary>
	/// 数据库访问的实体类
	/// </summary>
	internal class DBOperator_MT_MDB : DBOperator
	{
        // 对象成员
        private OleDbConnection m_Conn; //数据库级别的东西，一个程序一个就足够了
        /// <summary>
        /// The single command reused by every call. Its CommandText and Parameters are overwritten
        /// each time, so they may only be touched while holding the lock on m_Conn.
        /// </summary>
        private OleDbCommand m_DbCommand = null;
        private OleDbDataAdapter m_DbDataAdapter = null;

        internal DBOperator_MT_MDB(string MDBName)
        {
            // MDBName is appended as the data source path after the provider setting; the
            // connection is not opened here.
            m_Conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + MDBName);
            if (m_DbCommand == null)
            {
                m_DbCommand = new OleDbCommand();
                m_DbCommand.Connection = m_Conn;
                // The adapter's SelectCommand is the shared command, so Fill in
                // ExecuteSqlAddToDataSet runs whatever text and parameters GetSqlClause last set.
                m_DbDataAdapter = new OleDbDataAdapter();
                m_DbDataAdapter.SelectCommand = m_DbCommand;
            }
        }
        //打开数据库
        private void ReOpen()
        {
            // Opens only when the state is Closed, so calling this before every command costs
            // little once the connection is up.
            OpenConnection();
        }
        /// <summary>
        /// 打开与数据的连接
        /// </summary>
        public override void OpenConnection()
        {
            // Every execute method locks this same object, so this lock also guards the shared
            // command. Monitor locks are re-entrant, so calling this from inside those methods
            // does not block.
            lock (m_Conn)
            {
                if (m_Conn.State == ConnectionState.Closed) m_Conn.Open();
            }
        }
        /// <summary>
        /// 关闭与数据的连接
        /// </summary>
        public override void CloseConnection()
        {
            lock (m_Conn)
            {
                if (m_Conn.State != ConnectionState.Closed) m_Conn.Close();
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
                System.Diagnostics.Trace.WriteLine(Sql);
                // Params and Values are paired by index and must have equal length. When Params is
                // null, no parameters are added and Values is not read.
                if (Params != null && Params.Length != Values.Length)
                    throw new Exception("Params.Length!=Values.Length in ExecuteSql");
                // OLE DB binds parameters by position, not by name, so the order of Params must
                // match the order of the placeholders in Sql.
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                ReOpen();
                // Returns the row count reported by the provider; the connection stays open
                // afterwards.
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
                System.Diagnostics.Trace.WriteLine(Sql);
                if (Params != null && Params.Length != Values.Length)
                    throw new Exception("Params.Length!=Values.Length in ExecuteSqlScalar");
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                ReOpen();
                // ExecuteScalar returns the first column of the first row, or null when the query
                // yields no rows.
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
            lock (m_Conn)
            {
                System.Diagnostics.Trace.WriteLine(Sql);
                if (Params != null && Params.Length != Values.Length)
                    throw new Exception("Params.Length!=Values.Length in ExecuteSqlToDataTable!");
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                ReOpen();
                // A non-negative IndexBegin fills only a page. For IndexBegin 20 and MaxRecords
                // 10, rows 20 through 29 (counted from zero) go into table TableName. Any negative
                // value loads the whole result.
                if (IndexBegin > -1) m_DbDataAdapter.Fill(ds, IndexBegin, MaxRecords, TableName);
                else m_DbDataAdapter.Fill(ds, TableName);
            }
        }

        /// <summary>
        /// 得到带Param参数的Sql语句
        /// </summary>
        private string GetSqlClause(string Sql, string[] Params, object[] Values)
        {
            // Clearing first removes the parameters left by the previous call, since the command
            // object is shared.
            m_DbCommand.Parameters.Clear();
            if (Params !=null)
              for(int i = 0;i<Params.Length;i++)
              {
                m_DbCommand.Parameters.AddWithValue(Params[i], Values[i]);
              }
            // The SQL text is returned unchanged; only the command's parameter list is modified.
            return Sql;
        }
	}
}
