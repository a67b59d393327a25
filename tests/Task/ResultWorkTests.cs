/*
 * Uses the ResultPageTests site and task run, then works on one result at a time through actiondo
 * links on the results page. Save follows the update link, answers the folder dialog with the root
 * folder and checks the row written to DataTable. A second save of the same result is refused.
 * Extract follows the dis link, polls the status bar, then reads the keywords, abstract, content
 * and date stored back into that result's TaskData row. ID and SaveTo are the helpers both use.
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
	/// Work on a task's results from its page: saving them into the library, extracting their
	/// keywords and abstracts.
	/// </summary>
	public class ResultWorkTests
	{
		[Fact] public void SaveResultsIntoLibrary() { ProgramFolder.Run(typeof(ResultWorkTests), nameof(Save)); }
		[Fact] public void ExtractKeywordsAndAbstract() { ProgramFolder.Run(typeof(ResultWorkTests), nameof(Extract)); }

		static int ID(TaskObject task, string title)
		{
			return System.Convert.ToInt32(Schedule.DBOData.ExecuteSqlToDataTable("select ID from TaskData where TaskID=" + task.TBID + " and Title='" + title + "'").Rows[0][0]);
		}

		static string[] SaveTo(MainForm frm, string href, string folder)
		{
			// Dialogs.Run follows the link and answers the folder dialog; the strings it returns
			// are the messages shown along the way, which Save compares.
			return Dialogs.Run(() => Page.Follow(frm, href), dlg =>
			{
				TreeView dirs = (TreeView)dlg.Controls.Find("treeViewDir", true)[0];
				dirs.SelectedNode = Common.Library.Find(dirs, folder);
				Dialogs.Click(dlg, "picOK");
			}).ToArray();
		}

		public static void Save()
		{
			using (LocalServer server = ResultPageTests.Articles())
			{
				MainForm frm = MainWindow.Open();
				TaskObject task = ResultPageTests.RunArticles(frm, server);
				int id = ID(task, "经济文章03");
				// The first save writes exactly one row holding the result's title and its article
				// URL; DirectoryID 0 is the root folder chosen.
				Assert.Equal(new[] { "信息添加成功！" }, SaveTo(frm, "actiondo:meldeza_task_update=" + id, "我的资料库"));
				DataTable saved = Schedule.DBOData.ExecuteSqlToDataTable("select * from DataTable");
				Assert.Single(saved.Rows);
				Assert.Equal("经济文章03", saved.Rows[0]["Title"]);
				Assert.Equal(server.Url + "a03.html", saved.Rows[0]["URL"]);
				Assert.Equal(0, System.Convert.ToInt32(saved.Rows[0]["DirectoryID"]));
				// Saving the same title and URL into the same folder again gives a different
				// message.
				Assert.Equal(new[] { "该目录中已有相同标题和网址的信息！" }, SaveTo(frm, "actiondo:meldeza_task_update=" + id, "我的资料库"));
			}
		}

		/// <summary>
		/// The chosen result's page is read again and its keywords, abstract, text and date stored with
		/// the result; the status bar counts the work.
		/// </summary>
		public static void Extract()
		{
			using (LocalServer server = ResultPageTests.Articles())
			{
				MainForm frm = MainWindow.Open();
				TaskObject task = ResultPageTests.RunArticles(frm, server);
				int id = ID(task, "经济文章05");
				Page.Follow(frm, "actiondo:meldeza_task_go_dis=" + id);
				StatusBar bar = ProgramFolder.Field<StatusBar>(frm, "statusBar1");
				// The test polls the window until panel 3 reads 1 before it reads the row, and
				// panel 1 must then hold the finished text.
				TaskWindow.Until(() => bar.Panels[3].Text == "1");
				Assert.Equal("处理完成", bar.Panels[1].Text);
				DataRow row = Schedule.DBOData.ExecuteSqlToDataTable("select * from TaskData where ID=" + id).Rows[0];
				Assert.StartsWith("钢材,", (string)row["Keywords"]);
				Assert.Contains("钢材价格上涨", (string)row["Abstract"]);
				Assert.Contains("钢铁企业利润增加", (string)row["Content"]);
				// PubDate comes from the date written in the article's paragraph.
				Assert.Equal(new System.DateTime(2026, 12, 1), System.Convert.ToDateTime(row["PubDate"]));
				// No other result of the run gets non-empty keywords, so the work touched only the
				// chosen row.
				Assert.Equal(0, Schedule.DBOData.SelectCount("TaskData", "Keywords<>'' and ID<>" + id));
			}
		}
	}
}
