// Stand-in for System.Data.OleDb.OleDbConnection with the Jet 4.0 provider (Provider=Microsoft.Jet.OLEDB.4.0),
// which Mono does not have (its OleDb throws NotImplementedException). The Access database named by Data Source
// is an SQLite file opened through Mono.Data.Sqlite; a missing one is made from the schema file beside it with
// the same name and the extension .sql (datamanage.mdb -> datamanage.sql). Only what 003's DBOperator classes call.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbConnection
	{
		private string m_ConnectionString;
		private SqliteConnection m_Conn = null;

		public OleDbConnection(string ConnectionString)
		{
			m_ConnectionString = ConnectionString;
		}

		public ConnectionState State
		{
			get { return m_Conn == null ? ConnectionState.Closed : ConnectionState.Open; }
		}

		internal SqliteConnection SqliteConnection
		{
			get { return m_Conn; }
		}

		public void Open()
		{
			if (m_Conn != null)
				throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = m_ConnectionString;
			string provider = builder.ContainsKey("Provider") ? builder["Provider"].ToString() : "";
			if (!provider.StartsWith("Microsoft.Jet.OLEDB.", StringComparison.OrdinalIgnoreCase))
				throw new InvalidOperationException("The '" + provider + "' provider is not registered on the local machine.");
			string file = builder["Data Source"].ToString().Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(file))
				CreateFromSchema(file);
			SqliteConnection conn = new SqliteConnection(SqliteConnectionString(file));
			conn.Open();
			m_Conn = conn;
		}

		public void Close()
		{
			if (m_Conn == null) return;
			m_Conn.Dispose();
			m_Conn = null;
		}

		private static string SqliteConnectionString(string file)
		{
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = file;
			return builder.ConnectionString;
		}

		/// <summary>
		/// 用同名的.sql文件(建表语句和初始数据)创建不存在的数据库文件
		/// </summary>
		private static void CreateFromSchema(string file)
		{
			string schema = Path.ChangeExtension(file, ".sql");
			if (!File.Exists(schema))
				throw new FileNotFoundException("Could not find file '" + file + "'.", file);
			try
			{
				using (SqliteConnection conn = new SqliteConnection(SqliteConnectionString(file)))
				{
					conn.Open();
					using (SqliteCommand cmd = conn.CreateCommand())
					{
						cmd.CommandText = File.ReadAllText(schema);
						cmd.ExecuteNonQuery();
					}
				}
			}
			catch
			{
				File.Delete(file);
				throw;
			}
		}
	}
}
