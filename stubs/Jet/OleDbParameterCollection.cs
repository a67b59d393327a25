// Stand-in for System.Data.OleDb.OleDbParameterCollection of the Jet 4.0 provider, which Mono does not have.
// Jet binds parameters by position and ignores the names given here (see OleDbCommand). Only what 003's
// DBOperator classes call.
using System.Collections.Generic;

namespace System.Data.OleDb
{
	internal class OleDbParameterCollection
	{
		private List<object> m_Values = new List<object>();

		public void Clear()
		{
			m_Values.Clear();
		}

		public void AddWithValue(string parameterName, object value)
		{
			m_Values.Add(value);
		}

		internal List<object> Values
		{
			get { return m_Values; }
		}
	}
}
