// Stand-in for System.Data.OleDb.OleDbDataAdapter of the Jet 4.0 provider (Microsoft.Jet.OLEDB.4.0), which Mono
// does not have: the select command runs on SQLite through Mono.Data.Sqlite and its rows (from startRecord, at
// most maxRecords, 0 = all) are added to the DataSet's table. Jet has no 64-bit integers, so SQLite's integer
// columns come into the table as Int32. Only what 003's DBOperator classes call.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	internal class OleDbDataAdapter
	{
		private OleDbCommand m_SelectCommand = null;

		public OleDbDataAdapter()
		{
		}

		public OleDbCommand SelectCommand
		{
			get { return m_SelectCommand; }
			set { m_SelectCommand = value; }
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return Fill(dataSet, 0, 0, srcTable);
		}

		public int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable)
		{
			DataTable result = new DataTable();
			using (SqliteCommand cmd = m_SelectCommand.CreateSqliteCommand())
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
				adapter.Fill(startRecord, maxRecords, result);
			DataTable table = dataSet.Tables.Contains(srcTable) ? dataSet.Tables[srcTable] : dataSet.Tables.Add(srcTable);
			foreach (DataColumn col in result.Columns)
				if (!table.Columns.Contains(col.ColumnName))
					table.Columns.Add(col.ColumnName, col.DataType == typeof(long) ? typeof(int) : col.DataType);
			foreach (DataRow row in result.Rows)
			{
				DataRow newRow = table.NewRow();
				foreach (DataColumn col in result.Columns)
					newRow[col.ColumnName] = row[col];
				table.Rows.Add(newRow);
				newRow.AcceptChanges();
			}
			return result.Rows.Count;
		}
	}
}
