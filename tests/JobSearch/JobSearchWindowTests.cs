using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using mshtml;
using SYRAVIO.Tests.Common;
using SYRAVIO.Tests.Task;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.JobSearch
{
	/// <summary>
	/// The job-search jobs of the main window after a passed login (set by the test, see
	/// JobSearchWindow), against the stand-in job server: the task made on the server's editor
	/// page, its run and job list, the job and company pages, the job list sent, résumés sent.
	/// </summary>
	public class JobSearchWindowTests
	{
		[Fact] public void NewTaskIsSavedAndRunOnTheServer() { ProgramFolder.Run(typeof(JobSearchWindowTests), nameof(SaveAndRun)); }
		[Fact] public void TaskNameTakenIsRefused() { ProgramFolder.Run(typeof(JobSearchWindowTests), nameof(NameTaken)); }
		[Fact] public void JobAndCompanyPagesFromTheJobList() { ProgramFolder.Run(typeof(JobSearchWindowTests), nameof(JobAndCompany)); }
		[Fact] public void JobListSentAndResumesToTheChosenEmployers() { ProgramFolder.Run(typeof(JobSearchWindowTests), nameof(SendResumes)); }
		[Fact] public void ResumeByOwnMailNeedsTheEmployersAddress() { ProgramFolder.Run(typeof(JobSearchWindowTests), nameof(NoAddress)); }

		/// <summary>
		/// A new task of the job-search resource: the server's editor page in a tab, its fields
		/// filled, then the page's save (submit "0") or save-and-search ("1") link followed.
		/// </summary>
		static string[] NewTask(MainForm frm, StubServerProcess server, string name, string submit, string keyword = "工程师", string type = "全职")
		{
			TaskWindow.PickResource(frm, 278);
			frm.ExecuteCommand((int)MenuID.TaskAdd);
			Assert.StartsWith(server.Url + "page/Search.aspx", Page.Browser(frm).LocationURL);
			Page.Set(frm, "searchtxt", name);
			Page.Set(frm, "keyword", keyword);
			Page.Set(frm, "TypeDrop1", type);
			return Dialogs.Run(() => Page.Follow(frm, server.Url + "page/Search.aspx?sn=" + frm.m_Setting.SN + "&SubmitType=" + submit)).ToArray();
		}

		public static void SaveAndRun()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				MainForm frm = JobSearchWindow.Open(server);
				Assert.Empty(NewTask(frm, server, "北京全职", "1"));

				TaskObject task = TaskWindow.Manager(frm).NowTask;
				Assert.Equal("北京全职", task.TBName);
				Assert.Equal("工程师", task.KeywordsText);
				Assert.StartsWith("city=^&industry=&position=^&jobtype=全职&releasetime=-不限-&sIndex=1&", task.TBCondition);
				Assert.False(task.IsNew);
				// saved and run: the server's job list in the task's tab
				Assert.StartsWith(server.Url + "page/SearchResult.aspx", Page.Browser(frm).LocationURL);
				Assert.Equal(new[] { "101", "102" }, Jobs(frm));

				// another task, other conditions: the server's list for those
				Assert.Empty(NewTask(frm, server, "兼职教师", "1", "教师", "兼职"));
				Assert.Equal(new[] { "104" }, Jobs(frm));
			}
		}

		public static void NameTaken()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				MainForm frm = JobSearchWindow.Open(server);
				Assert.Empty(NewTask(frm, server, "北京全职", "0"));
				// saved only: the editor page stays
				Assert.Contains("条件已提交", Page.Document(frm).body.outerHTML);
				Assert.Equal(new[] { "任务名称已经存在，请换一个名称！" }, NewTask(frm, server, "北京全职", "0"));
				Assert.Single(TaskWindow.Manager(frm).NowResource.AllTasks);
			}
		}

		public static void JobAndCompany()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				MainForm frm = JobSearchWindow.Open(server);
				NewTask(frm, server, "北京全职", "0");
				frm.ExecuteCommand((int)MenuID.TaskExecute);
				Assert.StartsWith(server.Url + "page/SearchResult.aspx", Page.Browser(frm).LocationURL);
				// job 101 kept from an earlier search, not yet seen
				Schedule.DBOData.ExecuteSql("insert into Job (ID, TaskID, Title) values (@ID, @TaskID, @Title)",
					new[] { "ID", "TaskID", "Title" }, new object[] { 101, TaskWindow.Manager(frm).NowTask.ID, "软件工程师" });
				int tabs = TabCount(frm);

				Page.Follow(frm, "actiondo:JobSearch_GoPosition=101");
				Assert.Equal(tabs + 1, TabCount(frm));
				Assert.Equal(server.Url + "page/PositionInfo.aspx?sn=syravio&id=101", Page.Browser(frm).LocationURL);
				Assert.Equal(1, System.Convert.ToInt32(Schedule.DBOData.ExecuteSqlScalar("select Status from Job where ID=@ID", new[] { "ID" }, new object[] { 101 })));

				Page.Follow(frm, "actiondo:JobSearch_GoEnterprise=1");
				Assert.Equal(tabs + 2, TabCount(frm));
				Assert.Equal(server.Url + "page/CompanyInfo.aspx?sn=syravio&id=1", Page.Browser(frm).LocationURL);
				Assert.Contains("北辰软件有限公司", Page.Document(frm).title + Page.Document(frm).body.outerHTML);
			}
		}

		/// <summary>
		/// From the job list, the job list sent to the server's résumé page in a new tab.
		/// </summary>
		public static void SendJobList(MainForm frm, StubServerProcess server)
		{
			NewTask(frm, server, "全部职位", "1", "", "-不限-");
			Page.Follow(frm, "actiondo:meldeza_task_go_sendmail=101,102,103,104,105");
			Assert.StartsWith(server.Url + "page/SendMail.aspx?userinfo=", Page.Browser(frm).LocationURL);
		}

		public static void Check(MainForm frm, string value)
		{
			IHTMLElementCollection boxes = (IHTMLElementCollection)Page.Document(frm).all.item("check1", null);
			for (int i = 0; i < boxes.length; i++)
			{
				IHTMLInputElement box = (IHTMLInputElement)boxes.item(i, null);
				if (box.value == value) box.@checked = true;
			}
		}

		public static void SendResumes()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				MainForm frm = JobSearchWindow.Open(server);
				SendJobList(frm, server);
				Check(frm, "101^软件工程师^oracle");
				Check(frm, "103^外贸业务员^oracle");
				Assert.Equal(new[] { "邮件发送成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_task_go_sendmailsumbit")));

				// the server delivers the résumé of this user (its address on the page) to the two jobs
				XmlDocument sent = new XmlDocument();
				sent.Load(Directory.GetFiles(server.Folder).Single());
				Assert.Equal("sn=syravio", sent.DocumentElement.GetAttribute("Resume"));
				Assert.Equal(new[] { "101", "103" }, sent.SelectNodes("/SendMail/Job/@ID").Cast<XmlNode>().Select(n => n.Value));
			}
		}

		public static void NoAddress()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				MainForm frm = JobSearchWindow.Open(server);
				SendJobList(frm, server);
				// a job taken from another site: the seeker mails the employer, who gave no address
				Check(frm, "104^数学辅导教师^sql");
				Assert.Equal(new[] { "职位信息无邮箱地址，没有被发送！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_task_go_sendmailsumbit")));
				Assert.False(Directory.Exists(server.Folder));
			}
		}

		static string[] Jobs(MainForm frm)
		{
			const string go = "actiondo:JobSearch_GoPosition=";
			return Page.Links(frm).Where(l => l.StartsWith(go)).Select(l => l.Substring(go.Length)).Distinct().ToArray();
		}

		static int TabCount(MainForm frm)
		{
			return ProgramFolder.Field<TabControl>(frm, "flatTabControl1").TabPages.Count;
		}
	}
}
