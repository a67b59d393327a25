/*
 * Keeps one topmost popup per task, keyed by TaskObject in m_HintWindows. AddNewTask closes the
 * task's old popup, builds the text, sizes a new form to it, and places it at the right edge of
 * the primary screen's working area, just above the highest popup still open. Clicking the label
 * closes the popup and asks the host to show the task's page. Each form's FormClosed handler
 * removes its entry, so the dictionary holds only open popups. Exit closes them all.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SYRAVIO.VALBETOR.UI.Task;

namespace SYRAVIO.VALBETOR.UI.AutoHintWindow
{
	/// <summary>
	/// 任务执行完成且有新结果时，在屏幕右下角弹出提示窗口（每个任务一个，向上叠放），
	/// 点击提示后关闭并显示该任务的结果页面
	/// </summary>
	public class AutoHintManager
	{
		private IAutoHintWindowServer m_Server;
		/// <summary>
		/// Holds only open popups, one per task.
		/// </summary>
		private Dictionary<TaskObject, Form> m_HintWindows;

		public AutoHintManager(IAutoHintWindowServer Server)
		{
			m_Server = Server;
			m_HintWindows = new Dictionary<TaskObject, Form>();
		}

		/// <summary>
		/// 显示任务的新结果提示，任务已有提示时替换它
		/// </summary>
		/// <param name="SearchIndexs">有新结果的执行次数</param>
		/// <param name="Counts">每次的新结果数</param>
		/// <param name="Times">每次的执行时间</param>
		public void AddNewTask(TaskObject Task, string TaskName, string ExecuteTime, string ResourceName, int[] SearchIndexs, string[] Counts, string[] Times)
		{
			// Closing the old popup first keeps one popup per task and stops the new one stacking
			// above its own predecessor.
			RemoveTask(Task);

			string Text = "任务：" + TaskName + "\r\n资源：" + ResourceName + "\r\n执行时间：" + ExecuteTime;
			// Counts and Times are indexed in parallel with SearchIndexs and must be at least as
			// long.
			for (int i = 0; i < SearchIndexs.Length; i++)
				Text += "\r\n第" + SearchIndexs[i].ToString() + "次（" + Times[i] + "）：新增" + Counts[i] + "条";

			Form frm = new Form();
			frm.Text = "新结果提示";
			frm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			frm.ShowInTaskbar = false;
			frm.TopMost = true;
			frm.StartPosition = FormStartPosition.Manual;

			Label lbl = new Label();
			lbl.Text = Text;
			lbl.Dock = DockStyle.Fill;
			lbl.Padding = new Padding(6);
			lbl.Cursor = Cursors.Hand;
			lbl.Click += delegate
			{
				RemoveTask(Task);
				m_Server.ShowTaskPage(Task);
			};
			frm.Controls.Add(lbl);

			Size TextSize = TextRenderer.MeasureText(Text, lbl.Font);
			// Width is at least 200, and 12 covers the 6-pixel label padding on each side. A
			// 150x45 text gives a 212x57 client area.
			frm.ClientSize = new Size(Math.Max(TextSize.Width, 200) + 12, TextSize.Height + 12);

			// 叠放在已有提示窗口的上方
			Rectangle Area = Screen.PrimaryScreen.WorkingArea;
			int Bottom = Area.Bottom;
			// Finds the highest top edge among open popups. With a working-area bottom of 1040 and
			// one popup whose top is 980, the new form's bottom edge sits at 980.
			foreach (Form other in m_HintWindows.Values)
				Bottom = Math.Min(Bottom, other.Top);
			frm.Location = new Point(Area.Right - frm.Width, Bottom - frm.Height);

			// This also covers the user closing the form with its close box. When RemoveTask has
			// already removed the key, Remove simply does nothing.
			frm.FormClosed += delegate { m_HintWindows.Remove(Task); };
			m_HintWindows[Task] = frm;
			frm.Show();
		}

		/// <summary>
		/// 关闭任务的提示窗口
		/// </summary>
		public void RemoveTask(TaskObject Task)
		{
			Form frm;
			if (m_HintWindows.TryGetValue(Task, out frm))
			{
				m_HintWindows.Remove(Task);
				frm.Close();
			}
		}

		/// <summary>
		/// 关闭所有提示窗口
		/// </summary>
		public void Exit()
		{
			// Iterates over a copy because each Close raises FormClosed, which removes entries
			// from m_HintWindows.
			foreach (Form frm in new List<Form>(m_HintWindows.Values))
				frm.Close();
			m_HintWindows.Clear();
		}
	}
}
