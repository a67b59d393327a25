using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Mail
{
	/// <summary>
	/// The mailbox task against the local POP3/SMTP servers: one box, so the mail tests run one
	/// after another.
	/// </summary>
	[Collection("Mailbox")]
	public class MailboxTests
	{
		[Fact] public void FetchMailbox() { ProgramFolder.Run(typeof(MailboxTests), nameof(Fetch)); }
		[Fact] public void RepeatMailsAreKeptOnce() { ProgramFolder.Run(typeof(MailboxTests), nameof(Repeat)); }
		[Fact] public void WrongPasswordFailsTheTest() { ProgramFolder.Run(typeof(MailboxTests), nameof(WrongPassword)); }

		public static void Fetch()
		{
			MainForm frm = MainWindow.Open();
			MailServer.Clear();
			MailServer.Put("李雷 <syravio+lilei@localhost>", "应聘软件工程师", "<p>您好，附件是我的简历。</p>", "简历.txt", "李雷的简历");
			MailServer.Put("韩梅梅 <syravio+hmm@localhost>", "面试时间", "<p>周一上午十点</p>");
			MailServer.Wait(2);
			Assert.Equal(new[] { "邮箱验证成功！" }, MailWindow.AddTask(frm, "收件箱", true));
			TaskObject task = MailWindow.Run(frm);
			DataRow[] mails = MailWindow.Mails(task);
			Assert.Equal(new[] { "应聘软件工程师", "面试时间" }, mails.Select(r => r["Name"].ToString()).OrderByDescending(s => s.Length).ToArray());
			DataRow resume = mails.First(r => r["Name"].ToString() == "应聘软件工程师");
			Assert.Equal("\"李雷\"<syravio+lilei@localhost>", resume["Addresser"]);
			Assert.Contains("附件是我的简历", resume["Content"].ToString());
			// the attachment under the task's folder, kept relative to the program folder
			string slave = resume["Slave"].ToString();
			Assert.StartsWith("\\sourcefile\\sourceMail\\" + task.TBID + "\\", slave);
			Assert.Equal("李雷的简历", File.ReadAllText(Application.StartupPath + slave.Replace('\\', Path.DirectorySeparatorChar)));
			// "delete on server" was ticked
			Assert.Empty(MailServer.Wait(0));
		}

		public static void Repeat()
		{
			MainForm frm = MainWindow.Open();
			MailServer.Clear();
			MailServer.Put("syravio+lilei@localhost", "周报", "<p>本周工作</p>");
			MailServer.Wait(1);
			MailWindow.AddTask(frm, "收件箱", false);
			TaskObject task = MailWindow.Run(frm);
			MailServer.Put("syravio+lilei@localhost", "月报", "<p>本月工作</p>");
			MailServer.Wait(2);
			MailWindow.Run(frm);
			// kept on the server, so the second run sees 周报 again and keeps it once
			Assert.Equal(new[] { "周报", "月报" }, MailWindow.Mails(task).Select(r => r["Name"].ToString()).OrderBy(s => s, System.StringComparer.Ordinal).ToArray());
			Assert.Equal(2, MailServer.Wait(2).Count);
		}

		public static void WrongPassword()
		{
			MainForm frm = MainWindow.Open();
			Assert.Equal(new[] { "密码错误！", "请先验证邮箱！" }, MailWindow.AddTask(frm, "收件箱", true, "wrong"));
			// a server that greets and then closes the connection is no valid mailbox
			TcpListener server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			server.BeginAcceptTcpClient(r => { using (TcpClient c = server.EndAcceptTcpClient(r)) c.GetStream().Write(Encoding.ASCII.GetBytes("+OK\r\n"), 0, 5); }, null);
			Assert.NotEqual(0, FrmTaskMail.ValidateMailbox("127.0.0.1", MailServer.User, MailServer.Password, ((IPEndPoint)server.LocalEndpoint).Port));
			server.Stop();
		}
	}
}
