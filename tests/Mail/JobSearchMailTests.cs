using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using SYRAVIO.Tests.Common;
using SYRAVIO.Tests.JobSearch;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using Xunit;

namespace SYRAVIO.Tests.Mail
{
	/// <summary>
	/// The job pages' mail commands: behind the licence gate the plug-in's login is refused, so the
	/// job-search service stays unavailable; after a passed login (set by the test) the seeker's own
	/// résumé mail goes to the employer through the mail server the licence server names.
	/// </summary>
	[Collection("Mailbox")]
	public class JobSearchMailTests
	{
		[Fact] public void JobListMailIsRefusedBehindTheGate() { ProgramFolder.Run(typeof(JobSearchMailTests), nameof(JobListMail)); }
		[Fact] public void ResumeIsMailedToTheEmployer() { ProgramFolder.Run(typeof(JobSearchMailTests), nameof(ResumeMail)); }

		public static void JobListMail()
		{
			MainForm frm = MainWindow.Open();
			Assert.Equal(new[] { "职位搜索服务不可用！" }, Dialogs.Run(() => Page.Go(frm, "actiondo:meldeza_task_go_sendmail=101,102")));
		}
	
		public static void ResumeMail()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				// the user's SN (set by JobSearchWindow) is its mail account; the mail server and
				// password come with a passed licence check (AllSetting.MailSet, MailPwd), set here
				MainForm frm = JobSearchWindow.Open(server);
				typeof(AllSetting).GetField("_MailSet", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(frm.m_Setting, "本机|localhost|localhost|25|DalvoLin");
				typeof(AllSetting).GetField("_MailPwd", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(frm.m_Setting, MailServer.Password);
				MailServer.Clear();
				JobSearchWindowTests.SendJobList(frm, server);
				JobSearchWindowTests.Check(frm, "105^实施顾问^sql");
				// a .txt attachment in a folder whose name has a dot
				string note = Path.Combine(Directory.CreateDirectory(Path.Combine(Application.StartupPath, "v1.0")).FullName, "附言.txt");
				File.WriteAllText(note, "附言");
				Page.Set(frm, "uploadfile", note);
				Assert.Equal(new[] { "邮件发送成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_task_go_sendmailsumbit")));
				// the employer (its address on this machine) and the sender get it
				MimeKit.MimeMessage copy = MailServer.Wait(1).First(m => m.Subject == "王芳 的应聘简历");
				Assert.Contains("syravio+hr@localhost", copy.To.ToString());
				Assert.Contains("两年软件实施经验", copy.HtmlBody ?? copy.TextBody);
				Assert.Single(copy.Attachments);
			}
		}
	}
}
