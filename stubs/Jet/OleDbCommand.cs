// Stand-in for System.Data.OleDb.OleDbCommand of the Jet 4.0 provider (Microsoft.Jet.OLEDB.4.0), which Mono does
// not have: the command runs on the connection's SQLite database through Mono.Data.Sqlite, with the project's SQL
// as it is written. Parameters are bound as Jet binds them: by position, to the distinct @names in the order they
// first appear in the text. Jet has no 64-bit integers, so an integer scalar comes back as Int32. Only what 003's
// DBOperator classes call.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbCommand
	{
		private OleDbConnection m_Connection = null;
		private string m_CommandText = "";
		private OleDbParameterCollection m_Parameters = new OleDbParameterCollection();

		public OleDbCommand()
		{
		}

		public OleDbConnection Connection
		{
			get { return m_Connection; }
			set { m_Connection = value; }
		}

		public string CommandText
		{
			get { return m_CommandText; }
			set { m_CommandText = value; }
		}

		public OleDbParameterCollection Parameters
		{
			get { return m_Parameters; }
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand cmd = CreateSqliteCommand())
				return cmd.ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			using (SqliteCommand cmd = CreateSqliteCommand())
			{
				object result = cmd.ExecuteScalar();
				return result is long ? (object)Convert.ToInt32(result) : result;
			}
		}

		/// <summary>
		/// 生成在SQLite上执行的命令：按位置绑定参数
		/// </summary>
		internal SqliteCommand CreateSqliteCommand()
		{
			if (m_Connection == null || m_Connection.SqliteConnection == null)
				throw new InvalidOperationException("The command requires an open and available Connection. The connection's current state is closed.");
			SqliteCommand cmd = m_Connection.SqliteConnection.CreateCommand();
			cmd.CommandText = m_CommandText;
			List<string> names = GetParameterNames(cmd.CommandText);
			for (int i = 0; i < names.Count && i < m_Parameters.Values.Count; i++)
				cmd.Parameters.Add(new SqliteParameter(names[i], m_Parameters.Values[i] ?? DBNull.Value));
			return cmd;
		}

		/// <summary>
		/// 取得Sql语句中的参数名(@name)，同名只取一次，按第一次出现的顺序；引号和方括号内的不算
		/// </summary>
		private static List<string> GetParameterNames(string sql)
		{
			List<string> names = new List<string>();
			char quote = '\0';
			for (int i = 0; i < sql.Length; i++)
			{
				char c = sql[i];
				if (quote != '\0')
				{
					if (c == quote) quote = '\0';
				}
				else if (c == '\'' || c == '"') quote = c;
				else if (c == '[') quote = ']';
				else if (c == '@')
				{
					int end = i + 1;
					while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_')) end++;
					string name = sql.Substring(i, end - i);
					if (name.Length > 1 && !names.Exists(delegate(string n) { return string.Equals(n, name, StringComparison.OrdinalIgnoreCase); }))
						names.Add(name);
					i = end - 1;
				}
			}
			return names;
		}
	}
}
