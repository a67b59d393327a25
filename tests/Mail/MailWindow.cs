using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.Tests.Task;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Mail
{
	/// <summary>
	/// The mail resource of the task panel as a user works it: a mailbox task made in its dialog
	/// (preset server, login, connection test), run until it ends, and the mails it keeps.
	/// </summary>
	public static class MailWindow
	{
		public const int MailResource = 54;

		/// <summary>
		/// Clicks the mail resource's button, then adds a task in FrmTaskMail with the local preset;
		/// returns the messages shown (the connection test's and any refusal).
		/// </summary>
		public static string[] AddTask(MainForm frm, string name, bool deleteOnServer, string password = MailServer.Password)
		{
			TaskWindow.PickResource(frm, MailResource);
			return Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.TaskAdd), dlg =>
			{
				Dialogs.SetText(dlg, "txtName", name);
				((ComboBox)dlg.Controls.Find("mailAdd", true)[0]).SelectedIndex = 1;
				Dialogs.SetText(dlg, "txtUserName", MailServer.User);
				Dialogs.SetText(dlg, "txtPass", password);
				((CheckBox)dlg.Controls.Find("cheDelete", true)[0]).Checked = deleteOnServer;
				Dialogs.Click(dlg, "picTestmail");
				Dialogs.Click(dlg, "picOK");
				if (dlg.Visible) dlg.Close();
			}).ToArray();
		}

		/// <summary>
		/// Runs the selected task from the task menu and waits until it has ended.
		/// </summary>
		public static TaskObject Run(MainForm frm)
		{
			TaskObject task = TaskWindow.Manager(frm).NowTask;
			frm.ExecuteCommand((int)MenuID.TaskExecute);
			TaskWindow.WaitEnd(task);
			return task;
		}

		/// <summary>
		/// The mails the task keeps, newest first, as the mail list reads them.
		/// </summary>
		public static DataRow[] Mails(TaskObject task)
		{
			int count = 0;
			DataTable dt = new EntityEmail().GetAllEntityByValues(new object[] { task.TBID }, new string[] { "TBTaskID" }, new string[] { "=" }, "",
				new string[] { "TBTime" }, new string[] { "1" }, 1, 100, ref count);
			return dt.Rows.Cast<DataRow>().ToArray();
		}
	}
}
