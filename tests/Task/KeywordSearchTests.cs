using System.Collections.Generic;
using System.Data;
using System.Linq;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// Keyword search by the seed rules against the local search engines on the seed port (the
	/// classes that serve it are in one collection, so they do not run at the same time).
	/// </summary>
	[Collection("SeedPort")]
	public class KeywordSearchTests
	{
		[Fact] public void SearchByRules() { ProgramFolder.Run(typeof(KeywordSearchTests), nameof(Search)); }
		[Fact] public void RulePagingAndRepeatedResults() { ProgramFolder.Run(typeof(KeywordSearchTests), nameof(PagingRepeat)); }

		/// <summary>
		/// A task on the free engines: two pages of each engine are read, the results whose titles hold
		/// the keyword are saved with falling scores, and the results page lists them.
		/// </summary>
		public static void Search()
		{
			using (TaskWindow.SearchEngines())
			{
				MainForm frm = MainWindow.Open();
				// a rule of the group that cannot be read is left out, and the task still ends
				VALBETOR.Setting.Schedule.DBOData.ExecuteSql("insert into Rule(ID, SiteGroupID, Content) values(2999, 1001, '')");
				TaskWindow.PickResource(frm, 1);
				Assert.Empty(TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					Dialogs.SetText(dlg, "txtName", "经济新闻");
					Dialogs.SetText(dlg, "txtKeyword", "经济");
					TaskWindow.Check(dlg, "treeViewSites", 1001);
					Dialogs.Click(dlg, "picOK");
				}));
				TaskObject task = TaskWindow.Manager(frm).NowTask;
				Assert.Equal("经济新闻", task.TBName);
				TaskWindow.Command(frm, MenuID.TaskExecute);
				TaskWindow.WaitEnd(task);

				DataTable rows = Schedule_Rows(task.TBID);
				// 2 engines x 2 pages x 3 results with the keyword in the title
				Assert.Equal(12, rows.Rows.Count);
				Assert.Contains(rows.Rows.Cast<DataRow>(), r => (string)r["Title"] == "经济第2页结果0" && (string)r["Url"] == "http://127.0.0.1:8733/a/0-2.html" && (string)r["Abstract"] == "经济的摘要0");
				Assert.Contains(rows.Rows.Cast<DataRow>(), r => (string)r["Title"] == "经济乙10号2" && (string)r["Source"] == "本机搜索乙");
				// the score falls with the rank on the engine (over its pages), rises with its reliability
				string[] ranked = rows.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).ToArray();
				Assert.Equal(new[] { "经济第1页结果0", "经济第1页结果1", "经济第1页结果2", "经济乙0号0" }, ranked.Take(4));
				Assert.True(System.Array.IndexOf(ranked, "经济第1页结果2") < System.Array.IndexOf(ranked, "经济第2页结果0"));
				Assert.Equal("经济乙10号2", ranked.Last());
				string[] links = Page.Links(frm);
				Assert.Contains("http://127.0.0.1:8733/a/0-1.html", links);
			}
		}

		/// <summary>
		/// A rule reads its pages up to the resource's page count (2) and stops at a page without
		/// results; a second run saves no result twice, and the page then marks none as new.
		/// </summary>
		public static void PagingRepeat()
		{
			List<string> asked = new List<string>();
			using (TaskWindow.SearchEngines(asked, true))
			{
				MainForm frm = MainWindow.Open();
				TaskWindow.PickResource(frm, 1);
				TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					Dialogs.SetText(dlg, "txtName", "翻页");
					Dialogs.SetText(dlg, "txtKeyword", "经济");
					TaskWindow.Check(dlg, "treeViewSites", 1001);
					Dialogs.Click(dlg, "picExcute");
				});
				TaskObject task = TaskWindow.Manager(frm).NowTask;
				TaskWindow.WaitEnd(task);
				string q = "q=%be%ad%bc%c3";
				lock (asked)
					Assert.Equal(new[] { "/find?kw=%be%ad%bc%c3&start=0", "/search?" + q + "&p=1", "/search?" + q + "&p=2" }, asked.OrderBy(a => a).ToArray());
				Assert.Equal(6, Schedule_Rows(task.TBID).Rows.Count);
				Assert.Contains("新", Page.Html(frm).DocumentNode.SelectSingleNode("//table[@id='tasklist']").InnerText);

				TaskWindow.Command(frm, MenuID.TaskExecute);
				TaskWindow.WaitEnd(task);
				Assert.Equal(6, Schedule_Rows(task.TBID).Rows.Count);
				Assert.Equal(2, task.TBSearchIndex);
				string list = Page.Html(frm).DocumentNode.SelectSingleNode("//table[@id='tasklist']").InnerText;
				Assert.Contains("经济第2页结果1", list);
				Assert.DoesNotContain("新", list);
			}
		}

		static DataTable Schedule_Rows(int taskID)
		{
			return VALBETOR.Setting.Schedule.DBOData.ExecuteSqlToDataTable("select * from TaskData where TaskID=" + taskID + " order by Score desc");
		}
	}
}
