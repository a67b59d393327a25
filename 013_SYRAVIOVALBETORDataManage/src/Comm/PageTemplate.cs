/*
 * Fills text templates. Fill splits the template at ROWS and EMPTY markers and passes each piece
 * to Replace, which fills {$name} fields from the row dictionary first and then from the page
 * values. Encode, RowValues and ToInt prepare values. PageRows and Pager handle paging. FileUrl
 * and LocalPath build paths to files under the program directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace SYRAVIO.VALBETOR.DataManage.Comm
{
	/// <summary>
	/// 页面模板的填写，ReadWriteConfig与CreateHtmlFile共用。模板的写法：
	///   {$名称}                         换成页面的值(文字已转为HTML，导航、分页等是生成的HTML片段)
	///   &lt;!--ROWS--&gt;...&lt;!--/ROWS--&gt;    每行数据重复一次，其中{$列名}为该行的列值(转为HTML)，找不到时用页面的值
	///   &lt;!--EMPTY--&gt;...&lt;!--/EMPTY--&gt;  没有数据行时才保留
	/// 填入的值不再被替换；没有值的{$名称}换成空字符串。模板与生成的页面都是UTF-8编码。
	/// </summary>
	internal static class PageTemplate
	{
		/// <summary>
		/// Field names may contain only letters, digits and underscores; any other braces pass
		/// through unchanged.
		/// </summary>
		private static readonly Regex m_Field = new Regex(@"\{\$([A-Za-z0-9_]+)\}");
		private static readonly Encoding m_Encoding = new UTF8Encoding(false);

		public static string Read(string TemplateFile)
		{
			return File.ReadAllText(TemplateFile, m_Encoding);
		}

		public static void Write(string PageFile, string Html)
		{
			File.WriteAllText(PageFile, Html, m_Encoding);
		}

		/// <summary>
		/// 填写模板；Rows为null时按没有数据行处理
		/// </summary>
		public static string Fill(string Html, IDictionary<string, string> Values, IList<IDictionary<string, string>> Rows)
		{
			int count = Rows == null ? 0 : Rows.Count;
			StringBuilder page = new StringBuilder();
			int at = 0;
			while (true)
			{
				// Each pass handles whichever marker comes first after at.
				int rows = Html.IndexOf("<!--ROWS-->", at);
				int empty = Html.IndexOf("<!--EMPTY-->", at);
				int start = rows == -1 ? empty : (empty == -1 ? rows : Math.Min(rows, empty));
				if (start == -1)
					break;
				bool isRows = start == rows;
				string open = isRows ? "<!--ROWS-->" : "<!--EMPTY-->";
				string close = isRows ? "<!--/ROWS-->" : "<!--/EMPTY-->";
				int end = Html.IndexOf(close, start);
				// If the matching close marker is missing, the loop stops and the rest of the
				// template, open marker included, is output as plain text with its fields
				// replaced.
				if (end == -1)
					break;
				// Each template piece is replaced once and then appended, so inserted values are
				// never scanned for fields again.
				page.Append(Replace(Html.Substring(at, start - at), Values, null));
				string block = Html.Substring(start + open.Length, end - start - open.Length);
				if (isRows)
				{
					// For example, a ROWS block "<li>{$Title}</li>" with two rows gives two list
					// items, and a following EMPTY block is dropped.
					for (int i = 0; i < count; i++)
						page.Append(Replace(block, Values, Rows[i]));
				}
				else if (count == 0)
					page.Append(Replace(block, Values, null));
				at = end + close.Length;
			}
			page.Append(Replace(Html.Substring(at), Values, null));
			return page.ToString();
		}

		private static string Replace(string Html, IDictionary<string, string> Values, IDictionary<string, string> Row)
		{
			return m_Field.Replace(Html, delegate (Match m)
			{
				string name = m.Groups[1].Value, value;
				// Row values take precedence over page values; a null value gives "".
				if (Row != null && Row.TryGetValue(name, out value))
					return value ?? "";
				if (Values != null && Values.TryGetValue(name, out value))
					return value ?? "";
				return "";
			});
		}

		/// <summary>
		/// 转为HTML文字(也可放在属性值中)；日期写成yyyy-MM-dd HH:mm
		/// </summary>
		public static string Encode(object Value)
		{
			if (Value == null || Value == DBNull.Value)
				return "";
			if (Value is DateTime)
				return ((DateTime)Value).ToString("yyyy-MM-dd HH:mm");
			// & is replaced first so that the entities added afterwards are not escaped again;
			// "a<b" becomes "a&lt;b".
			return Value.ToString().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
		}

		/// <summary>
		/// 一行数据的各列(转为HTML)，列名即表中的列名(不分大小写)
		/// </summary>
		public static Dictionary<string, string> RowValues(DataRow Row)
		{
			// Case-insensitive keys let {$title} match a column named Title.
			Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (DataColumn col in Row.Table.Columns)
				values[col.ColumnName] = Encode(Row[col]);
			return values;
		}

		public static int ToInt(object Value)
		{
			try
			{
				// null and DBNull give 0; text that does not parse also gives 0 through the catch.
				return (Value == null || Value == DBNull.Value) ? 0 : Convert.ToInt32(Value);
			}
			catch (FormatException)
			{
				return 0;
			}
		}

		/// <summary>
		/// 本页要显示的行：表中的行多于每页条数时表中是全部数据(如按标签查询)，取第Page页的行；否则表中就是本页的行
		/// </summary>
		public static List<DataRow> PageRows(DataTable Data, int Page, int PerPage)
		{
			List<DataRow> rows = new List<DataRow>();
			if (Data == null)
				return rows;
			int first = 0, last = Data.Rows.Count;
			if (PerPage > 0 && Data.Rows.Count > PerPage)
			{
				// A Page below 1 counts as 1. With 45 rows, PerPage 20 and Page 3, first is 40 and
				// last is 45, so five rows are returned.
				first = Math.Max(Page - 1, 0) * PerPage;
				last = Math.Min(first + PerPage, Data.Rows.Count);
			}
			for (int i = first; i < last; i++)
				rows.Add(Data.Rows[i]);
			return rows;
		}

		/// <summary>
		/// 分页条："共n条 第p/m页"，首页、上一页、各页码、下一页、尾页链接到actiondo:Command=页码
		/// </summary>
		public static string Pager(string Command, int Count, int Page, int PerPage)
		{
			// Rounds up: 45 items at 20 per page give 3 pages, and 0 items give 0, which is raised
			// to 1 below.
			int pages = PerPage > 0 ? (Count + PerPage - 1) / PerPage : 1;
			if (pages < 1)
				pages = 1;
			// Page is raised to at least 1 but is not capped at the page count.
			if (Page < 1)
				Page = 1;
			StringBuilder pager = new StringBuilder();
			pager.Append("<span class=\"pager\">共").Append(Count).Append("条 第").Append(Page).Append('/').Append(pages).Append("页 ");
			PagerLink(pager, Command, 1, "首页", Page > 1);
			PagerLink(pager, Command, Page - 1, "上一页", Page > 1);
			// The current page number is shown in bold without a link. At page 1 the first and
			// previous links are plain text, and at the last page so are next and last.
			for (int i = 1; i <= pages; i++)
				PagerLink(pager, Command, i, i.ToString(), i != Page);
			PagerLink(pager, Command, Page + 1, "下一页", Page < pages);
			PagerLink(pager, Command, pages, "尾页", Page < pages);
			return pager.Append("</span>").ToString();
		}

		private static void PagerLink(StringBuilder Pager, string Command, int Page, string Text, bool Link)
		{
			if (Link)
				Pager.Append("<a href=\"actiondo:").Append(Command).Append('=').Append(Page).Append("\">").Append(Text).Append("</a> ");
			else
				Pager.Append("<b>").Append(Text).Append("</b> ");
		}

		/// <summary>
		/// 下拉框中选中的选项用的属性
		/// </summary>
		public static string Selected(bool IsSelected)
		{
			return IsSelected ? " selected=\"selected\"" : "";
		}

		/// <summary>
		/// 程序目录下的文件的file:地址(路径中的\换成/)
		/// </summary>
		public static string FileUrl(string ApplicationPath, string File)
		{
			string path = (Path.IsPathRooted(File) ? File : ApplicationPath + File).Replace('\\', '/');
			// Repeated doubled slashes are collapsed to one.
			while (path.Contains("//"))
				path = path.Replace("//", "/");
			return "file:///" + path.TrimStart('/');
		}

		/// <summary>
		/// 程序目录下的文件在本机的路径(分隔符换成本机的)
		/// </summary>
		public static string LocalPath(string ApplicationPath, string File)
		{
			string path = Path.IsPathRooted(File) ? File : ApplicationPath + File;
			// Both kinds of slash become the local separator, so mixed paths work on either
			// system.
			return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
		}
	}
}
