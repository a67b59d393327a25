/*
 * Checks that the page generators fill the HTML templates with rows put into the test database,
 * and that the written pages carry the links and fields the main window reads back. The
 * constructor copies every template into a per-test folder. It points
 * ReadWriteConfig.ApplicationPath at the app folder, so relative resource paths resolve there.
 * Each test inserts rows, runs a generator with Tpl as the source and Tmp as the output, and
 * parses the result with Load. Links, Field and Rows then read back what the page holds. Insert
 * and NewDir create the rows and folders the generators query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using HtmlAgilityPack;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.Tests.DataManage;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.DataManage.Entity;
using Xunit;

namespace SYRAVIO.Tests.Pages
{
	/// <summary>
	/// The main window's pages: each generator fills the shipped template (copied from app/modepage) with what
	/// the main window queries from the shipped schema, and the written page carries the links and fields
	/// MainForm reads back.
	/// </summary>
	[Collection("Database")]
	public class PageTests : LibraryDatabase
	{
		/// <summary>
		/// Folder under m_Dir that holds the copied templates and the Temp pages written from them.
		/// Pages written here sit beside companion files such as TraitMain.htm.
		/// </summary>
		private readonly string m_Pages;

		public PageTests()
		{
			m_Pages = Path.Combine(m_Dir, "modepage");
			Directory.CreateDirectory(m_Pages);
			// Every file of app/modepage is copied, not only .htm ones, so frame pages and other
			// companions sit beside the written output.
			foreach (string file in Directory.GetFiles(Path.Combine(AppDir(), "modepage")))
				File.Copy(file, Path.Combine(m_Pages, Path.GetFileName(file)));
			// The trailing separator is required: callers join ApplicationPath and "Program.ini"
			// by plain concatenation, as in the task and info tests.
			ReadWriteConfig.ApplicationPath = AppDir() + Path.DirectorySeparatorChar;
		}

		/// <summary>
		/// CallerFilePath fills Source with this source file's compile-time path. From its folder
		/// tests/Pages, two ".." steps reach the folder above tests, where 007_SYRAVIOVALBETOR/app
		/// is found whatever the working directory is.
		/// </summary>
		private static string AppDir([CallerFilePath] string Source = "")
		{
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Source), "..", "..", "007_SYRAVIOVALBETOR", "app"));
		}

		/// <summary>
		/// Tpl names the template and Tmp the page a generator writes. For example, "DataList"
		/// gives DataList.htm and DataListTemp.htm in m_Pages.
		/// </summary>
		private string Tpl(string Name) { return Path.Combine(m_Pages, Name + ".htm"); }
		private string Tmp(string Name) { return Path.Combine(m_Pages, Name + "Temp.htm"); }

		/// <summary>
		/// Every page a test reads goes through here. It fails the test if the page does not
		/// declare charset=utf-8, or if any {$Name} placeholder is left unfilled by the generator.
		/// </summary>
		private static HtmlDocument Load(string File)
		{
			HtmlDocument doc = new HtmlDocument();
			doc.Load(File, System.Text.Encoding.UTF8);
			Assert.Contains("charset=utf-8", doc.DocumentNode.OuterHtml);
			Assert.DoesNotMatch(@"\{\$[A-Za-z0-9_]+\}", doc.DocumentNode.OuterHtml);
			return doc;
		}

		private static List<string> Links(HtmlDocument Doc)
		{
			// Entities are decoded so an href with &amp; compares as &. An anchor without href
			// gives "".
			return Doc.DocumentNode.Descendants("a").Select(a => HtmlEntity.DeEntitize(a.GetAttributeValue("href", ""))).ToList();
		}

		// The value MyHtmlDocument.GetObjetValueByObjID reads: an input's value, a select's selected option, a text area's text.
		private static string Field(HtmlDocument Doc, string ID)
		{
			// First throws when no element has the id, so a missing field fails the test instead
			// of reading as empty.
			HtmlNode node = Doc.DocumentNode.Descendants().First(n => n.GetAttributeValue("id", null) == ID);
			if (node.Name == "select")
			{
				// When several options are marked selected, the last one wins; with none, the
				// first option is used, which is what a browser shows for a single select.
				HtmlNode option = node.Descendants("option").LastOrDefault(o => o.Attributes["selected"] != null) ?? node.Descendants("option").First();
				return HtmlEntity.DeEntitize(option.GetAttributeValue("value", ""));
			}
			if (node.Name == "textarea")
				return HtmlEntity.DeEntitize(node.InnerHtml);
			return HtmlEntity.DeEntitize(node.GetAttributeValue("value", ""));
		}

		private static int Rows(HtmlDocument Doc)
		{
			// Counts result rows by their check boxes named check1, one per listed record, so an
			// empty page gives 0.
			return Doc.DocumentNode.Descendants("input").Count(n => n.GetAttributeValue("name", "") == "check1");
		}

		/// <summary>
		/// Fields and Values pair up by position. The returned max(ID) is the new row's id only
		/// while ids grow and nothing else inserts meanwhile.
		/// </summary>
		private int Insert(string Table, string[] Fields, params object[] Values)
		{
			m_DBO.InsertInfo(Table, Fields, Values);
			return Convert.ToInt32(m_DBO.ExecuteSqlScalar("select max(ID) from " + Table));
		}

		private int NewDir(string Name, int Parent)
		{
			// Update saves the folder, and TBID then holds its id. A parent of 0 makes a top-level
			// folder.
			EntityDirectory dir = new EntityDirectory { TBName = Name, TBParentID = Parent };
			dir.Update();
			return dir.TBID;
		}

		[Fact]
		public void DataListNavigatesMarksSlicesTagViewsAndShowsAnEmptyFolder()
		{
			// Records go in the child folder only, so the parent has none of its own, which the
			// last part of the test relies on.
			int parent = NewDir("新闻", 0), dir = NewDir("经济", parent);
			int[] ids = new int[3];
			string[] titles = { "丙", "甲", "乙" };
			for (int i = 0; i < 3; i++)
			{
				// Titles go in as 丙, 甲, 乙; only the second, 甲, gets TagType 1, the flag the page
				// marks with ★.
				ids[i] = Insert("DataTable", new[] { "Title", "URL", "DirectoryID", "TagType" }, titles[i], "http://127.0.0.1/" + i, dir, i == 1 ? 1 : 0);
				EntityDataTable.AddTags("经济", ids[i]);
			}

			// The second page by title (丙 乙 甲), as meldeza_data_go_orderby=1 then meldeza_data_go_page=2 query it.
			int count = 0;
			// Values, column names and operators line up by position; like with "" matches every
			// title. count receives the total, 3.
			DataTable dt = new EntityDataTable().GetAllEntityByValues(new object[] { dir, "" }, new[] { "TBDirectoryID", "TBTitle" }, new[] { "=", "like" }, "",
				new[] { "TBTitle" }, new[] { "0" }, 2, 2, ref count);
			// With 3 rows and 2 per page, page 2 holds a single record, 甲, so the ★ checked below
			// comes from it.
			ReadWriteConfig.SetStaticPage(dt, Tpl("DataList"), Tmp("DataList"), count, 2, 2, "TBTitle", "", ReadWriteConfig.GetNavigationByDirID(dir, ""));
			HtmlDocument doc = Load(Tmp("DataList"));
			List<string> links = Links(doc);
			// the way back to the parent folders, not to the root; the flag mark
			Assert.Contains("actiondo:meldeza_data_go_dir=" + parent, links);
			Assert.DoesNotContain("actiondo:meldeza_data_go_dir=0", links);
			Assert.Contains("★", doc.DocumentNode.InnerText);

			// A tag view hands in every row at once (count = rows): the page shows its slice.
			int tag = Convert.ToInt32(m_DBO.ExecuteSqlScalar("select ID from Tags where Name='经济'"));
			// The tag query returns all 3 tagged rows unpaged, so SetStaticPage must slice page 2
			// itself. That leaves 1 row, the record ids[0] (丙).
			dt = EntityDataTable.GetAllDataByTagID("", "TBTitle", 1, tag);
			ReadWriteConfig.SetStaticPage(dt, Tpl("DataList"), Tmp("DataList"), dt.Rows.Count, 2, 2, "TBTitle", "", ReadWriteConfig.GetNavigationByDirID(tag, "tag"));
			doc = Load(Tmp("DataList"));
			Assert.Equal(1, Rows(doc));
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + ids[0], Links(doc));

			// The parent folder holds no records, so page 1 is empty. The keyword "x" goes in only
			// to be shown back in the search field.
			dt = new EntityDataTable().GetAllEntityByValues(new object[] { parent }, new[] { "TBDirectoryID" }, new[] { "=" }, "", new[] { "TBCreateTime" }, new[] { "1" }, 1, 2, ref count);
			ReadWriteConfig.SetStaticPage(dt, Tpl("DataList"), Tmp("DataList"), count, 1, 2, "TBCreateTime", "x", ReadWriteConfig.GetNavigationByDirID(parent, ""));
			doc = Load(Tmp("DataList"));
			Assert.Equal(0, Rows(doc));
			Assert.NotNull(doc.GetElementbyId("empty"));
			Assert.Equal("x", Field(doc, "keyword"));
		}

		[Fact]
		public void TaskAndJobPagesCarryTheSelectValuesTheQueriesTakeBack()
		{
			string[] fields = { "TaskID", "SearchIndex", "Title", "Url", "Status" };
			// One result row for task 7 with Status 0, which the query below matches on task,
			// empty title and status.
			Insert("TaskData", fields, 7, 1, "旧结果", "http://127.0.0.1/old", 0);
			CreateHtmlFile creator = new CreateHtmlFile(ReadWriteConfig.ApplicationPath, new ReadWriteIniFile(ReadWriteConfig.ApplicationPath + "Program.ini"));

			int count = 0;
			DataTable dt = new EntityTaskData().GetAllEntityByValues(new object[] { 7, "", 0 }, new[] { "TBTaskID", "TBTitle", "TBStatus" }, new[] { "=", "like", "=" }, "",
				new[] { "TBCreateTime", "TBScore" }, new[] { "1", "1" }, 1, 10, ref count);
			// The last argument lists the task's keywords. Each one becomes an actiondo:mroe=
			// link, as checked for 市场. The "1" shows up as the selected order value
			// "1|TBCreateTime".
			creator.SetStaticTaskPage(dt, Tpl("TaskData"), Tmp("TaskData"), count, 1, 10, 0, "", "1", ReadWriteConfig.SetNavigationByTaskID(7, "任务", "关键词搜索"), 2, "经济,市场");
			HtmlDocument doc = Load(Tmp("TaskData"));
			List<string> links = Links(doc);
			Assert.Contains("actiondo:mroe=市场", links);
			// RefreshTaskData and meldeza_task_order sort by m_Select's part after '|' and hand the part before it to the page.
			string order = Field(doc, "m_Select");
			Assert.Equal("1|TBCreateTime", order);
			Assert.Equal("", Field(doc, "txtSerach"));
			// Each order option's column, after '|', is run through the same query, so an option
			// naming an unknown column throws and fails the test. Split('|')[1] also throws on an
			// option without '|'.
			foreach (HtmlNode option in doc.GetElementbyId("m_Select").Descendants("option"))
				new EntityTaskData().GetAllEntityByValues(new object[] { 7 }, new[] { "TBTaskID" }, new[] { "=" }, "",
					new[] { option.GetAttributeValue("value", "").Split('|')[1] }, new[] { "1" }, 1, 10, ref count);

			// A job for task 8 whose company holds 甲, found below by a like search on TBCompany.
			int job = Insert("Job", new[] { "TaskID", "Title", "Company", "Status" }, 8, "程序员", "甲公司", 1);
			// The three values the page must select back: the search column, the order value, and
			// the status filter. The query uses selected[0] as the like column and the part of
			// selected[1] before '|' as the sort column.
			string[] selected = { "TBCompany", "TBPubDate|2", "Status|1" };
			dt = new EntityJob().GetAllEntityByValues(new object[] { 8, "甲", 1 }, new[] { "TBTaskID", selected[0], "TBStatus" }, new[] { "=", "like", "=" }, "",
				new[] { selected[1].Split('|')[0], "TBScore" }, new[] { "1", "1" }, 1, 10, ref count);
			creator.SetJobTaskPage(dt, Tpl("JobData"), Tmp("JobData"), count, 1, 10, 0, "甲", selected, "", 0, "");
			doc = Load(Tmp("JobData"));
			Assert.Equal(1, Rows(doc));
			Assert.Contains("actiondo:JobSearch_GoPosition=" + job, Links(doc));
			Assert.Contains("actiondo:meldeza_task_go_sendmail=" + job, Links(doc));
			// JobSearchSelect, m_Select and select3 must show selected in that order.
			Assert.Equal(selected, new[] { Field(doc, "JobSearchSelect"), Field(doc, "m_Select"), Field(doc, "select3") });

			// Task 9 has no jobs, the sort arrays are null, and new string[3] gives no selection
			// at all. The page must show the empty marker and fall back to AllPosition in select3.
			creator.SetJobTaskPage(new EntityJob().GetAllEntityByValues(new object[] { 9 }, new[] { "TBTaskID" }, new[] { "=" }, "", null, null, 1, 10, ref count),
				Tpl("JobData"), Tmp("JobData"), count, 1, 10, 0, "", new string[3], "", 0, "");
			doc = Load(Tmp("JobData"));
			Assert.NotNull(doc.GetElementbyId("empty"));
			Assert.Equal("AllPosition", Field(doc, "select3"));
		}

		[Fact]
		public void InfoPagesHoldTheFormFieldsTheSaveCommandsRead()
		{
			// A top-level folder that receives the saved record.
			int dir = NewDir("收藏", 0);
			CreateHtmlFile creator = new CreateHtmlFile(ReadWriteConfig.ApplicationPath, new ReadWriteIniFile(ReadWriteConfig.ApplicationPath + "Program.ini"));

			// Saving the current page (WindowInspectResult_Smart): the selected HTML comes escaped by transferrStrAll.
			string[] abs = { "经济 市场", "标题\"一\"", CreateHtmlFile.transferrStrAll("<p>a&b</p>"), "2024-01-02", "摘要" };
			// Id 0 and a null last argument build the add page from abs alone, with no earlier
			// page state.
			creator.SetAddInfoPage(0, Tpl("AddInfo"), Tmp("AddInfo"), abs, "http://127.0.0.1/a", null);
			HtmlDocument doc = Load(Tmp("AddInfo"));
			// The quotes in the title must survive the value attribute and decode back. The
			// escaped content comes back as the original markup through the text area.
			Assert.Equal("标题\"一\"", Field(doc, "infotitle"));
			Assert.Equal("<p>a&b</p>", Field(doc, "infocontent"));
			Assert.Equal("摘要", Field(doc, "infodesc"));

			// a record of one's own, as meldeza_data_go_addinfo saves it
			int data = Insert("DataTable", new[] { "Title", "Source", "DirectoryID", "Image", "SourceFile", "Content" },
				"我的文章", "原创", dir, @"sourcefile\1\a.jpg", @"sourcefile\1\b.txt", "<b>正文</b>");
			EntityDataTable.AddTags("经济,市场", data);

			// getdesc2 re-extracts on the edit page and keeps what the page held (folder, author, source choice, id).
			creator.SetAddInfoPage(0, Tpl("InfoEdit"), Tmp("InfoEdit"), abs, "http://127.0.0.1/a",
				new[] { dir.ToString(), "2020-01-01", "作者", "0", "1", "来源网", "", "", data.ToString() });
			doc = Load(Tmp("InfoEdit"));
			Assert.Equal(new[] { dir.ToString(), "作者", "1", "来源网", data.ToString() },
				new[] { Field(doc, "infodir"), Field(doc, "infoauthor"), Field(doc, "radiovalue"), Field(doc, "infosource"), Field(doc, "infoid") });
			Assert.Contains("actiondo:meldeza_data_go_editinfo=" + data, Links(doc));

			string asked = null;
			ReadWriteConfig.SetStaticInfoDelate(new EntityDataTable(data), Tpl("InfoDetail"), Tmp("InfoDetail"),
				delegate (string Img, out int Width, out int Height) { asked = Img; Width = 135; Height = 50; });
			doc = Load(Tmp("InfoDetail"));
			List<string> links = Links(doc);
			// The callback gets the stored relative path unchanged.
			Assert.Equal(@"sourcefile\1\a.jpg", asked);
			Assert.Equal("135", doc.GetElementbyId("infoimage").GetAttributeValue("width", ""));
			Assert.Contains("actiondo:meldeza_data_go_infoedit=" + data, links);
			Assert.Contains("actiondo:meldeza_closePage", links);
			string file = links.Single(l => l.StartsWith("actiondo:meldeza_data_go_infofiled="));
			// The link's value after the first '=' must resolve under the app folder's sourcefile,
			// since ApplicationPath points there. GetFullPath normalizes the separators before the
			// paths are compared.
			Assert.Equal(Path.Combine(AppDir(), "sourcefile", "1", "b.txt"), Path.GetFullPath(file.Substring(file.IndexOf('=') + 1)));
			int tag = Convert.ToInt32(m_DBO.ExecuteSqlScalar("select ID from Tags where Name='市场'"));
			// Tag links carry the tag's id, looked up by name because AddTags creates the Tags
			// rows.
			Assert.Contains("actiondo:meldeza_tags_go_selectinfo=" + tag, links);
			// The content's markup is kept as HTML, so the element's text reads without the <b>
			// tags.
			Assert.Equal("正文", doc.GetElementbyId("infocontent").InnerText);
		}

		[Fact]
		public void TraitAndXmlPages()
		{
			string[] fields = { "Name", "Addresser", "Time", "Content", "TaskID", "Slave", "SearchIndex" };
			// One mail for task 5, queried into dt for the XML file below.
			Insert("Email", fields, "你好", "a@127.0.0.1", DateTime.Now, "<p>邮件正文</p>", 5, @"\sourcefile\sourceMail\5\x.txt", 3);
			int count = 0;
			DataTable dt = new EntityEmail().GetAllEntityByValues(new object[] { 5 }, new[] { "TBTaskID" }, new[] { "=" }, "", new[] { "TBName" }, new[] { "1" }, 1, 10, ref count);
			ReadWriteConfig.SetTraitPage(Tpl("TraitPage"), Tmp("TraitPage"), EntityWebSite.GetTraitWebState(1201), "新闻网站");
			HtmlDocument doc = Load(Tmp("TraitPage"));
			// The group's page must hold exactly these two links, in this order.
			Assert.Equal(new[] { "http://127.0.0.1:8733/news.html", "http://127.0.0.1:8733/trade.html" }, Links(doc).ToArray());
			Assert.Contains("有更新", doc.DocumentNode.InnerText);
			// TraitMain.htm is a copied template whose frame names TraitPageTemp.htm, so the
			// output name Tmp builds must match it.
			Assert.Equal("TraitPageTemp.htm", Load(Path.Combine(m_Pages, "TraitMain.htm")).DocumentNode.Descendants("frame").First().GetAttributeValue("src", ""));

			string xml = Path.Combine(m_Pages, "Data_1.xml");
			// The task fragment is parsed as XML, so &amp; reads back as & at /data/task/taskname.
			// Each row of dt becomes an item under /data/items, with one element per column.
			new CreateHtmlFile(m_Dir, null).WriteXmlFile(xml, "<task><taskname>任务&amp;一</taskname></task>", dt);
			XmlDocument data = new XmlDocument();
			data.Load(xml);
			Assert.Equal("任务&一", data.SelectSingleNode("/data/task/taskname").InnerText);
			Assert.Equal("你好", data.SelectSingleNode("/data/items/item/Name").InnerText);
		}
	}
}
