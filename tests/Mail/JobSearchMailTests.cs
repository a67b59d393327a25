using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.UI;
using Xunit;

namespace SYRAVIO.Tests.Mail
{
	/// <summary>
	/// The job pages' mail commands behind the licence gate: the plug-in's login is refused, so the
	/// job-search service stays unavailable.
	/// </summary>
	public class JobSearchMailTests
	{
		[Fact] public void JobListMailIsRefusedBehindTheGate() { ProgramFolder.Run(typeof(JobSearchMailTests), nameof(JobListMail)); }

		public static void JobListMail()
		{
			MainForm frm = MainWindow.Open();
			Assert.Equal(new[] { "职位搜索服务不可用！" }, Dialogs.Run(() => Page.Go(frm, "actiondo:meldeza_task_go_sendmail=101,102")));
		}
	}
}
