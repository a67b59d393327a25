using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Library
{
	public class RecordTests
	{
		[Fact] public void AddRecordOnTheAddPage() { ProgramFolder.Run(typeof(RecordTests), nameof(Add)); }
		[Fact] public void ViewRecord() { ProgramFolder.Run(typeof(RecordTests), nameof(View)); }
		[Fact] public void EditRecord() { ProgramFolder.Run(typeof(RecordTests), nameof(Edit)); }
		[Fact] public void DeleteRecord() { ProgramFolder.Run(typeof(RecordTests), nameof(Delete)); }
		[Fact] public void SearchRecords() { ProgramFolder.Run(typeof(RecordTests), nameof(Search)); }
		[Fact] public void FlagAndReadMarks() { ProgramFolder.Run(typeof(RecordTests), nameof(Marks)); }
		[Fact] public void FolderPagePagingAndSorting() { ProgramFolder.Run(typeof(RecordTests), nameof(PagingAndSorting)); }
		[Fact] public void TagPages() { ProgramFolder.Run(typeof(RecordTests), nameof(Tags)); }
		[Fact] public void AllTagsPage() { ProgramFolder.Run(typeof(RecordTests), nameof(AllTags)); }
		[Fact] public void SaveTheWebPageIntoTheLibrary() { ProgramFolder.Run(typeof(RecordTests), nameof(SaveWebPage)); }
		[Fact] public void DuplicateRecordIsRefused() { ProgramFolder.Run(typeof(RecordTests), nameof(Duplicate)); }

		/// <summary>
		/// A folder 资料 with a record added on the add page, the folder's page shown.
		/// </summary>
		static int AddRecord(MainForm frm, string title, string tags)
		{
			TreeView tree = Common.Library.Show(frm);
			if (Common.Library.Find(tree, "资料") == null)
				Common.Library.AddFolder(frm, tree.Nodes[0], "资料");
			tree.SelectedNode = Common.Library.Find(tree, "资料");
			// The add page opens for the selected folder; its fields are then set by element id.
			frm.ExecuteCommand((int)MenuID.ResourceSetPS);
			Page.Set(frm, "infotitle", title);
			Page.Set(frm, "infourl", "http://127.0.0.1/" + title);
			Page.Set(frm, "infotags", tags);
			Page.Set(frm, "infodesc", title + "的摘要");
			Page.Set(frm, "infocontent", title + "的内容");
			Assert.Equal(new[] { "信息添加成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_addinfo")));
			return ((EntityDirectory)tree.SelectedNode.Tag).TBID;
		}

		static EntityDataTable Record(int dir, string title)
		{
			// Builds the entity anew on every call, so counters such as TBBrowseTimes are read
			// after each change.
			return new EntityDataTable(EntityDataTable.IsRepeat("http://127.0.0.1/" + title, dir));
		}

		static int TabCount(MainForm frm)
		{
			return ProgramFolder.Field<TabControl>(frm, "flatTabControl1").TabPages.Count;
		}

		/// <summary>
		/// Records put straight into a new folder, the folder's page shown.
		/// </summary>
		static int Fill(MainForm frm, params string[] titles)
		{
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "资料");
			int dir = ((EntityDirectory)Common.Library.Find(tree, "资料").Tag).TBID;
			foreach (string title in titles)
				Common.Library.AddData(dir, title);
			tree.SelectedNode = tree.Nodes[0];
			tree.SelectedNode = Common.Library.Find(tree, "资料");
			return dir;
		}

		public static void Add()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济,市场");
			// the folder's page lists the new record
			EntityDataTable saved = new EntityDataTable(EntityDataTable.IsRepeat("http://127.0.0.1/市场报告", dir));
			Assert.Equal("市场报告", saved.TBTitle);
			Assert.Equal("市场报告的摘要", saved.TBDesc);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + saved.TBID, Page.Links(frm));
			// Tags are stored separated by spaces in the order entered, hence the swap back to
			// commas.
			Assert.Equal("经济,市场", EntityDataTable.GetTagsByDataID(saved.TBID).Replace(" ", ","));
		}
	
		public static void View()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济");
			int tabs = TabCount(frm);
			EntityDataTable data = Record(dir, "市场报告");
			Page.Follow(frm, "actiondo:meldeza_data_go_infodetali=" + data.TBID);
			// the record opens in a new tab, and counts as read
			Assert.Equal(tabs + 1, TabCount(frm));
			Assert.Contains("市场报告的内容", Page.Document(frm).body.outerHTML);
			// Opening the detail page once counts as one view.
			Assert.Equal(1, Record(dir, "市场报告").TBBrowseTimes);
		}

		public static void Edit()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济");
			int id = Record(dir, "市场报告").TBID;
			Page.Follow(frm, "actiondo:meldeza_data_go_infoedit=" + id);
			Page.Set(frm, "infotitle", "市场年报");
			Page.Set(frm, "infotags", "年报");
			Assert.Equal(new[] { "信息修改成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_editinfo=" + id)));
			Assert.Equal("市场年报", new EntityDataTable(id).TBTitle);
			// Editing replaces the tags rather than adding to them.
			Assert.Equal("年报", EntityDataTable.GetTagsByDataID(id).Trim());
		}

		public static void Delete()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济");
			int id = Record(dir, "市场报告").TBID;
			Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_delete=" + id));
			Assert.Equal(0, EntityDataTable.DataCountInDir(dir));
			// The folder's tag list empties once its only record is deleted.
			Assert.Empty(EntityTags.GetEntityTagsByDirID(dir));
			Assert.DoesNotContain("actiondo:meldeza_data_go_delete=" + id, Page.Links(frm));
		}

		public static void Search()
		{
			MainForm frm = MainWindow.Open();
			int dir = Fill(frm, "钢铁价格", "粮食价格", "钢铁产量");
			Page.Set(frm, "keyword", "钢铁");
			Page.Follow(frm, "actiondo:meldeza_data_go_search");
			string[] links = Page.Links(frm);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + Record(dir, "钢铁价格").TBID, links);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + Record(dir, "钢铁产量").TBID, links);
			// Search matches part of the title, so the record with the other title is left out.
			Assert.DoesNotContain("actiondo:meldeza_data_go_infodetali=" + Record(dir, "粮食价格").TBID, links);
		}

		public static void Marks()
		{
			MainForm frm = MainWindow.Open();
			int dir = Fill(frm, "钢铁价格");
			int id = Record(dir, "钢铁价格").TBID;
			Page.Follow(frm, "actiondo:meldeza_data_go_flag=" + id);
			Assert.Equal(1, new EntityDataTable(id).TBTagType);
			Page.Follow(frm, "actiondo:meldeza_data_go_read=" + id);
			Assert.Equal(1, new EntityDataTable(id).TBBrowseTimes);
			// both are toggles
			Page.Follow(frm, "actiondo:meldeza_data_go_flag=" + id);
			Page.Follow(frm, "actiondo:meldeza_data_go_read=" + id);
			// The second follow of each link brings the value back to 0.
			Assert.Equal(0, new EntityDataTable(id).TBTagType);
			Assert.Equal(0, new EntityDataTable(id).TBBrowseTimes);
		}

		public static void PagingAndSorting()
		{
			MainForm frm = MainWindow.Open();
			int perPage = frm.m_Setting.m_DataShowSetting.DataCountPerPage;
			// One title more than a page holds, for example 21 titles 资料A to 资料U when perPage is
			// 20. Past 26 titles, 'A' + i runs beyond 'Z'.
			string[] titles = Enumerable.Range(0, perPage + 1).Select(i => "资料" + (char)('A' + i)).ToArray();
			int dir = Fill(frm, titles);
			string Link(string title) { return "actiondo:meldeza_data_go_infodetali=" + Record(dir, title).TBID; }
			Assert.Equal(perPage, Page.Links(frm).Count(l => l.StartsWith("actiondo:meldeza_data_go_infodetali=")));
			Page.Follow(frm, "actiondo:meldeza_data_go_page=2");
			// The second page holds only the one record that did not fit on the first.
			Assert.Single(Page.Links(frm), l => l.StartsWith("actiondo:meldeza_data_go_infodetali="));
			// by title, newest order: the last title comes first
			Page.Follow(frm, "actiondo:meldeza_data_go_orderby=1");
			string[] links = Page.Links(frm).Where(l => l.StartsWith("actiondo:meldeza_data_go_infodetali=")).ToArray();
			Assert.Equal(Link(titles[titles.Length - 1]), links[0]);
			Assert.DoesNotContain(Link(titles[0]), links);
		}

		public static void Tags()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济,市场");
			AddRecord(frm, "粮食报告", "经济");
			// the folder's tags are listed beside the tree; a click shows the records of one tag
			ListView tags = ProgramFolder.Field<ListView>(frm, "listViewTags");
			ListViewItem tag = tags.Items.Cast<ListViewItem>().Single(i => i.Text == "经济");
			// 经济 belongs to both records but is listed once.
			Assert.Equal(new[] { "市场", "经济" }, tags.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
			// OnMouseUp is raised through reflection, and the point lies 2 pixels inside the
			// item's bounds so it falls on the item.
			typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tags, new object[] { new MouseEventArgs(MouseButtons.Left, 1, tag.Bounds.X + 2, tag.Bounds.Y + 2, 0) });
			string[] links = Page.Links(frm);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + Record(dir, "市场报告").TBID, links);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + Record(dir, "粮食报告").TBID, links);
		}

		public static void AllTags()
		{
			// without the job-search plug-in the tags button shows all tags instead of the résumé page
			System.IO.File.Delete(System.IO.Path.Combine(Application.StartupPath, "JobSearch.dll"));
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济,市场");
			AddRecord(frm, "粮食报告", "经济");
			frm.ExecuteCommand((int)MenuID.ResourceShowTag);
			HtmlAgilityPack.HtmlNode tag = Page.Html(frm).DocumentNode.Descendants("a").Single(a => a.InnerText.Contains("经济"));
			// The tag page is reached through the link's own href.
			Page.Follow(frm, tag.GetAttributeValue("href", ""));
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + Record(dir, "市场报告").TBID, Page.Links(frm));
			Assert.Contains("标签", Page.Html(frm).GetElementbyId("navigation").InnerText);
			// a search on a tag's page stays within the tag
			Page.Set(frm, "keyword", "粮食");
			Page.Follow(frm, "actiondo:meldeza_data_go_search");
			string[] links = Page.Links(frm);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + Record(dir, "粮食报告").TBID, links);
			Assert.DoesNotContain("actiondo:meldeza_data_go_infodetali=" + Record(dir, "市场报告").TBID, links);
		}

		public static void SaveWebPage()
		{
			byte[] page = Encoding.UTF8.GetBytes("<html><head><title>钢材行情</title></head><body><p>今日钢材价格上涨，钢材库存下降。</p></body></html>");
			// The server answers every request with the same page.
			using (LocalServer server = new LocalServer(ctx => ctx.Response.OutputStream.Write(page, 0, page.Length)))
			{
				MainForm frm = MainWindow.Open();
				TreeView tree = Common.Library.Show(frm);
				Common.Library.AddFolder(frm, tree.Nodes[0], "资料");
				int dir = ((EntityDirectory)Common.Library.Find(tree, "资料").Tag).TBID;
				Page.Open(frm, server.Url + "steel");
				Assert.Empty(Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.WindowInspectResult_Smart)));
				// the add page comes filled from the web page
				Assert.Equal(server.Url + "steel", Page.Html(frm).GetElementbyId("infourl").GetAttributeValue("value", ""));
				// The record's folder is given by setting infodir to the folder id.
				Page.Set(frm, "infodir", dir.ToString());
				Assert.Equal(new[] { "信息添加成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_addinfo")));
				EntityDataTable saved = new EntityDataTable(EntityDataTable.IsRepeat(server.Url + "steel", dir));
				Assert.Equal("钢材行情", saved.TBTitle);
				// the abstract and the tags come from the page text
				Assert.Contains("钢材价格上涨", saved.TBDesc);
				Assert.Contains("钢材", EntityDataTable.GetTagsByDataID(saved.TBID));
			}
		}

		public static void Duplicate()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济");
			frm.ExecuteCommand((int)MenuID.ResourceSetPS);
			Page.Set(frm, "infotitle", "市场报告");
			Page.Set(frm, "infourl", "http://127.0.0.1/市场报告");
			// The same title and address in the same folder are refused, so the folder keeps one
			// record.
			Assert.Equal(new[] { "该目录中已有相同标题和网址的信息！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_addinfo")));
			Assert.Equal(1, EntityDataTable.DataCountInDir(dir));
		}
	}
}
