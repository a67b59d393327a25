/*
 * Runs three list tasks against local sites. Rss binds the fixed SeedPort and serves one feed at
 * /rss.xml and a changed copy at every other path. Its task mixes a typed feed with one picked in
 * the server-info dialog, and the saved rows are checked for the keyword rule and the feed's
 * fields. Pages runs RunArticles on a three-link page to check the title rule. ExportImport writes
 * site lists to TXT and OPML through the program's file dialogs and reads them back, the OPML a
 * second time from a local server that returns the written file.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// xUnit runs the tests of one collection one after another, so the fixed SeedPort is not bound
	/// twice at once.
	/// </summary>
	[Collection("SeedPort")]
	public class WebPagesTests
	{
		[Fact] public void RssList() { ProgramFolder.Run(typeof(WebPagesTests), nameof(Rss)); }
		[Fact] public void PageList() { ProgramFolder.Run(typeof(WebPagesTests), nameof(Pages)); }
		[Fact] public void ListExportImportTxtOpml() { ProgramFolder.Run(typeof(WebPagesTests), nameof(ExportImport)); }

		/// <summary>
		/// Of the three items, the first holds the keyword in its description and the third in its
		/// title; only the first has an author and a date.
		/// </summary>
		const string Feed = "<?xml version=\"1.0\" encoding=\"utf-8\"?><rss version=\"2.0\"><channel><title>本机新闻</title>"
			+ "<item><title>今日要闻</title><link>http://127.0.0.1:8733/n/1.html</link><description>经济增长加快</description><author>记者甲</author><pubDate>Mon, 07 Dec 2026 08:00:00 GMT</pubDate></item>"
			+ "<item><title>体育</title><link>http://127.0.0.1:8733/n/2.html</link><description>比赛结果</description></item>"
			+ "<item><title>经济观察</title><link>http://127.0.0.1:8733/n/3.html</link><description>本周要点</description></item>"
			+ "</channel></rss>";

		/// <summary>
		/// An RSS list with the server's local channel picked from its site groups and one feed typed
		/// in: items whose title or text holds the keyword are saved with the feed's author and date.
		/// </summary>
		public static void Rss()
		{
			// Any path other than /rss.xml, such as /more.xml, gets the copy with /m/ links and
			// another channel title, so the two feeds' items differ by URL.
			using (new LocalServer(ctx => TaskWindow.Reply(ctx, ctx.Request.Url.AbsolutePath == "/rss.xml" ? Feed : Feed.Replace("/n/", "/m/").Replace("本机新闻", "又一频道")), TaskWindow.SeedPort))
			{
				MainForm frm = MainWindow.Open();
				TaskWindow.PickResource(frm, 2);
				Assert.Empty(TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					Dialogs.SetText(dlg, "txtName", "经济频道");
					Dialogs.SetText(dlg, "txtKeyword", "经济");
					Dialogs.SetText(dlg, "txtSiteName", "又一频道");
					Dialogs.SetText(dlg, "txtSiteUrl", "http://127.0.0.1:8733/more.xml");
					Dialogs.Click(dlg, "picAdd");
					// The server-info dialog is answered by the last step, which checks site group
					// 1101; that adds rss.xml after the typed more.xml.
					Dialogs.Click(dlg, "pictureGetServerInfo");
					Assert.Equal(new[] { "http://127.0.0.1:8733/more.xml", "http://127.0.0.1:8733/rss.xml" }, ((ListView)dlg.Controls.Find("listViewSite", true)[0]).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());
					Dialogs.Click(dlg, "picExcute");
				}, server => { TaskWindow.Check(server, "treeView1", 1101); Dialogs.Click(server, "picOK"); }));
				TaskObject task = TaskWindow.Manager(frm).NowTask;
				TaskWindow.WaitEnd(task);

				DataTable rows = Schedule.DBOData.ExecuteSqlToDataTable("select * from TaskData where TaskID=" + task.TBID + " order by Url");
				// Ordered by Url, /m/ comes before /n/, and each feed keeps items 1 and 3; Rows[2]
				// is the first item of /rss.xml, the one with author and date.
				Assert.Equal(new[] { "http://127.0.0.1:8733/m/1.html", "http://127.0.0.1:8733/m/3.html", "http://127.0.0.1:8733/n/1.html", "http://127.0.0.1:8733/n/3.html" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["Url"]).ToArray());
				Assert.Equal("记者甲", rows.Rows[2]["Source"]);
				Assert.Contains("经济增长加快", (string)rows.Rows[2]["Abstract"]);
				Assert.Equal(2026, System.Convert.ToDateTime(rows.Rows[2]["PubDate"]).Year);
			}
		}

		/// <summary>
		/// A page list: the links of the page whose titles are longer than 5 and hold the keyword.
		/// </summary>
		public static void Pages()
		{
			// Only a.html is kept: 经济简讯 holds the keyword but has only 4 characters, and 体育新闻报道全文
			// is long enough but lacks the keyword.
			using (LocalServer server = new LocalServer(ctx => TaskWindow.Reply(ctx, "<html><body><a href=\"/a.html\">经济形势分析报告</a> <a href=\"/b.html\">经济简讯</a> <a href=\"/c.html\">体育新闻报道全文</a></body></html>")))
			{
				MainForm frm = MainWindow.Open();
				TaskObject task = ResultPageTests.RunArticles(frm, server);
				DataTable rows = Schedule.DBOData.ExecuteSqlToDataTable("select * from TaskData where TaskID=" + task.TBID);
				Assert.Single(rows.Rows);
				Assert.Equal(server.Url + "a.html", rows.Rows[0]["Url"]);
				// Source is the site name that RunArticles typed.
				Assert.Equal("本机", rows.Rows[0]["Source"]);
			}
		}

		/// <summary>
		/// Answers the program's file dialog with the path.
		/// </summary>
		static void File(Form dialog, string path)
		{
			// The file name box is the combo box nearest in height to the label reading "File
			// name:", so this depends on the dialog's English texts.
			Label label = dialog.Controls.OfType<Label>().First(l => l.Text == "File name:");
			dialog.Controls.OfType<ComboBox>().OrderBy(c => System.Math.Abs(c.Top - label.Top)).First().Text = path;
			dialog.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
		}

		static string[] Urls(Form dlg)
		{
			// Each entry is the list's name column and URL column joined by a space.
			return ((ListView)dlg.Controls.Find("listViewSite", true)[0]).Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text).ToArray();
		}

		/// <summary>
		/// A page list exported to a TXT file and read back; an RSS list exported to OPML and read back
		/// through the OPML import from the file and from an address.
		/// </summary>
		public static void ExportImport()
		{
			string txt = Application.StartupPath + "/list.txt", opml = Application.StartupPath + "/list.opml";
			// The server reads the OPML file on every request, so it returns whatever the export
			// wrote, whatever path is asked.
			using (LocalServer server = new LocalServer(ctx => TaskWindow.Reply(ctx, System.IO.File.ReadAllText(opml))))
			{
				MainForm frm = MainWindow.Open();
				TaskWindow.PickResource(frm, 4);
				Assert.Equal(new[] { "导出成功！" }, TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					Dialogs.SetText(dlg, "txtName", "网页表");
					foreach (string name in new[] { "甲站", "乙站" })
					{
						Dialogs.SetText(dlg, "txtSiteName", name);
						Dialogs.SetText(dlg, "txtSiteUrl", "127.0.0.1/" + name);
						Dialogs.Click(dlg, "picAdd");
					}
					// Export opens the save dialog answered by the second step, Clear empties the
					// list and Import opens the dialog answered by the third.
					Dialogs.Click(dlg, "picExport");
					Dialogs.Click(dlg, "picClear");
					Assert.Empty(Urls(dlg));
					Dialogs.Click(dlg, "picImport");
					Assert.Equal(new[] { "甲站 http://127.0.0.1/甲站", "乙站 http://127.0.0.1/乙站" }, Urls(dlg));
					Dialogs.Click(dlg, "picCancel");
				}, save => File(save, txt), open => File(open, txt)));
				// The TXT file holds the task name on its first line, then one site per line with
				// the name and URL separated by a tab.
				Assert.Equal(new[] { "网页表", "甲站\thttp://127.0.0.1/甲站", "乙站\thttp://127.0.0.1/乙站" }, System.IO.File.ReadAllLines(txt));

				TaskWindow.PickResource(frm, 2);
				// One message comes from the export and one from each of the two OPML imports,
				// each reading 2 sites.
				Assert.Equal(new[] { "导出成功！", "共读取到2个网站！", "共读取到2个网站！" }, TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					// The ampersand, angle brackets and query string check the XML escaping of the
					// OPML, asserted at the end.
					Dialogs.SetText(dlg, "txtName", "频道 & 表");
					Dialogs.SetText(dlg, "txtSiteName", "<甲>");
					Dialogs.SetText(dlg, "txtSiteUrl", "http://127.0.0.1/a.xml?x=1&y=2");
					Dialogs.Click(dlg, "picAdd");
					Dialogs.SetText(dlg, "txtSiteName", "乙");
					Dialogs.SetText(dlg, "txtSiteUrl", "http://127.0.0.1/b.xml");
					Dialogs.Click(dlg, "picAdd");
					Dialogs.Click(dlg, "picExport");
					Dialogs.Click(dlg, "picClear");
					Dialogs.Click(dlg, "picImport");
					Assert.Equal(new[] { "<甲> http://127.0.0.1/a.xml?x=1&y=2", "乙 http://127.0.0.1/b.xml" }, Urls(dlg));
					Dialogs.Click(dlg, "picClear");
					Dialogs.Click(dlg, "picImport");
					Assert.Equal(new[] { "<甲> http://127.0.0.1/a.xml?x=1&y=2", "乙 http://127.0.0.1/b.xml" }, Urls(dlg));
					Dialogs.Click(dlg, "picCancel");
				}, save => File(save, opml), import =>
				{
					Dialogs.SetText(import, "txtPath", opml);
					// picParse reads the file and picSel picks its entries before picOK adds them
					// to the list.
					Dialogs.Click(import, "picParse");
					Dialogs.Click(import, "picSel");
					Dialogs.Click(import, "picOK");
				}, import =>
				{
					// The second import reads the same OPML through the server, which answers
					// feeds.opml with the written file.
					Dialogs.SetText(import, "txtPath", server.Url + "feeds.opml");
					Dialogs.Click(import, "picParse");
					Dialogs.Click(import, "picSel");
					Dialogs.Click(import, "picOK");
				}));
				Assert.Contains("<outline title=\"&lt;甲&gt;\" xmlUrl=\"http://127.0.0.1/a.xml?x=1&amp;y=2\"/>", System.IO.File.ReadAllText(opml));
			}
		}
	}
}
