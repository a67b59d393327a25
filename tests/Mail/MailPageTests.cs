/*
 * Each scenario fills the shared box through MailServer and fetches the mails with a new task that
 * deletes them on the server (Fetched), then works the mail list page. List checks sorting,
 * keyword search, the content page and deletion with its attachment. Reply sends from the reply
 * dialog, first to a recipient the server refuses and then to the sender, and fetches that reply
 * back into the task. Bulk ticks every row and mails each sender with an attachment. The Mailbox
 * collection keeps these tests from running at the same time as the other tests that use the box.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using mshtml;
using MimeKit;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Mail
{
	/// <summary>
	/// The mail list page of a mailbox task, and the mails sent from it through the SMTP server.
	/// </summary>
	[Collection("Mailbox")]
	public class MailPageTests
	{
		/// <summary>
		/// Each fact passes its scenario's name to ProgramFolder.Run.
		/// </summary>
		[Fact] public void MailListPage() { ProgramFolder.Run(typeof(MailPageTests), nameof(List)); }
		[Fact] public void ReplyIsFetchedBack() { ProgramFolder.Run(typeof(MailPageTests), nameof(Reply)); }
		[Fact] public void BulkMailToCheckedSenders() { ProgramFolder.Run(typeof(MailPageTests), nameof(Bulk)); }

		/// <summary>
		/// Two mails fetched by a new task (deleting them on the server); the window shows its list.
		/// </summary>
		static TaskObject Fetched(MainForm frm)
		{
			// The box is emptied first and Wait(2) blocks until both mails are in it. The task
			// then fetches exactly these two mails, not just one of them.
			MailServer.Clear();
			MailServer.Put("李雷 <syravio+lilei@localhost>", "应聘软件工程师", "<p>您好，附件是我的简历。</p>", "简历.txt", "李雷的简历");
			MailServer.Put("韩梅梅 <syravio+hmm@localhost>", "面试时间", "<p>周一上午十点</p>");
			MailServer.Wait(2);
			// Deleting on the server leaves the box empty after the run. Reply and Bulk rely on
			// this when they wait for only the mails they send.
			MailWindow.AddTask(frm, "收件箱", true);
			return MailWindow.Run(frm);
		}

		static int ID(TaskObject task, string name)
		{
			// First throws if no stored mail has that subject.
			return System.Convert.ToInt32(MailWindow.Mails(task).First(r => r["Name"].ToString() == name)["ID"]);
		}

		static string[] Rows(MainForm frm)
		{
			// Only anchors whose href opens a mail are read, so the page's other links are
			// ignored; the subjects come back in page order.
			return Page.Html(frm).DocumentNode.Descendants("a").Where(a => a.GetAttributeValue("href", "").StartsWith("javascript:open_click(")).Select(a => a.InnerText).ToArray();
		}

		public static void List()
		{
			MainForm frm = MainWindow.Open();
			TaskObject task = Fetched(frm);
			Page.Follow(frm, "actiondo:meldeza_mail_go_orderby=1");
			// The expected order is a descending sort with the current culture's comparer, so the
			// check follows the culture of the machine running it.
			Assert.Equal(new[] { "面试时间", "应聘软件工程师" }.OrderByDescending(s => s, System.StringComparer.CurrentCulture), Rows(frm));
			Page.Set(frm, "keyword", "面试");
			Page.Follow(frm, "actiondo:meldeza_mail_go_search");
			Assert.Equal(new[] { "面试时间" }, Rows(frm));
			Page.Set(frm, "keyword", "");
			// An empty keyword brings both rows back before the mail is opened.
			Page.Follow(frm, "actiondo:meldeza_mail_go_search");
			int id = ID(task, "应聘软件工程师");
			string slave = MailWindow.Mails(task).First(r => r["Name"].ToString() == "应聘软件工程师")["Slave"].ToString();
			// Slave is relative to the program folder, starts with a separator and uses
			// backslashes. It is therefore appended directly to StartupPath after the separators
			// are swapped.
			string file = Application.StartupPath + slave.Replace('\\', Path.DirectorySeparatorChar);
			Assert.True(File.Exists(file));
			// reading: the content page is made before the link opens it
			Page.Follow(frm, Page.Links(frm).First(l => l.StartsWith("javascript:open_click(" + id + ",")));
			string content = File.ReadAllText(Path.Combine(Application.StartupPath, "modepage", "MailContentTemp.htm"));
			Assert.Contains("附件是我的简历", content);
			Assert.Contains("简历.txt", content);
			// Deleting the mail removes its row from the page and from the task's stored mails,
			// along with its attachment file and that file's folder.
			Page.Follow(frm, "actiondo:meldeza_mail_go_delete=" + id);
			Assert.Equal(new[] { "面试时间" }, Rows(frm));
			Assert.Equal(new[] { "面试时间" }, MailWindow.Mails(task).Select(r => r["Name"].ToString()).ToArray());
			Assert.False(File.Exists(file));
			Assert.False(Directory.Exists(Path.GetDirectoryName(file)));
		}

		public static void Reply()
		{
			MainForm frm = MainWindow.Open();
			TaskObject task = Fetched(frm);
			int id = ID(task, "应聘软件工程师");
			// a recipient the server refuses: its error alone is shown
			string[] refused = Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_mail_go_restore=" + id), dlg =>
			{
				Dialogs.SetText(dlg, "textBox1", "no-such-user@localhost");
				Dialogs.SetText(dlg, "textBox3", "回复");
				Dialogs.SetText(dlg, "textBox4", "<p>回复</p>");
				Dialogs.Click(dlg, "picOK");
			}).ToArray();
			Assert.Single(refused);
			Assert.NotEqual("邮件发送成功！", refused[0]);
			Assert.Equal(new[] { "邮件发送成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_mail_go_restore=" + id), dlg =>
			{
				// For the mail being replied to, the dialog fills in its sender as recipient and
				// MailServer.User as sender.
				Assert.Equal("syravio+lilei@localhost", dlg.Controls.Find("textBox1", true)[0].Text);
				Assert.Equal(MailServer.User, dlg.Controls.Find("textBox2", true)[0].Text);
				Dialogs.SetText(dlg, "textBox3", "回复：应聘软件工程师");
				Dialogs.SetText(dlg, "textBox4", "<p>请周三来面试。</p>");
				Dialogs.Click(dlg, "picOK");
			}));
			// Single holds because the fetch emptied the box and the refused send delivered
			// nothing.
			MimeMessage sent = MailServer.Wait(1).Single();
			Assert.Equal("syravio+lilei@localhost", sent.To.Mailboxes.Single().Address);
			// the mailbox task fetches it back
			MailWindow.Run(frm);
			DataRow reply = MailWindow.Mails(task).First(r => r["Name"].ToString() == "回复：应聘软件工程师");
			Assert.Contains("请周三来面试", reply["Content"].ToString());
			Assert.Contains("<" + MailServer.User + ">", reply["Addresser"].ToString());
		}

		public static void Bulk()
		{
			MainForm frm = MainWindow.Open();
			TaskObject task = Fetched(frm);
			IHTMLElementCollection boxes = ((HTMLDocument)Page.Document(frm)).getElementsByName("check1");
			for (int i = 0; i < boxes.length; i++)
				((IHTMLInputElement)boxes.item("check1", i)).@checked = true;
			string resume = Path.Combine(Application.StartupPath, "简历.txt");
			File.WriteAllText(resume, "我的简历");
			// The first handler sees both checked senders and the task name. Its OK without an
			// attachment brings the single asserted message, and the second handler then adds the
			// file and sends.
			Assert.Equal(new[] { "请添加附件！" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.ToolMail), dlg =>
			{
				Assert.Equal(new[] { "\"李雷\"<syravio+lilei@localhost>", "\"韩梅梅\"<syravio+hmm@localhost>" },
					((ListBox)dlg.Controls.Find("lstMailAddress", true)[0]).Items.Cast<object>().Select(o => o.ToString()).OrderBy(s => s, System.StringComparer.Ordinal));
				Assert.Equal("收件箱", ((ComboBox)dlg.Controls.Find("combMailAddress", true)[0]).Text);
				Dialogs.Click(dlg, "picOK");
			}, dlg =>
			{
				((ComboBox)dlg.Controls.Find("comboBox1", true)[0]).Items.Add(resume);
				Dialogs.Click(dlg, "picOK");
			}));
			MimeMessage[] sent = MailServer.Wait(2).ToArray();
			Assert.Equal(new[] { "syravio+hmm@localhost", "syravio+lilei@localhost" }, sent.Select(m => m.To.Mailboxes.Single().Address).OrderBy(s => s, System.StringComparer.Ordinal));
			// Each mail carries one attachment named by its file name alone, though the full path
			// was added.
			Assert.All(sent, m => Assert.Equal("简历.txt", m.Attachments.OfType<MimePart>().Single().FileName));
			Assert.All(sent, m => Assert.Equal("应聘", m.Subject));
		}
	}
}
