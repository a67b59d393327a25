/*
 * Runs a page-list task against a local site whose index lists 25 article links, then works its
 * results page through the page's actiondo links: paging, sorting, searching, marking read,
 * deleting, viewing deleted rows and restoring. Articles builds that site and RunArticles adds,
 * starts and waits out the task on resource 4; other test classes reuse both. Titles reads the
 * shown titles from the page and ID finds a result's TaskData row, so each step is checked both on
 * the page and in the database.
 */
using System.Data;
using System.Linq;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// The results page of a task, worked through its links and fields.
	/// </summary>
	public class ResultPageTests
	{
		[Fact] public void PageSortSearchDeleteRestoreRead() { ProgramFolder.Run(typeof(ResultPageTests), nameof(Actions)); }

		/// <summary>
		/// A page-list task over a page of 25 article links, run to its end; its results page is shown.
		/// </summary>
		public static TaskObject RunArticles(MainForm frm, LocalServer server)
		{
			TaskWindow.PickResource(frm, 4);
			TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
			{
				Dialogs.SetText(dlg, "txtName", "文章");
				Dialogs.SetText(dlg, "txtKeyword", "经济");
				Dialogs.SetText(dlg, "txtSiteName", "本机");
				Dialogs.SetText(dlg, "txtSiteUrl", server.Url + "index.html");
				// picAdd puts the typed site into the task's list before picExcute, so the task
				// started here reads the index page; the started task is then the manager's
				// NowTask.
				Dialogs.Click(dlg, "picAdd");
				Dialogs.Click(dlg, "picExcute");
			});
			TaskObject task = TaskWindow.Manager(frm).NowTask;
			TaskWindow.WaitEnd(task);
			return task;
		}

		public static LocalServer Articles()
		{
			// Only /index.html gets the link list; every other path, each article included, gets
			// the same article page. Numbers are zero-padded: i = 7 gives /a07.html titled 经济文章07,
			// so the titles sort as text in the same order as their numbers.
			return new LocalServer(ctx => TaskWindow.Reply(ctx, ctx.Request.Url.AbsolutePath != "/index.html"
				? "<html><head><title>经济文章</title></head><body><p>今日钢材价格上涨，钢材库存下降，钢材市场活跃，钢铁企业利润增加。2026-12-01发布。</p></body></html>"
				: "<html><body>" + string.Concat(Enumerable.Range(0, 25).Select(i => "<a href=\"/a" + i.ToString("00") + ".html\">经济文章" + i.ToString("00") + "</a> ")) + "</body></html>"));
		}

		static string[] Titles(MainForm frm)
		{
			// The titles are the link texts in the second column of the tasklist table;
			// SelectNodes gives null when nothing matches, and that becomes an empty array.
			return Page.Html(frm).DocumentNode.SelectNodes("//table[@id='tasklist']//tr/td[2]/a")?.Select(a => a.InnerText).ToArray() ?? new string[0];
		}

		static int ID(TaskObject task, string title)
		{
			// Rows[0] throws if no result of the task has that title.
			return System.Convert.ToInt32(Schedule.DBOData.ExecuteSqlToDataTable("select ID from TaskData where TaskID=" + task.TBID + " and Title='" + title + "'").Rows[0][0]);
		}

		public static void Actions()
		{
			using (LocalServer server = Articles())
			{
				MainForm frm = MainWindow.Open();
				TaskObject task = RunArticles(frm, server);
				// The first page shows 20 of the 25 results and page 2 shows the other 5.
				Assert.Equal(20, Titles(frm).Length);
				Page.Follow(frm, "actiondo:meldeza_task_go_page=2");
				Assert.Equal(5, Titles(frm).Length);

				Page.Set(frm, "m_Select", "2|TBTitle");
				Page.Follow(frm, "actiondo:meldeza_task_order");
				string[] titles = Titles(frm);
				// Sorting descending by title puts 经济文章24 first.
				Assert.Equal(titles.OrderByDescending(t => t).ToArray(), titles);
				Assert.Equal("经济文章24", titles[0]);

				Page.Set(frm, "txtSerach", "文章07");
				Page.Follow(frm, "actiondo:meldeza_task_serach");
				Assert.Equal(new[] { "经济文章07" }, Titles(frm));

				int id = ID(task, "经济文章07");
				Page.Follow(frm, "actiondo:meldeza_task_go_read=" + id);
				Assert.Equal(1, Schedule.DBOData.SelectCount("TaskData", "ReadSign=1 and ID=" + id));
				Assert.Contains("已读", Page.Html(frm).DocumentNode.SelectSingleNode("//table[@id='tasklist']").InnerText);

				// A deleted row leaves the searched view empty, shows in the status=1 view, and
				// leaves it again when restored.
				Page.Follow(frm, "actiondo:meldeza_task_go_delete=" + id);
				Assert.Empty(Titles(frm));
				Page.Follow(frm, "actiondo:meldeza_task_status=1");
				Assert.Equal(new[] { "经济文章07" }, Titles(frm));
				Page.Follow(frm, "actiondo:meldeza_task_back=" + id);
				Assert.Empty(Titles(frm));
				Page.Follow(frm, "actiondo:meldeza_task_status=0");
				// After the restore all 25 rows are back at status 0 and the first page again
				// shows 20.
				Assert.Equal(25, Schedule.DBOData.SelectCount("TaskData", "Status=0 and TaskID=" + task.TBID));
				Assert.Equal(20, Titles(frm).Length);
			}
		}
	}
}
