using System;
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
	/// Automatic runs: the schedule of a task (its settings dialog), the search manager's timer that
	/// starts it, the processing and saving of its results; and the rule of the next run time.
	/// </summary>
	public class ScheduleTests
	{
		[Fact] public void AutomaticRunProcessesAndSaves() { ProgramFolder.Run(typeof(ScheduleTests), nameof(AutoRun)); }

		/// <summary>
		/// A page task set to run every minute, with its results processed and saved into the root
		/// folder 我的资料库 with a tag: it is started by the timer (it never ran), and its next run is
		/// a minute after. Its settings dialog opened again shows that folder and is accepted.
		/// </summary>
		public static void AutoRun()
		{
			using (LocalServer server = ResultPageTests.Articles())
			{
				MainForm frm = MainWindow.Open();
				TaskWindow.PickResource(frm, 4);
				Assert.Empty(TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
				{
					Dialogs.SetText(dlg, "txtName", "定时");
					Dialogs.SetText(dlg, "txtKeyword", "经济文章01");
					Dialogs.SetText(dlg, "txtSiteName", "本机");
					Dialogs.SetText(dlg, "txtSiteUrl", server.Url + "index.html");
					Dialogs.Click(dlg, "picAdd");
					Dialogs.Click(dlg, "picSetting");
					Dialogs.Click(dlg, "picOK");
				}, auto =>
				{
					Control group = auto.Controls.Find("grpExecutSetting", true)[0];
					group.Controls.OfType<RadioButton>().First(r => (string)r.Tag == "3").Checked = true;
					ComboBox[] combos = group.Controls.OfType<ComboBox>().ToArray();
					combos[4].SelectedIndex = 0;
					combos[5].SelectedIndex = 1;
					((CheckBox)auto.Controls.Find("chkAutoDispose", true)[0]).Checked = true;
					((CheckBox)auto.Controls.Find("chkAutoSave", true)[0]).Checked = true;
					Dialogs.SetText(auto, "txtOtherTag", "自动");
					Dialogs.Click(auto, "picBrowse");
					Dialogs.Click(auto, "picOK");
				}, dir =>
				{
					TreeView dirs = (TreeView)dir.Controls.Find("treeViewDir", true)[0];
					dirs.SelectedNode = Common.Library.Find(dirs, "我的资料库");
					Dialogs.Click(dir, "picOK");
				}));
				TaskObject task = TaskWindow.Manager(frm).NowTask;
				Assert.Equal("I\n0\n1", task.TBAutoSearch);
				TaskWindow.Until(() => Schedule.DBOData.SelectCount("DataTable", "1=1") > 0);
				TaskWindow.WaitEnd(task);
				Assert.Equal(task.TBLastExecuteTime.AddMinutes(1), task.ExecuteTime);
				Assert.True(DateTime.Now - task.TBLastExecuteTime < TimeSpan.FromSeconds(40));

				DataTable saved = Schedule.DBOData.ExecuteSqlToDataTable("select d.Title, d.DirectoryID, d.[Desc] from DataTable d");
				Assert.Single(saved.Rows);
				Assert.Equal("经济文章01", saved.Rows[0]["Title"]);
				Assert.Equal(0, Convert.ToInt32(saved.Rows[0]["DirectoryID"]));
				Assert.Contains("钢材", (string)saved.Rows[0]["Desc"]);
				Assert.Equal(1, Schedule.DBOData.SelectCount("Tags", "Name='自动'"));

				Assert.Empty(TaskWindow.Command(frm, MenuID.TaskModify, dlg =>
				{
					Dialogs.Click(dlg, "picSetting");
					Dialogs.Click(dlg, "picOK");
				}, auto =>
				{
					Assert.Equal("我的资料库", auto.Controls.Find("txtSavePath", true)[0].Text);
					Dialogs.Click(auto, "picOK");
				}));
				Assert.EndsWith("|0|自动", task.TBAutoSave);
			}
		}

		[Fact]
		public void NextRunTime()
		{
			DateTime now = DateTime.Now;
			Assert.Equal(DateTime.MaxValue, AutoExecuteSetting.GetNextTime(now, ""));
			DateTime last = now.AddMinutes(-10);
			Assert.Equal(last.AddMinutes(90), AutoExecuteSetting.GetNextTime(last, "I\n1\n30"));

			// daily at H:M: today if still to come (23:59), else tomorrow (0:00); a day missed runs now
			Assert.Equal(now.Date.AddHours(23).AddMinutes(59), AutoExecuteSetting.GetNextTime(now.AddHours(-1), "D\n23\n59"));
			Assert.Equal(now.Date.AddDays(1), AutoExecuteSetting.GetNextTime(now.AddHours(-1), "D\n0\n0"));
			Assert.True(AutoExecuteSetting.GetNextTime(now.AddDays(-1).AddMinutes(-1), "D\n0\n0") <= DateTime.Now);

			// weekly (day 0 = Sunday, half hours): the coming one; a run missed for a week runs now
			int today = (int)now.DayOfWeek;
			DateTime week = AutoExecuteSetting.GetNextTime(now.AddHours(-1), "W\n" + (today + 2) % 7 + "\n17");
			Assert.Equal(now.Date.AddDays(2).AddHours(8.5), week);
			Assert.True(AutoExecuteSetting.GetNextTime(now.AddDays(-7).AddMinutes(-1), "W\n" + today + "\n0") <= DateTime.Now);
		}
	}
}
