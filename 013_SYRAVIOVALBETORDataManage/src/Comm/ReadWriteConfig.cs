/*
 * Builds the HTML pages shown in the main window's browser from template files, and reads settings
 * from Program.ini. Each Set method collects page-level values, plus one dictionary per row where
 * the template repeats, and passes them with the template text to PageTemplate.Fill. The filled
 * text is written to a page file; the mail content page is instead written next to its template.
 * Data comes from DataTables and entities passed in, and from PageQuery lookups. Navigation
 * strings, pager values and directory options come from shared helpers. The static ApplicationPath
 * must be set before any call that reads config or builds file paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.DataManage.Comm
{
	/// <summary>
	/// 主窗口浏览器中显示的页面：按Program.ini [PageTemple]中的模板生成页面文件(调用者随后导航到该文件)，
	/// 以及读取Program.ini的配置。
	/// 模板写法(见PageTemplate)：{$名称}为页面的值；&lt;!--ROWS--&gt;...&lt;!--/ROWS--&gt;每行数据重复一次，
	/// 其中{$列名}为该行的列值(列名同datamanage.sql中的表)；&lt;!--EMPTY--&gt;...&lt;!--/EMPTY--&gt;在没有数据时保留。
	/// 各模板的值：
	///   DataList.htm    Navigation Keyword Count Page PageCount Pager OrderTimeMark OrderTitleMark；
	///                   行：DataTable的列 + FlagText ReadText UploadText
	///   AllTags.htm     Count；行：ID Name Sum Size
	///   TraitPage.htm   Name Count；行：ID Name Url State StateText
	///   MailList.htm    Navigation(文字) Keyword Count Page PageCount Pager OrderTimeMark OrderNameMark；
	///                   行：Email的列 + NewText RowNo SlaveCount
	///   MailContent.htm ID Name Addresser Recipients Time Content(原样的HTML) Attachments
	///   InfoDetail.htm  ID Title URL Author Source SourceReleaseTime CreateTime BrowseTimes Navigation Tags Desc
	///                   Content(原样的HTML) Image SourceFile
	///   InfoEdit.htm    见InfoFormValues(与CreateHtmlFile.SetAddInfoPage共用)
	/// 邮件内容页写在模板旁，文件名为模板名加Temp(MailContent.htm → MailContentTemp.htm)。
	/// </summary>
	public static class ReadWriteConfig
	{
		/// <summary>
		/// 取得图片显示的大小
		/// </summary>
		public delegate void dgtGetImageSize(string ImgFileName, out int width, out int height);

		/// <summary>
		/// 程序目录(以分隔符结尾)，Program.ini与附件的路径以此为根
		/// </summary>
		public static string ApplicationPath = "";

		#region 配置
		/// <summary>
		/// 读取Program.ini中Group组Key键的值
		/// </summary>
		public static string ReadConfig(string Group, string Key)
		{
			// A new ini reader is created on every call, so the file is read afresh each time.
			// ApplicationPath is joined without adding a separator, so it must already end with
			// one.
			return new ReadWriteIniFile(ApplicationPath + "Program.ini").ReadString(Group, Key);
		}
		#endregion

		#region 导航
		/// <summary>
		/// 资料库页面的导航：Status为"tag"时DirID是标签ID，否则为文件夹ID(上级文件夹链接到actiondo:meldeza_data_go_dir)
		/// </summary>
		public static string GetNavigationByDirID(int DirID, string Status)
		{
			// Tag pages skip the directory tree: DirID is looked up as a tag, and its name is
			// shown in bold after a link back to the tag list.
			if (Status == "tag")
				return "<a href=\"actiondo:meldeza_tags_go_selectinfo=" + DirID + "\">标签</a> &gt; <b>" + PageTemplate.Encode(PageQuery.TagName(DirID)) + "</b>";
			// Every directory row is indexed by ID, so each step up the tree is one dictionary
			// lookup. When IDs repeat, the last row wins.
			Dictionary<int, DataRow> dirs = new Dictionary<int, DataRow>();
			foreach (DataRow dr in PageQuery.AllDirectories().Rows)
				dirs[PageTemplate.ToInt(dr["ID"])] = dr;
			List<DataRow> path = new List<DataRow>();
			DataRow dir;
			int id = DirID;
			// Walks from DirID up through ParentID, inserting each directory at the front so the
			// list ends up root-first. The walk stops at an ID with no row, or once the path is as
			// long as the directory count, which bounds it if ParentID links form a cycle.
			// Example: directories 1 (parent -1), 5 (parent 1) and 9 (parent 5) with DirID 9 give
			// the path [1, 5, 9].
			while (dirs.TryGetValue(id, out dir) && path.Count < dirs.Count)
			{
				path.Insert(0, dir);
				id = PageTemplate.ToInt(dir["ParentID"]);
			}
			StringBuilder nav = new StringBuilder();
			for (int i = 0; i < path.Count; i++)
			{
				int pathID = PageTemplate.ToInt(path[i]["ID"]);
				string name = PageTemplate.Encode(path[i]["Name"]);
				if (i > 0)
					nav.Append(" &gt; ");
				// The last entry is the current directory and is bold, not linked. Directory 0
				// shows as plain text; every other ancestor links to its own page.
				if (i == path.Count - 1)
					nav.Append("<b>").Append(name).Append("</b>");
				else if (pathID == 0)
					nav.Append(name);
				else
					nav.Append("<a href=\"actiondo:meldeza_data_go_dir=").Append(pathID).Append("\">").Append(name).Append("</a>");
			}
			return nav.ToString();
		}

		/// <summary>
		/// 任务结果页面的导航：应用名 &gt; 任务名(链接到actiondo:meldeza_task_go_task) &gt; 全部结果(actiondo:meldeza_task_go_id)
		/// </summary>
		public static string SetNavigationByTaskID(int TaskID, string TaskName, string ResourceName)
		{
			// The task and resource names are HTML-encoded; TaskID is an integer and goes in as
			// is.
			return PageTemplate.Encode(ResourceName) + " &gt; <a href=\"actiondo:meldeza_task_go_task=" + TaskID + "\">" + PageTemplate.Encode(TaskName)
				+ "</a> &gt; <a href=\"actiondo:meldeza_task_go_id=" + TaskID + "\">全部结果</a>";
		}
		#endregion

		#region 资料库页面
		/// <summary>
		/// 资料列表页：Data为DataTable表的行(本页的行，或按标签查询时的全部行)，Count为总条数，
		/// OrderBy为排序的属性(TBCreateTime或TBTitle)
		/// </summary>
		public static void SetStaticPage(DataTable Data, string TemplateFile, string PageFile, int Count, int Page, int PerPage, string OrderBy, string Keyword, string Navigation)
		{
			// Page links use the meldeza_data_go_page command. Navigation is expected as ready
			// HTML and is not encoded again.
			Dictionary<string, string> values = ListValues(Count, Page, PerPage, "meldeza_data_go_page", Keyword, Navigation);
			// Any OrderBy other than TBTitle, including null, marks the time column as the sort.
			values["OrderTimeMark"] = OrderBy == "TBTitle" ? "" : "▼";
			values["OrderTitleMark"] = OrderBy == "TBTitle" ? "▼" : "";
			List<IDictionary<string, string>> rows = new List<IDictionary<string, string>>();
			// PageRows chooses this page's rows from Data, because Data may hold either just this
			// page or every row of a tag query.
			foreach (DataRow dr in PageTemplate.PageRows(Data, Page, PerPage))
			{
				Dictionary<string, string> row = PageTemplate.RowValues(dr);
				// TagType 0 shows an empty star and any other value a filled star. The same
				// zero/non-zero rule picks the read and sync texts.
				row["FlagText"] = PageTemplate.ToInt(dr["TagType"]) == 0 ? "☆" : "★";
				row["ReadText"] = PageTemplate.ToInt(dr["BrowseTimes"]) == 0 ? "未读" : "已读";
				row["UploadText"] = PageTemplate.ToInt(dr["Upload"]) == 0 ? "未同步" : "已同步";
				rows.Add(row);
			}
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, rows));
		}

		/// <summary>
		/// 全部标签页：每个标签链接到actiondo:meldeza_tags_go_selectinfo=标签ID，字的大小随使用的条数
		/// </summary>
		public static void SetAllTags(string TemplateFile, string PageFile)
		{
			DataTable tags = PageQuery.AllTags();
			List<IDictionary<string, string>> rows = new List<IDictionary<string, string>>();
			foreach (DataRow dr in tags.Rows)
			{
				Dictionary<string, string> row = PageTemplate.RowValues(dr);
				// Font size grows by one per use and is capped at 24. Sum 0 gives 12, Sum 5 gives
				// 17, and Sum 30 gives 12 + 12 = 24.
				row["Size"] = (12 + Math.Min(PageTemplate.ToInt(dr["Sum"]), 12)).ToString();
				rows.Add(row);
			}
			Dictionary<string, string> values = new Dictionary<string, string>();
			// Count is the number of tags, not the number of data items.
			values["Count"] = tags.Rows.Count.ToString();
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, rows));
		}

		/// <summary>
		/// 数据的详细页
		/// </summary>
		public static void SetStaticInfoDelate(EntityDataTable Data, string TemplateFile, string PageFile, dgtGetImageSize GetImageSize)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			values["ID"] = Data.TBID.ToString();
			// Text fields are HTML-encoded; Content further down is inserted as stored HTML.
			values["Title"] = PageTemplate.Encode(Data.TBTitle);
			values["URL"] = PageTemplate.Encode(Data.TBURL);
			values["Author"] = PageTemplate.Encode(Data.TBAuthor);
			values["Source"] = PageTemplate.Encode(Data.TBSource);
			values["SourceReleaseTime"] = PageTemplate.Encode(Data.TBSourceReleaseTime);
			values["CreateTime"] = PageTemplate.Encode(Data.TBCreateTime);
			values["BrowseTimes"] = Data.TBBrowseTimes.ToString();
			// An empty status selects the directory path rather than the tag form.
			values["Navigation"] = GetNavigationByDirID(Data.TBDirectoryID, "");
			// Desc is encoded first and only then are newlines turned into <br />, so the break
			// tags stay live markup.
			values["Desc"] = PageTemplate.Encode(Data.TBDesc).Replace("\n", "<br />");
			values["Content"] = Data.TBContent;
			StringBuilder tags = new StringBuilder();
			// Each tag of this item becomes a link to its tag page, with tags separated by spaces.
			foreach (DataRow dr in PageQuery.TagsOfData(Data.TBID).Rows)
				tags.Append("<a href=\"actiondo:meldeza_tags_go_selectinfo=").Append(dr["ID"]).Append("\">").Append(PageTemplate.Encode(dr["Name"])).Append("</a> ");
			values["Tags"] = tags.ToString();
			values["Image"] = "";
			if (!string.IsNullOrEmpty(Data.TBImage))
			{
				// The image appears only when a size callback is given and reports a positive
				// width. Without a callback, width stays 0 and Image stays empty.
				int width = 0, height = 0;
				if (GetImageSize != null)
					GetImageSize(Data.TBImage, out width, out height);
				if (width > 0)
					values["Image"] = "<img id=\"infoimage\" src=\"" + PageTemplate.Encode(PageTemplate.FileUrl(ApplicationPath, Data.TBImage))
						+ "\" width=\"" + width + "\" height=\"" + height + "\" />";
			}
			values["SourceFile"] = "";
			// The link carries the local path under ApplicationPath. The visible text is the file
			// name, taken after backslashes become slashes, so a Windows-style stored path still
			// yields just the name.
			if (!string.IsNullOrEmpty(Data.TBSourceFile))
				values["SourceFile"] = "<a id=\"infofile\" href=\"actiondo:meldeza_data_go_infofiled=" + PageTemplate.Encode(PageTemplate.LocalPath(ApplicationPath, Data.TBSourceFile))
					+ "\">" + PageTemplate.Encode(Path.GetFileName(Data.TBSourceFile.Replace('\\', '/'))) + "</a>";
			// The detail page has no repeated section, so no rows are passed.
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, null));
		}

		/// <summary>
		/// 数据的编辑页(表单提交到actiondo:meldeza_data_go_editinfo=数据ID)
		/// </summary>
		public static void SetEditInfoPage(EntityDataTable Data, string TemplateFile, string PageFile)
		{
			// The configured authorship label decides the radio buttons: a Source equal to it
			// marks the item as original.
			string authorship = ReadConfig("FormLabel", "Authorship");
			string tags = "";
			foreach (DataRow dr in PageQuery.TagsOfData(Data.TBID).Rows)
				tags += (tags.Length > 0 ? "," : "") + dr["Name"];
			bool original = Data.TBSource == authorship;
			Dictionary<string, string> values = InfoFormValues(authorship, Data.TBDirectoryID, Data.TBTitle, Data.TBURL, Data.TBAuthor,
				original, original ? "" : Data.TBSource, Data.TBSourceReleaseTime, Data.TBImage, Data.TBSourceFile, Data.TBDesc, Data.TBContent, tags);
			// ID is set afterwards because InfoFormValues leaves it empty for the new-item form.
			values["ID"] = Data.TBID.ToString();
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, null));
		}

		/// <summary>
		/// 新建与编辑数据页面的值：ID Title Url Author RadioValue(0原创，1转载) OriginalChecked ReprintChecked Authorship
		/// Source SourceReleaseTime Image SourceFile DirOptions(infodir的选项) Desc Content Tags
		/// </summary>
		internal static Dictionary<string, string> InfoFormValues(string Authorship, int DirID, string Title, string Url, string Author, bool Original, string Source,
			string SourceReleaseTime, string Image, string SourceFile, string Desc, string Content, string Tags)
		{
			// Every field is encoded, Content included, because here it fills a form field rather
			// than page markup; only DirOptions is raw option HTML.
			Dictionary<string, string> values = new Dictionary<string, string>();
			values["ID"] = "";
			values["Title"] = PageTemplate.Encode(Title);
			values["Url"] = PageTemplate.Encode(Url);
			values["Author"] = PageTemplate.Encode(Author);
			values["Authorship"] = PageTemplate.Encode(Authorship);
			// Original gives radio value 0 and checks the first radio; otherwise the value is 1
			// and the second radio is checked.
			values["RadioValue"] = Original ? "0" : "1";
			values["OriginalChecked"] = Original ? " checked=\"checked\"" : "";
			values["ReprintChecked"] = Original ? "" : " checked=\"checked\"";
			values["Source"] = PageTemplate.Encode(Source);
			values["SourceReleaseTime"] = PageTemplate.Encode(SourceReleaseTime);
			values["Image"] = PageTemplate.Encode(Image);
			values["SourceFile"] = PageTemplate.Encode(SourceFile);
			values["Desc"] = PageTemplate.Encode(Desc);
			values["Content"] = PageTemplate.Encode(Content);
			values["Tags"] = PageTemplate.Encode(Tags);
			values["DirOptions"] = DirectoryOptions(DirID);
			return values;
		}

		/// <summary>
		/// 文件夹下拉框的选项(值为文件夹ID，按层次缩进)，选中SelectedID
		/// </summary>
		private static string DirectoryOptions(int SelectedID)
		{
			// Starts from ParentID -1, so top-level directories are those whose ParentID is -1.
			DataTable dirs = PageQuery.AllDirectories();
			StringBuilder options = new StringBuilder();
			AppendDirectoryOptions(options, dirs, -1, 0, SelectedID);
			return options.ToString();
		}

		/// <summary>
		/// Appends one option for each child of ParentID and then recurses into that child. Each
		/// directory is therefore followed by its subtree, indented by one full-width space per
		/// level.
		/// </summary>
		private static void AppendDirectoryOptions(StringBuilder Options, DataTable Dirs, int ParentID, int Depth, int SelectedID)
		{
			// Recursion stops once the depth exceeds the row count, which bounds it if ParentID
			// links loop.
			if (Depth > Dirs.Rows.Count)
				return;
			foreach (DataRow dr in Dirs.Rows)
			{
				int id = PageTemplate.ToInt(dr["ID"]);
				// A row listed as its own parent is skipped, so it cannot recurse into itself.
				if (PageTemplate.ToInt(dr["ParentID"]) != ParentID || id == ParentID)
					continue;
				Options.Append("<option value=\"").Append(id).Append('"').Append(PageTemplate.Selected(id == SelectedID)).Append('>')
					.Append(new string('　', Depth)).Append(PageTemplate.Encode(dr["Name"])).Append("</option>");
				AppendDirectoryOptions(Options, Dirs, id, Depth + 1, SelectedID);
			}
		}
		#endregion

		#region 任务页面
		/// <summary>
		/// 网站状态页：States为站点组中的网站(列ID,Name,Url,State)，Name为站点组名
		/// </summary>
		public static void SetTraitPage(string TemplateFile, string PageFile, DataTable States, string Name)
		{
			List<IDictionary<string, string>> rows = new List<IDictionary<string, string>>();
			// A null States gives an empty row list and Count 0.
			if (States != null)
			{
				foreach (DataRow dr in States.Rows)
				{
					Dictionary<string, string> row = PageTemplate.RowValues(dr);
					// State 0 means no update; any other value means updated.
					row["StateText"] = PageTemplate.ToInt(dr["State"]) == 0 ? "无更新" : "有更新";
					rows.Add(row);
				}
			}
			Dictionary<string, string> values = new Dictionary<string, string>();
			values["Name"] = PageTemplate.Encode(Name);
			values["Count"] = rows.Count.ToString();
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, rows));
		}

		/// <summary>
		/// 邮件列表页：Data为Email表本页的行；OrderBy为TBTime或TBName；SearchIndex为任务最近一次收信的序号，该次收到的邮件标为新
		/// </summary>
		public static void SetStaticMailPage(DataTable Data, string TemplateFile, string PageFile, int Count, int Page, int PerPage, string OrderBy, string Keyword, string Navigation, int SearchIndex)
		{
			// 邮件页的导航是文字("邮件查看 -> 任务名")
			Dictionary<string, string> values = ListValues(Count, Page, PerPage, "meldeza_data_go_page", Keyword, PageTemplate.Encode(Navigation));
			// Any OrderBy other than TBName marks time as the sort.
			values["OrderTimeMark"] = OrderBy == "TBName" ? "" : "▼";
			values["OrderNameMark"] = OrderBy == "TBName" ? "▼" : "";
			List<IDictionary<string, string>> rows = new List<IDictionary<string, string>>();
			foreach (DataRow dr in PageTemplate.PageRows(Data, Page, PerPage))
			{
				Dictionary<string, string> row = PageTemplate.RowValues(dr);
				// Mail whose SearchIndex equals the task's latest fetch index is marked new.
				row["NewText"] = PageTemplate.ToInt(dr["SearchIndex"]) == SearchIndex ? "新" : "";
				// RowNo counts from 1 within this page, not across pages.
				row["RowNo"] = (rows.Count + 1).ToString();
				// The attachment count is the number of non-empty comma-separated entries in
				// Slave. For example, "a.doc,,b.pdf," gives 2, and an empty value gives 0.
				row["SlaveCount"] = dr["Slave"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length.ToString();
				rows.Add(row);
			}
			PageTemplate.Write(PageFile, PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, rows));
		}

		/// <summary>
		/// 邮件内容页，写在模板旁(模板名加Temp)；附件链接到actiondo:meldeza_mail_go_infofiled=相对程序目录的路径
		/// </summary>
		public static void SetEmailContent(int ID, string TemplateFile)
		{
			// Loads the mail by ID. The page goes to the Temp file beside the template, so callers
			// pass no page path.
			EntityEmail mail = new EntityEmail(ID);
			Dictionary<string, string> values = new Dictionary<string, string>();
			values["ID"] = ID.ToString();
			values["Name"] = PageTemplate.Encode(mail.TBName);
			values["Addresser"] = PageTemplate.Encode(mail.TBAddresser);
			values["Recipients"] = PageTemplate.Encode(mail.TBRecipients);
			values["Time"] = PageTemplate.Encode(mail.TBTime);
			values["Content"] = mail.TBContent;
			StringBuilder slaves = new StringBuilder();
			// A null TBSlave counts as no attachments. Entries are non-empty after this split, so
			// file[0] below always exists.
			foreach (string slave in (mail.TBSlave ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Both kinds of slash become the platform separator, and a leading separator is
				// added when missing. For example, "att/a.doc" becomes "\att\a.doc" on Windows.
				string file = slave.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
				if (file[0] != Path.DirectorySeparatorChar)
					file = Path.DirectorySeparatorChar + file;
				slaves.Append("<a href=\"actiondo:meldeza_mail_go_infofiled=").Append(PageTemplate.Encode(file)).Append("\">")
					.Append(PageTemplate.Encode(Path.GetFileName(file))).Append("</a> ");
			}
			values["Attachments"] = slaves.ToString();
			PageTemplate.Write(TempFileOf(TemplateFile), PageTemplate.Fill(PageTemplate.Read(TemplateFile), values, null));
		}

		/// <summary>
		/// 模板旁、文件名加Temp的页面文件，如MailContent.htm → MailContentTemp.htm
		/// </summary>
		internal static string TempFileOf(string TemplateFile)
		{
			// For example, C:\t\MailContent.htm gives C:\t\MailContentTemp.htm, and a template
			// with no extension simply gets Temp appended.
			return Path.Combine(Path.GetDirectoryName(TemplateFile), Path.GetFileNameWithoutExtension(TemplateFile) + "Temp" + Path.GetExtension(TemplateFile));
		}
		#endregion

		/// <summary>
		/// 列表页共有的值：Navigation Keyword Count Page PageCount Pager(页码链接到actiondo:PageCommand=页码)
		/// </summary>
		internal static Dictionary<string, string> ListValues(int Count, int Page, int PerPage, string PageCommand, string Keyword, string Navigation)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			// Navigation is inserted as given, as raw HTML, with null becoming empty; Keyword is
			// encoded.
			values["Navigation"] = Navigation ?? "";
			values["Keyword"] = PageTemplate.Encode(Keyword);
			values["Count"] = Count.ToString();
			values["Page"] = Page.ToString();
			// This is ceiling division with a minimum of 1. Count 45 with PerPage 20 gives (45 +
			// 19) / 20 = 3; Count 0 gives 1; a PerPage of 0 or less gives 1.
			values["PageCount"] = Math.Max(1, PerPage > 0 ? (Count + PerPage - 1) / PerPage : 1).ToString();
			values["Pager"] = PageTemplate.Pager(PageCommand, Count, Page, PerPage);
			return values;
		}
	}
}
