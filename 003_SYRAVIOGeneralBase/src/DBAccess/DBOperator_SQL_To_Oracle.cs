/*
 * Rewrites SQL Server-style statements that use @-named parameters into Oracle SQL and runs them
 * through OleDb on one shared connection, command and data adapter. Each public execute method
 * locks the connection, traces the SQL as received, checks that Params and Values match in length,
 * rewrites the text with GetSqlClause, opens the connection if it is closed and runs the command.
 * GetSqlClause binds or inlines parameters first, then wraps multi-statement text in begin/end,
 * and then converts GETDATE, TOP, DATEDIFF, CAST, bracketed names and some aliases. The connection
 * stays open after a call until CloseConnection is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace SYRAVIO.GeneralBase.DBAccess
{
    class DBOperator_SQL_To_Oracle : DBOperator
    {
        /// <summary>
        /// Every public method locks on this object, which serializes use of the shared command and
        /// adapter below.
        /// </summary>
        private OleDbConnection m_Conn;
        /// <summary>
        /// One command serves every statement, and each call overwrites its text and parameters.
        /// </summary>
        private OleDbCommand m_DbCommand = null;
        /// <summary>
        /// The adapter's SelectCommand is the shared command, so Fill runs whatever text
        /// GetSqlClause last set.
        /// </summary>
        private OleDbDataAdapter m_DbDataAdapter = null;
        internal DBOperator_SQL_To_Oracle(string DBString)
        {
            m_Conn = new OleDbConnection(DBString);
            if (m_DbCommand == null)
            {
                m_DbCommand = new OleDbCommand();
                m_DbCommand.Connection = m_Conn;

                m_DbDataAdapter = new OleDbDataAdapter();
                m_DbDataAdapter.SelectCommand = m_DbCommand;
            }
        }
        /// <summary>
        /// OpenConnection opens only a Closed connection, so a connection that is already open is
        /// reused; the lock it takes is re-entrant for the thread that already holds it.
        /// </summary>
        private void ReOpen()
        {
            OpenConnection();
        }
        public override void OpenConnection()
        {
            lock (m_Conn)
            {
                if (m_Conn.State == ConnectionState.Closed)
                    m_Conn.Open();
            }
        }

        public override void CloseConnection()
        {
            lock (m_Conn)
            {
                if (m_Conn.State != ConnectionState.Closed)
                    m_Conn.Close();
            }
        }
        public override int ExecuteSql(string Sql, string[] Params, object[] Values)
        {
            lock (m_Conn)
            {
                Trace.WriteLine(Sql);
                // When Params is null, no parameters are bound and Values is not read.
                if (Params != null && Params.Length != Values.Length)
                    throw new Exception("Params.Length!=Values.Length in ExecuteSql");
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                ReOpen();
                return m_DbCommand.ExecuteNonQuery();
            }
        }
        public override object ExecuteSqlScalar(string Sql, string[] Params, object[] Values)
        {
            lock (m_Conn)
            {
                Trace.WriteLine(Sql);
                if (Params != null && Params.Length != Values.Length)
                    throw new Exception("Params.Length!=Values.Length in ExecuteSqlScalar");
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);
                ReOpen();
                return m_DbCommand.ExecuteScalar();
            }
        }
        public override void ExecuteSqlAddToDataSet(DataSet ds, string TableName, string Sql, string[] Params, object[] Values, int IndexBegin, int MaxRecords)
        {
            lock (m_Conn)
            {
                Trace.WriteLine(Sql);
                if (Params != null && Params.Length != Values.Length)
                    throw new Exception("Params.Length!=Values.Length in ExecuteSqlToDataTable!");
                m_DbCommand.CommandText = GetSqlClause(Sql, Params, Values);

                ReOpen();
                // With IndexBegin -1 all rows are added; otherwise Fill skips IndexBegin rows and
                // adds at most MaxRecords, so 20 and 10 add rows 21 to 30.
                if (IndexBegin > -1)
                    m_DbDataAdapter.Fill(ds, IndexBegin, MaxRecords, TableName);
                else
                    m_DbDataAdapter.Fill(ds, TableName);
            }
        }
        
        private string GetSqlClause(string Sql, string[] Params, object[] Values)
        {
            // Clears the parameters left by the previous statement on the shared command.
            m_DbCommand.Parameters.Clear();
            if (Params != null)
            {
                // A name may be given with or without its @; the SQL marker is matched with the @
                // in both cases.
                for (int i = 0; i < Params.Length; i++)
                {
                    // Empty values are written into the text instead of bound. For "update t set
                    // a=@a where id=@id", an empty a gives "set a=''", and an empty id gives
                    // "where id is null".
                    if (Values[i].ToString() == "")
                    {
                        // This matches "set" anywhere in the lowercased text, including inside
                        // names, and then writes '' for a name before " where "; a name in the
                        // where part is compared below.
                        int where = Sql.ToLower().IndexOf(" where ");
                        if (Sql.ToLower().IndexOf("set") != -1 && (where == -1 || Sql.IndexOf("@" + Params[i].Replace("@", "")) < where))
                        {
                            if (Params[i].IndexOf("@") != -1)
                                Sql = replace(Sql, Params[i], "''");
                            else
                                Sql = replace(Sql, "@" + Params[i], "''");
                        }
                        else if (Sql.IndexOf("=@" + Params[i].Replace("@", "")) != -1)
                        {
                            if (Params[i].IndexOf("@") != -1)
                                Sql = replace(Sql, "=" + Params[i], " is null");
                            else
                                Sql = replace(Sql, "=@" + Params[i], " is null");
                        }
                        else
                        {
                            if (Params[i].IndexOf("@") != -1)
                                Sql = replace(Sql, Params[i], "''");
                            else
                                Sql = replace(Sql, "@" + Params[i], "''");
                        }
                    }
                    else
                    {
                        // OleDb binds ? markers by position, so Params must list the names in the
                        // order their markers appear; only the first occurrence of each marker is
                        // replaced.
                        m_DbCommand.Parameters.AddWithValue(Params[i], Values[i]);
                        if (Params[i].IndexOf("@") != -1)
                            Sql = replace(Sql, Params[i], "?");
                        else
                            Sql = replace(Sql, "@" + Params[i], "?");
                    }
                }
            }
            // "a;b" and "a;b;" both become "begin a;b;end;", an Oracle block; text without ';' is
            // left unwrapped.
            if (Sql.Split(new char[] { ';' }).Length > 1)
            {
                if (Sql.Split(new char[] { ';' })[Sql.Split(new char[] { ';' }).Length - 1] != "") //结尾不是;号的时候
                    Sql = "begin " + Sql + ";end;"; //如果没有，则补齐
                else
                    Sql = "begin " + Sql + "end;";
            }
            // Every GETDATE(), in any letter case, is changed.
            Sql = Regex.Replace(Sql, @"GETDATE\(\)", "sysdate", RegexOptions.IgnoreCase); //转换为ORACLE的getdate()函数
            // This matches a TOP clause: the word TOP followed by a number, case-insensitively.
            if (Regex.IsMatch(Sql, TopClause, RegexOptions.IgnoreCase))
                Sql = changeTop(Sql); //转换oracle的top函数
            // GETDATE() is already sysdate at this point, and only the first DATEDIFF is
            // rewritten.
            if (Sql.ToUpper().IndexOf("DATEDIFF(") != -1)
                Sql = changeDatediff(Sql); //转换oracle的datediff函数
            if (Sql.ToUpper().IndexOf("CAST(") != -1)
                Sql = changeCast(Sql); //转换oracle的cast函数
            // Runs on every statement and changes every bracketed name.
            Sql = changeBracket(Sql);
            // Every CPMTAGS is renamed when the text contains both words anywhere.
            if (Sql.ToUpper().IndexOf("CPMTAGS") != -1 && Sql.ToUpper().IndexOf("INSERT") != -1)
                    Sql=Regex.Replace(Sql,"CPMTAGS","CPMTAGS_VIEW",RegexOptions.IgnoreCase);
            // Oracle does not accept AS before a table alias, so these drop it; "pxcount=0"
            // becomes the "0 as pxcount" column form. Each call is case-sensitive and changes only
            // the first match.
            return replace(replace(replace(replace(replace(replace(replace(replace(replace(Sql, "as temp", ""), "AS TEMP1", "TEMP1"), "as a", "a"), "as b", "b"), "as newtable", "newtable"), "pxcount=0", "0 as pxcount"), "as infos", "infos"), "as tags", "tags"), "as channe", "channe");
        }
        /// <summary>
        /// [Name] becomes "NAME"; the upper-casing makes the quoted name match names Oracle stored
        /// unquoted, which it keeps in upper case.
        /// </summary>
        private static string changeBracket(string sql)
        {
            string s = "";
            bool inBracket = false;
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '[')
                { inBracket = true; s += "\""; }
                else if (sql[i] == ']')
                { inBracket = false; s += "\""; }
                else if (inBracket)
                    s += sql[i].ToString().ToUpper();
                else
                    s += sql[i];
            }
            return s;
        }
        /// <summary>
        /// The SQL is split on commas: the unit in param[0] is ignored, param[1] is the start and
        /// param[2] holds the end. "x datediff(day,d1,sysdate) from t" gives "x
        /// trunc(sysdate)-trunc(d1) from t", a difference in whole days.
        /// </summary>
        private static string changeDatediff(string sql)
        {
            string sql_infront = "";
            sql_infront = sql.Substring(0, sql.ToUpper().IndexOf("DATEDIFF("));
            sql = sql.Substring(sql.ToUpper().IndexOf("DATEDIFF("));
            string[] param = sql.Split(new char[] { ',' });
            string curtime = "";
            string sql_behind = "";
            bool inbrace = false;
            // A single flag, not a depth count, tracks parentheses, so one pair inside the end
            // argument is kept; the first ')' outside a pair closes DATEDIFF.
            for (int i = 0; i < param[2].Length; i++)
            {
                if (param[2][i] == '(')
                { inbrace = true; curtime = curtime + param[2][i]; }
                else if (param[2][i] == ')')
                {
                    if (inbrace)
                    { curtime = curtime + param[2][i]; inbrace = false; }
                    else
                    {
                        sql_behind = param[2].Substring(i);
                        break;
                    }
                }
                else
                    curtime = curtime + param[2][i];
            }
            if (curtime.ToUpper().IndexOf("GETDATE") != -1)
                curtime = "sysdate";
            if (param[1].ToUpper().IndexOf("GETDATE") != -1)
                param[1] = "sysdate";
            // Text after a comma that follows the third argument is put back unchanged.
            if (param.Length > 3)
                sql_behind += "," + string.Join(",", param, 3, param.Length - 3);
            // sql_behind begins with the ')' that closes the second trunc.
            sql_infront = sql_infront + "trunc(" + curtime + ")-trunc(" + param[1] + sql_behind;
            return sql_infront;
        }
        /// <summary>
        /// Keeps the expression up to its first space and drops the rest through the first ')', so
        /// "cast(n as int) x" becomes "n x"; only the first CAST changes.
        /// </summary>
        private static string changeCast(string sql)
        {
            string sql_str = sql.Substring(0, sql.ToUpper().IndexOf("CAST("));
            bool skippingType = false;
            for (int i = sql.ToUpper().IndexOf("CAST(") + 5; i < sql.Length; i++)
            {
                if (!skippingType)
                {
                    if (sql[i] != ' ')
                        sql_str = sql_str + sql[i];
                    else
                        skippingType = true;
                }
                else
                {
                    if (sql[i] == ')')
                    {
                        sql_str = sql_str + sql.Substring(i + 1);
                        break;
                    }
                }
            }
            return sql_str;
        }
        private static string replace(string sql, string oldStr, string newStr)
        {
            string result = sql.Substring(0, sql.IndexOf(oldStr) + oldStr.Length);
            result = result.Replace(oldStr, newStr);
            return result + sql.Substring(sql.IndexOf(oldStr) + oldStr.Length);
        }

        private const string TopClause = @"\bTOP\s+\d";

        /// <summary>
        /// "select top 10 * from t" becomes "select * from (select  * from t) where rownum&lt;=10";
        /// only the first TOP is converted.
        /// </summary>
        private static string changeTop(string sql)
        {
            string digits = "0123456789";
            string number = "";
            int j = 0;
            int top = Regex.Match(sql, TopClause, RegexOptions.IgnoreCase).Index;
            // The scan starts just past "TOP", skips spaces and stops at the first non-digit after
            // the digits, setting j there.
            for (int i = top + 3; i < sql.Length; i++)
            {
                if (digits.IndexOf(sql[i].ToString()) != -1)
                    number = number + sql[i].ToString();
                else
                {
                    if (number != "")
                    {
                        j = i;
                        break;
                    }
                }
            }
            return "select * from (" + sql.Substring(0, top) + sql.Substring(j) + ") where rownum<=" + number;
        }
    }
}
