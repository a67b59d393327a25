using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// Editing and deleting a task, and what of a task is kept for the next start of the window.
	/// </summary>
	public class TaskEditTests
	{
		[Fact] public void EditAndDeleteTask() { ProgramFolder.Run(typeof(TaskEditTests), nameof(EditDelete)); }
		[Fact] public void TasksKeptAcrossRestart() { ProgramFolder.Run(typeof(TaskEditTests), nameof(Kept)); }

		static TaskObject NewSearchTask(MainForm frm, string name)
		{
			TaskWindow.PickResource(frm, 1);
			TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
			{
				Dialogs.SetText(dlg, "txtName", name);
				Dialogs.SetText(dlg, "txtKeyword", "经济");
				TaskWindow.Check(dlg, "treeViewSites", 1001);
				Dialogs.Click(dlg, "picOK");
			});
			return TaskWindow.Manager(frm).NowTask;
		}

		/// <summary>
		/// The edit dialog shows the task as saved; the name must stay unique in the resource; a deleted
		/// task leaves no rows.
		/// </summary>
		public static void EditDelete()
		{
			MainForm frm = MainWindow.Open();
			TaskObject other = NewSearchTask(frm, "另一个");
			TaskObject task = NewSearchTask(frm, "经济新闻");
			Assert.Equal(new[] { "任务名称已经存在，请换一个名称！" }, TaskWindow.Command(frm, MenuID.TaskModify, dlg =>
			{
				Assert.Equal("经济新闻", dlg.Controls.Find("txtName", true)[0].Text);
				Assert.Equal("经济", dlg.Controls.Find("txtKeyword", true)[0].Text);
				Assert.True(((RadioButton)dlg.Controls.Find("radFilteTitle", true)[0]).Checked);
				Dialogs.SetText(dlg, "txtName", "另一个");
				Dialogs.Click(dlg, "picOK");
			}, dlg =>
			{
				Dialogs.SetText(dlg, "txtName", "金融新闻");
				Dialogs.SetText(dlg, "txtKeyword", "金融 银行");
				((RadioButton)dlg.Controls.Find("radFilteContent", true)[0]).Checked = true;
				Dialogs.Click(dlg, "picOK");
			}));
			DataRow row = Schedule.DBOData.ExecuteSqlToDataTable("select * from Task where ID=" + task.TBID).Rows[0];
			Assert.Equal("金融新闻", row["Name"]);
			Assert.Contains("Filter=1", (string)row["Condition"]);
			Assert.Equal("金融新闻", TaskWindow.Manager(frm).NowTask.TBName);
			Assert.Equal(2, EntityTask_Rules(task));

			Assert.Equal(new[] { "确定要删除选中的任务吗？" }, TaskWindow.Command(frm, MenuID.TaskDelete));
			Assert.Equal(0, Schedule.DBOData.SelectCount("Task", "ID=" + task.TBID));
			Assert.Equal(0, Schedule.DBOData.SelectCount("TaskWebSite", "TaskID=" + task.TBID));
			Assert.DoesNotContain(task, TaskWindow.Manager(frm).NowResource.AllTasks.Cast<object>());
			Assert.Contains(other, TaskWindow.Manager(frm).NowResource.AllTasks.Cast<object>());
		}

		static int EntityTask_Rules(TaskObject task)
		{
			return task.GetSelectedRule().Rows.Count;
		}

		/// <summary>
		/// A page task with a schedule, run once; its tasks are read again from the database as the
		/// next start reads them: name, keyword, sites, schedule, last run and its results.
		/// </summary>
		public static void Kept()
		{
			using (LocalServer server = ResultPageTests.Articles())
			{
				MainForm frm = MainWindow.Open();
				TaskObject task = ResultPageTests.RunArticles(frm, server);
				task.TBAutoSearch = "D\n8\n30";
				task.Update();

				EntityResource fresh = EntityResource.GetAllResourceFromDB().First(r => r.TBID == 4);
				TaskObject.GetAllTasks(fresh);
				TaskObject loaded = fresh.AllTasks.Cast<TaskObject>().Single();
				Assert.Equal(task.TBID, loaded.TBID);
				Assert.Equal("文章", loaded.TBName);
				Assert.Equal("经济", loaded.KeywordsText);
				Assert.Equal(server.Url + "index.html", loaded.GetSelectedWebSite().Rows[0]["Url"]);
				Assert.Equal("D\n8\n30", loaded.TBAutoSearch);
				Assert.Equal(1, loaded.TBSearchIndex);
				Assert.True(Math.Abs((loaded.TBLastExecuteTime - task.TBLastExecuteTime).TotalSeconds) < 1);
				Assert.Equal(task.ExecuteTime, loaded.ExecuteTime);
				Assert.True(loaded.CanExecute);
				Assert.Equal(25, Schedule.DBOData.SelectCount("TaskData", "TaskID=" + loaded.TBID));
			}
		}
	}
}
