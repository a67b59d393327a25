/*
 * Produces the pages and the XML file the main window shows after a task or when adding data,
 * filling UTF-8 templates through PageTemplate. Each page method builds a dictionary of page
 * values. List pages also build one dictionary per row from PageTemplate.RowValues plus extra
 * computed columns. The template is then read, filled and written in one step. TaskValues supplies
 * the paging, search and keyword values shared by the task and job pages, while WriteXmlFile
 * streams a DataTable straight to XML.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using SYRAVIO.DalvoLin.Base;

namespace SYRAVIO.VALBETOR.DataManage.Comm
{
	/// <summary>
	/// 主窗口的任务结果页、新建数据页和XML数据文件：按Program.ini [PageTemple]中的模板生成页面文件，调用者随后导航到该文件。
	/// 模板写法(见PageTemplate)：{$名称}为页面的值；&lt;!--ROWS--&gt;...&lt;!--/ROWS--&gt;每行数据重复一次，
	/// 其中{$列名}为该行的列值(列名同datamanage.sql中的表)；&lt;!--EMPTY--&gt;...&lt;!--/EMPTY--&gt;在没有数据时保留。
	/// 各模板的值：
	///   TaskData.htm  Navigation Search Keywords Count Page PageCount Pager Status Status0Mark Status1Mark
	///                 OrderSel0..2(m_Select的选项"0|TBScore" "1|TBCreateTime" "2|TBTitle")；
	///                 行：TaskData的列 + NewText ReadText DelCommand DelText
	///   JobData.htm   Navigation Search Keywords Count Page PageCount Pager Status
	///                 FieldSel0..2(JobSearchSelect：TBTitle TBCompany TBArea) OrderSel0..2(m_Select："TBScore|0" "TBCreateTime|1" "TBPubDate|2")
	///                 StateSel0..2(select3："AllPosition" "Status|0" "Status|1")；行：Job的列 + NewText StatusText
	///   AddInfo.htm、InfoEdit.htm  ID Title Url Author RadioValue OriginalChecked ReprintChecked Authorship Source
	///                 SourceReleaseTime Image SourceFile DirOptions Desc Content Tags
	/// </summary>
	public class CreateHtmlFile
	{
		private string m_SettingPath;
		private IReadSetting m_ReadSetting;

		/// <param name="SettingPath">程序目录</param>
		/// <param name="ReadSetting">Program.ini的读取(页面上的文字)</param>
		public CreateHtmlFile(string SettingPath, IReadSetting ReadSetting)
		{
			m_SettingPath = SettingPath;
			m_ReadSetting = ReadSetting;
		}

		/// <summary>
		/// XML数据的应用的结果文件：data下为任务的设置(XmlSetting，即task元素)和items/item，item下每列一个元素
		/// </summary>
		public void WriteXmlFile(string FileName, string XmlSetting, DataTable Data)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			// No byte order mark is written.
			settings.Encoding = new UTF8Encoding(false);
			settings.Indent = true;
			using (XmlWriter xw = XmlWriter.Create(FileName, settings))
			{
				xw.WriteStartElement("data");
				// Inserted unescaped, so XmlSetting must already be well-formed XML.
				xw.WriteRaw(XmlSetting);
				xw.WriteStartElement("items");
				if (Data != null)
				{
					foreach (DataRow dr in Data.Rows)
					{
						xw.WriteStartElement("item");
						foreach (DataColumn col in Data.Columns)
						{
							object value = dr[col];
							// EncodeLocalName turns column names that are not valid XML names into
							// encoded names. DateTime values keep seconds; other values go through
							// Convert.ToString, so DBNull becomes an empty element.
							xw.WriteElementString(XmlConvert.EncodeLocalName(col.ColumnName),
								value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value));
						}
						xw.WriteEndElement();
					}
				}
				xw.WriteEndElement();
				xw.WriteEndElement();
			}
		}

		/// <summary>
		/// 把文字中的HTML特殊字符(&amp; &lt; &gt; " ')全部转换，以便写入页面
		/// </summary>
		public static string transferrStrAll(string str)
		{
			return PageTemplate.Encode(str);
		}

		/// <summary>
		/// 新建数据页(AddInfo.htm)或重新提取摘要后的编辑页(InfoEdit.htm)。
		/// AbsFieldValues：提取的结果，0关键词(标签) 1标题 2内容 3发布时间 4摘要；为null时各项为空。
		/// OtherValues：编辑页上原有的值，0文件夹 1发布时间 2作者 3原创("1"选中) 4转载 5来源 6图片 7附件 8数据ID；为null时是新建。
		/// 内容可以已经用transferrStrAll转换过(选中的HTML)，写入前先还原，页面中只转换一次。
		/// </summary>
		public void SetAddInfoPage(int DirID, string TemplateFile, string PageFile, string[] AbsFieldValues, string Url, string[] OtherValues)
		{
			string[] abs = new string[5];
			if (AbsFieldValues != null)
				Array.Copy(AbsFieldValues, abs, Math.Min(AbsFieldValues.Length, abs.Length));
			// The content is decoded here because the incoming text may already be HTML-encoded.
			string content = WebUtility.HtmlDecode(abs[2] ?? "");
			string authorship = m_ReadSetting.ReadString("FormLabel", "Authorship");
			Dictionary<string, string> values;
			if (OtherValues == null)
			{
				// In the new-data branch, the original flag is set only when no Url is given.
				values = ReadWriteConfig.InfoFormValues(authorship, DirID, abs[1], Url, "", string.IsNullOrEmpty(Url), "",
					abs[3], "", "", abs[4], content, abs[0]);
			}
			else
			{
				int dir;
				// The folder ID from the edit page wins; a non-numeric value falls back to DirID.
				if (!int.TryParse(OtherValues[0], out dir))
					dir = DirID;
				// The edit branch reads OtherValues up to index 8, so it needs at least nine
				// entries.
				values = ReadWriteConfig.InfoFormValues(authorship, dir, abs[1], Url, OtherValues[2], OtherValues[3] == "1", OtherValues[5],
					OtherValues[1], OtherValues[6], OtherValues[7], abs[4], content, abs[0]);
				// ID is added after InfoFormValues, so it is encoded here.
				values["ID"] = PageTemplate.Encode(OtherValues[8]);
			}
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, null));
		}

		/// <summary>
		/// 任务结果页：Data为TaskData表本页的行，Status为显示的状态(0正常，1已删除)，Search为搜索的文字，
		/// OrderType为m_Select选中项的编号，Keywords为任务的关键词(以','分隔，各链接到actiondo:mroe=关键词)，
		/// SearchIndex为任务最近一次执行的序号，该次的结果标为新
		/// </summary>
		public void SetStaticTaskPage(DataTable Data, string TemplateFile, string PageFile, int Count, int Page, int PerPage, int Status, string Search,
			string OrderType, string Navigation, int SearchIndex, string Keywords)
		{
			Dictionary<string, string> values = TaskValues(Count, Page, PerPage, Status, Search, Navigation, Keywords);
			values["Status0Mark"] = Status == 0 ? "▼" : "";
			values["Status1Mark"] = Status == 1 ? "▼" : "";
			for (int i = 0; i < 3; i++)
				values["OrderSel" + i] = PageTemplate.Selected(OrderType == i.ToString());
			List<IDictionary<string, string>> rows = new List<IDictionary<string, string>>();
			foreach (DataRow dr in PageTemplate.PageRows(Data, Page, PerPage))
			{
				Dictionary<string, string> row = PageTemplate.RowValues(dr);
				// Rows from the task's latest run (those whose SearchIndex matches) are marked
				// new.
				row["NewText"] = PageTemplate.ToInt(dr["SearchIndex"]) == SearchIndex ? "新" : "";
				row["ReadText"] = PageTemplate.ToInt(dr["ReadSign"]) == 0 ? "未读" : "已读";
				bool deleted = PageTemplate.ToInt(dr["Status"]) == 1;
				// The command toggles: a deleted row offers restore, any other row offers delete.
				row["DelCommand"] = deleted ? "meldeza_task_back" : "meldeza_task_go_delete";
				row["DelText"] = deleted ? "恢复" : "删除";
				rows.Add(row);
			}
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, rows));
		}

		/// <summary>
		/// 职位结果页：Data为Job表本页的行；Order为JobSearchSelect、m_Select、select3选中的值(null时选第一项)
		/// </summary>
		public void SetJobTaskPage(DataTable Data, string TemplateFile, string PageFile, int Count, int Page, int PerPage, int Status, string Search,
			string[] Order, string Navigation, int SearchIndex, string Keywords)
		{
			Dictionary<string, string> values = TaskValues(Count, Page, PerPage, Status, Search, Navigation, Keywords);
			string[] order = new string[3];
			// Order is padded to three slots; missing slots stay null and fall back to the first
			// option.
			if (Order != null)
				Array.Copy(Order, order, Math.Min(Order.Length, order.Length));
			SelectOptions(values, "FieldSel", order[0], "TBTitle", "TBCompany", "TBArea");
			SelectOptions(values, "OrderSel", order[1], "TBScore|0", "TBCreateTime|1", "TBPubDate|2");
			SelectOptions(values, "StateSel", order[2], "AllPosition", "Status|0", "Status|1");
			List<IDictionary<string, string>> rows = new List<IDictionary<string, string>>();
			foreach (DataRow dr in PageTemplate.PageRows(Data, Page, PerPage))
			{
				Dictionary<string, string> row = PageTemplate.RowValues(dr);
				row["NewText"] = PageTemplate.ToInt(dr["SearchIndex"]) == SearchIndex ? "新" : "";
				row["StatusText"] = PageTemplate.ToInt(dr["Status"]) == 0 ? "未看" : "已看";
				rows.Add(row);
			}
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, rows));
		}

		private static Dictionary<string, string> TaskValues(int Count, int Page, int PerPage, int Status, string Search, string Navigation, string Keywords)
		{
			// Starts from ReadWriteConfig.ListValues with this page command, then replaces Search
			// with an encoded copy.
			Dictionary<string, string> values = ReadWriteConfig.ListValues(Count, Page, PerPage, "meldeza_task_go_page", Search, Navigation);
			values["Search"] = PageTemplate.Encode(Search);
			values["Status"] = Status.ToString();
			StringBuilder keywords = new StringBuilder();
			// Empty parts are dropped, so "a,,b" gives two links, and a null Keywords gives none.
			// Each keyword is encoded both in the href and in the link text.
			foreach (string keyword in (Keywords ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				keywords.Append("<a href=\"actiondo:mroe=").Append(PageTemplate.Encode(keyword)).Append("\">").Append(PageTemplate.Encode(keyword)).Append("</a> ");
			values["Keywords"] = keywords.ToString();
			return values;
		}

		/// <summary>
		/// 下拉框各选项(Options)的选中属性：Name0、Name1...，Value为null或不在其中时选第一项
		/// </summary>
		private static void SelectOptions(Dictionary<string, string> Values, string Name, string Value, params string[] Options)
		{
			// IndexOf gives -1 for a null or unknown value, and Math.Max turns that into 0. For
			// the value "TBCreateTime|1" in the order list, option 1 gets the selected attribute
			// and options 0 and 2 get empty strings.
			int selected = Math.Max(Array.IndexOf(Options, Value), 0);
			for (int i = 0; i < Options.Length; i++)
				Values[Name + i] = PageTemplate.Selected(i == selected);
		}
	}
}
