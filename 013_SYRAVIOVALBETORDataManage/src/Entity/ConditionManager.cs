/*
 * Holds a task condition string of '&'-joined KEY=value pairs and reads or replaces single keys,
 * escaping values with Uri data escaping.
 */
using System;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 任务条件：以'&amp;'连接的"KEY=值"串，值为UTF-8 URL编码(本地的检索URL生成程序按此格式解析)。
	/// 邮件任务等直接写入Value的串原样保存。
	/// </summary>
	public class ConditionManager
	{
		private string m_Value = "";

		public string Value
		{
			get { return m_Value; }
			set { m_Value = value == null ? "" : value; }
		}

		/// <summary>
		/// 取条件值，不存在时为null
		/// </summary>
		public string GetTypeValue(string Key)
		{
			// Returns the first pair whose key matches. Pairs with no '=' or an empty key are
			// ignored.
			foreach (string pair in m_Value.Split('&'))
			{
				int i = pair.IndexOf('=');
				if (i > 0 && pair.Substring(0, i) == Key)
					return Uri.UnescapeDataString(pair.Substring(i + 1));
			}
			return null;
		}

		public void SetTypeValue(string Key, string Val)
		{
			string result = "";
			// Rebuilds the string without any pair for Key, dropping empty segments, and appends
			// the new pair last. For example, "a=1&b=2" with a set to "x y" becomes "b=2&a=x%20y".
			foreach (string pair in m_Value.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int i = pair.IndexOf('=');
				if (i > 0 && pair.Substring(0, i) == Key)
					continue;
				result += pair + "&";
			}
			m_Value = result + Key + "=" + Uri.EscapeDataString(Val == null ? "" : Val);
		}
	}
}
