using System.Collections.Generic;
using System.Threading;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// Page-list tasks on a slow local site: stopping one task, stopping every search, and the task
	/// page refreshed while a task runs.
	/// </summary>
	public class RunStopTests
	{
		[Fact] public void StopOneAndAll() { ProgramFolder.Run(typeof(RunStopTests), nameof(Stop)); }
		[Fact] public void PageRefreshedWhileRunning() { ProgramFolder.Run(typeof(RunStopTests), nameof(Refresh)); }

		/// <summary>
		/// A site whose pages under /slow/ take 6 seconds (one request at a time); every page links one article.
		/// </summary>
		static LocalServer Site(List<string> asked)
		{
			return new LocalServer(ctx =>
			{
				lock (asked) asked.Add(ctx.Request.Url.AbsolutePath);
				if (ctx.Request.Url.AbsolutePath.StartsWith("/slow/"))
					Thread.Sleep(6000);
				TaskWindow.Reply(ctx, "<html><body><a href=\"" + ctx.Request.Url.AbsolutePath + ".a.html\">经济文章" + ctx.Request.Url.AbsolutePath + "</a></body></html>");
			});
		}

		static TaskObject NewPageTask(MainForm frm, string name, params string[] urls)
		{
			TaskWindow.Command(frm, MenuID.TaskAdd, dlg =>
			{
				Dialogs.SetText(dlg, "txtName", name);
				Dialogs.SetText(dlg, "txtKeyword", "经济");
				for (int i = 0; i < urls.Length; i++)
				{
					Dialogs.SetText(dlg, "txtSiteName", name + i);
					Dialogs.SetText(dlg, "txtSiteUrl", urls[i]);
					Dialogs.Click(dlg, "picAdd");
				}
				Dialogs.Click(dlg, "picExcute");
			});
			return TaskWindow.Manager(frm).NowTask;
		}

		public static void Stop()
		{
			List<string> asked = new List<string>();
			using (LocalServer server = Site(asked))
			{
				MainForm frm = MainWindow.Open();
				TaskWindow.PickResource(frm, 4);
				TaskObject first = NewPageTask(frm, "甲", server.Url + "slow/1", server.Url + "slow/2", server.Url + "slow/3");
				TaskObject second = NewPageTask(frm, "乙", server.Url + "slow/4", server.Url + "slow/5", server.Url + "slow/6");
				Assert.True(first.CanStop && second.CanStop);
				Assert.Equal(new[] { "此任务正在执行，不能再次执行！" }, TaskWindow.Command(frm, MenuID.TaskExecute));

				TaskWindow.Manager(frm).SetSelectTaskObj(first);
				TaskWindow.Command(frm, MenuID.TaskStop);
				TaskWindow.Until(() => first.IsExecuteEnd, 3);
				Assert.True(second.CanStop);

				TaskWindow.Command(frm, MenuID.TaskSearchStop);
				TaskWindow.Until(() => second.IsExecuteEnd, 8);
				Assert.Equal(0, Schedule.DBOData.SelectCount("TaskData", "TaskID=" + first.TBID));
				Thread.Sleep(3500);
				lock (asked) Assert.True(asked.Count < 6, string.Join(",", asked));

				// a stopped task runs again to its end
				TaskWindow.Manager(frm).SetSelectTaskObj(first);
				TaskWindow.Command(frm, MenuID.TaskExecute);
				Assert.True(first.CanStop);
			}
		}

		/// <summary>
		/// While a task runs, its waiting page gives way to its results page after the seconds of the
		/// display option, so the first results show before the end.
		/// </summary>
		public static void Refresh()
		{
			List<string> asked = new List<string>();
			using (LocalServer server = Site(asked))
			using (LocalServer fast = Site(asked))
			{
				MainForm frm = MainWindow.Open();
				Schedule.m_AllSetting.m_DataShowSetting.WaittoRefreshSeconds = 4;
				TaskWindow.PickResource(frm, 4);
				TaskObject task = NewPageTask(frm, "慢", fast.Url + "fast", server.Url + "slow/1", server.Url + "slow/2");
				Assert.Contains("waiting", Page.Document(frm).url);
				TaskWindow.Until(() => Page.Document(frm).url.Contains("TaskDataTemp"), 10);
				Assert.Contains("经济文章/fast", Page.Html(frm).DocumentNode.InnerText);
				Assert.True(task.CanStop);
				TaskWindow.WaitEnd(task);
				Assert.Contains(server.Url + "slow/2.a.html", Page.Links(frm));
			}
		}
	}
}
