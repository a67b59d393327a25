/*
 * Drives a crawl task through the main window against a LocalServer that serves a small site from
 * a path-to-body map. It records every path requested. It then checks which link titles were saved
 * to TaskData and which pages were fetched. CrawlSite hands the static Crawl method to
 * ProgramFolder.Run.
 */
using System.Collections.Generic;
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
	public class CrawlTests
	{
		[Fact] public void CrawlSite() { ProgramFolder.Run(typeof(CrawlTests), nameof(Crawl)); }

		/// <summary>
		/// A crawl of depth 2 from /site/index.html: the start page's links are followed, those of the
		/// pages one level down are not; links are saved only when their titles are 4..20 long and
		/// they lie under the start page's folder.
		/// </summary>
		public static void Crawl()
		{
			// Server callbacks add to this list, so each access takes its lock.
			List<string> asked = new List<string>();
			// From the start page, 经济 is too short, about.html lacks the keyword, and
			// /other/x.html lies outside /site/. Only 经济要闻列表 is kept from it. The two article
			// links come from list.html.
			Dictionary<string, string> site = new Dictionary<string, string>
			{
				{ "/site/index.html", "<a href=\"list.html\">经济要闻列表</a> <a href=\"short.html\">经济</a> <a href=\"/other/x.html\">外站经济报道</a> <a href=\"about.html\">关于本站的介绍</a>" },
				{ "/site/list.html", "<a href=\"a1.html\">经济新闻第一篇</a> <a href=\"/site/a2.html\">经济新闻第二篇</a>" },
				{ "/site/a1.html", "<a href=\"deep.html\">经济深层的页面</a>" },
			};
			using (LocalServer server = new LocalServer(ctx =>
			{
				lock (asked) asked.Add(ctx.Request.Url.AbsolutePath);
				string body;
				// An unknown path leaves body null, which concatenates as an empty page.
				site.TryGetValue(ctx.Request.Url.AbsolutePath, out body);
				TaskWindow.Reply(ctx, "<html><body>" + body + "</body></html>");
			}))
			{
				MainForm frm = MainWindow.Open();
				TaskWindow.PickResource(frm, 3);
				// Assert.Empty requires that no message was shown while the dialog was filled and
				// run.
				Assert.Empty(TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					Dialogs.SetText(dlg, "txtName", "本站经济");
					Dialogs.SetText(dlg, "txtKeyword", "经济");
					// an address with an anchor: the page itself is crawled
					Dialogs.SetText(dlg, "txtAddress", server.Url + "site/index.html#top");
					Assert.Equal("2", dlg.Controls.Find("txtLevel", true)[0].Text);
					Control dispose = dlg.Controls.Find("grpDisposeCondition", true)[0];
					((CheckBox)dispose.Controls.Find("chkTitleLength", false)[0]).Checked = true;
					ConTitleCondition condition = ProgramFolder.Field<ConTitleCondition>(dlg, "m_TitleConditionDispose");
					condition.TxtMinValue.Text = "4";
					condition.TxtMaxValue.Text = "20";
					((CheckBox)dispose.Controls.Find("chkOnlyInSite", false)[0]).Checked = true;
					Dialogs.Click(dlg, "picExcute");
				}));
				TaskObject task = TaskWindow.Manager(frm).NowTask;
				TaskWindow.WaitEnd(task);

				// Sorted by title, the first row is 经济新闻第一篇, whose relative link resolves against
				// list.html to /site/a1.html.
				DataTable rows = Schedule.DBOData.ExecuteSqlToDataTable("select Title, Url from TaskData where TaskID=" + task.TBID + " order by Title");
				Assert.Equal(new[] { "经济新闻第一篇", "经济新闻第二篇", "经济要闻列表" }, rows.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).ToArray());
				Assert.Equal(server.Url + "site/a1.html", rows.Rows[0]["Url"]);
				lock (asked)
				{
					Assert.Contains("/site/list.html", asked);
					// The outside page is fetched even though its link is not saved, and a1.html,
					// two levels down, never is.
					Assert.Contains("/other/x.html", asked);
					Assert.DoesNotContain("/site/a1.html", asked);
				}
				Assert.Contains(server.Url + "site/list.html", Page.Links(frm));
			}
		}
	}
}
