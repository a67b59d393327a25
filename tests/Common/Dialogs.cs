using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// Runs a user action while a timer answers the dialogs it opens, as a user would: every message
	/// (FrmMessage or Mono's message box) is noted and answered with OK / Yes, every other dialog is
	/// handed to the next step. Steps run posted, so a dialog they open does not run inside the tick.
	/// </summary>
	public static class Dialogs
	{
		public static List<string> Run(Action action, params Action<Form>[] steps)
		{
			List<string> messages = new List<string>();
			int step = 0;
			bool busy = false;
			Timer timer = new Timer();
			timer.Interval = 150;
			timer.Tick += delegate
			{
				if (busy) return;
				Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
				if (top == null) return;
				string text = ProgramFolder.MessageText(top);
				if (text != null)
				{
					messages.Add(text);
					if (top.GetType().Name == "FrmMessage")
						Post(top, () => Click(top, "picOK"));
					else
						top.Close();
				}
				else if (step < steps.Length)
				{
					Action<Form> next = steps[step++];
					Post(top, () => next(top));
				}
				else
					Assert.Fail("no step left for " + top.GetType().Name);

				void Post(Form form, Action act)
				{
					busy = true;
					form.BeginInvoke((MethodInvoker)delegate { busy = false; act(); });
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			Assert.Equal(steps.Length, step);
			return messages;
		}

		public static void Click(Control form, string name)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form.Controls.Find(name, true)[0], new object[] { EventArgs.Empty });
		}

		public static void SetText(Control form, string name, string text)
		{
			form.Controls.Find(name, true)[0].Text = text;
		}
	}
}
