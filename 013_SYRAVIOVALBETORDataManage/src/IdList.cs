/*
 * Turns a comma-separated ID string into numbered SQL parameters for an "in (...)" list, and
 * appends one name/value array pair to another so that one parameterized query can take both.
 */
using System;

namespace SYRAVIO.VALBETOR.DataManage
{
	/// <summary>
	/// 把以','分隔的ID串变成参数列表,供"in (...)"使用
	/// </summary>
	internal static class IdList
	{
		/// <summary>
		/// 返回"@ID0,@ID1,..."，参数名与值由Names/Values带回
		/// </summary>
		public static string ToParams(string Ids, string Prefix, out string[] Names, out object[] Values)
		{
			// RemoveEmptyEntries skips stray commas, so "1,,2," gives two IDs.
			string[] sIds = Ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			Names = new string[sIds.Length];
			Values = new object[sIds.Length];
			string sql = "";
			for (int i = 0; i < sIds.Length; i++)
			{
				Names[i] = Prefix + i;
				// Surrounding spaces are allowed; a non-numeric entry throws FormatException, and
				// one beyond the int range throws OverflowException.
				Values[i] = Convert.ToInt32(sIds[i].Trim());
				sql += (i > 0 ? "," : "") + "@" + Names[i];
			}
			// "NULL" keeps "in ()" from being invalid SQL when there are no IDs.
			return sql.Length > 0 ? sql : "NULL";
		}

		/// <summary>
		/// 合并两组参数
		/// </summary>
		public static void Join(ref string[] Names, ref object[] Values, string[] MoreNames, object[] MoreValues)
		{
			// MoreValues is copied at offset Values.Length, so names and values line up only when
			// each pair has equal lengths.
			string[] n = new string[Names.Length + MoreNames.Length];
			object[] v = new object[n.Length];
			Names.CopyTo(n, 0);
			MoreNames.CopyTo(n, Names.Length);
			Values.CopyTo(v, 0);
			MoreValues.CopyTo(v, Values.Length);
			Names = n;
			Values = v;
		}
	}
}
