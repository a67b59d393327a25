using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// The task panel of the main window as a user works it: a resource button on the left, the
	/// task commands with their dialogs answered, waiting for a running task; and the local pages
	/// the tasks read.
	/// </summary>
	public static class TaskWindow
	{
		/// <summary>
		/// The seed search rules (2001-2003) and server sites read http://127.0.0.1:8733/.
		/// </summary>
		public const int SeedPort = 8733;

		public static ConTaskTypeManager Manager(MainForm frm)
		{
			return ProgramFolder.Field<ConTaskTypeManager>(frm, "m_ConTaskTypeManager");
		}

		/// <summary>
		/// Clicks the resource's button in the task panel.
		/// </summary>
		public static void PickResource(MainForm frm, int resourceID)
		{
			PictureBox button = ProgramFolder.Field<PictureBox[]>(Manager(frm), "m_PicButtons").First(b => ((EntityResource)b.Tag).TBID == resourceID);
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// Runs a task command; the dialog it opens is filled by fill, which ends with its button.
		/// </summary>
		public static string[] Command(MainForm frm, MenuID id, params Action<Form>[] steps)
		{
			return Dialogs.Run(() => frm.ExecuteCommand((int)id), steps).ToArray();
		}

		/// <summary>
		/// Lets the window work until the condition holds.
		/// </summary>
		public static void Until(Func<bool> condition, int seconds = 40)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Application.DoEvents();
				Thread.Sleep(50);
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Waits until the task has ended (its end callback has been handled by the window).
		/// </summary>
		public static void WaitEnd(TaskObject task)
		{
			Until(() => task.IsExecuteEnd);
			Thread.Sleep(300);
			Application.DoEvents();
		}

		public static void Check(Form dlg, string tree, int groupID)
		{
			TreeView view = (TreeView)dlg.Controls.Find(tree, true)[0];
			Find(view.Nodes, groupID).Checked = true;
		}

		static TreeNode Find(TreeNodeCollection nodes, int id)
		{
			foreach (TreeNode node in nodes)
			{
				EntitySiteGroup group = node.Tag as EntitySiteGroup;
				if (group != null && group.TBID == id || node.Tag is int && (int)node.Tag == id)
					return node;
				TreeNode found = Find(node.Nodes, id);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Answers a request with a page (html, or xml for a name ending in .xml); a request the
		/// program has given up (a stopped task) gets nothing.
		/// </summary>
		public static void Reply(HttpListenerContext ctx, string page)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(page);
			ctx.Response.ContentType = (ctx.Request.Url.AbsolutePath.EndsWith(".xml") ? "text/xml" : "text/html") + "; charset=utf-8";
			try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); }
			catch (System.IO.IOException) { }
		}

		/// <summary>
		/// A value of the request's query, sent gb2312-encoded as the program's downloader does.
		/// </summary>
		public static string Query(HttpListenerContext ctx, string name)
		{
			foreach (string pair in ctx.Request.Url.Query.TrimStart('?').Split('&'))
				if (pair.StartsWith(name + "="))
				{
					byte[] bytes = Encoding.ASCII.GetBytes(pair.Substring(name.Length + 1));
					return Encoding.GetEncoding("gb2312").GetString(WebUtility.UrlDecodeToBytes(bytes, 0, bytes.Length));
				}
			return null;
		}

		/// <summary>
		/// The two free search engines of the seed rules: /search?q=&amp;p= (rule 2001, pages 1, 2, ...)
		/// and /find?kw=&amp;start= (rule 2002, offsets 0, 10, ...). Each page lists three results whose
		/// titles hold the keyword asked, and one that does not.
		/// </summary>
		public static LocalServer SearchEngines(List<string> asked = null, bool findNothing = false)
		{
			return new LocalServer(ctx =>
			{
				if (asked != null)
					lock (asked) asked.Add(ctx.Request.Url.PathAndQuery);
				StringBuilder page = new StringBuilder("<html><body>");
				if (ctx.Request.Url.AbsolutePath == "/search")
					for (int i = 0; i < 4; i++)
						page.AppendFormat("<div class=\"result\"><a href=\"/a/{0}-{1}.html\">{2}第{1}页结果{0}</a><p>{3}的摘要{0}</p></div>", i, Query(ctx, "p"), i < 3 ? Query(ctx, "q") : "无关", Query(ctx, "q"));
				else if (ctx.Request.Url.AbsolutePath == "/find" && !findNothing)
					for (int i = 0; i < 4; i++)
						page.AppendFormat("<li class=\"item\"><b>{2}乙{1}号{0}</b> <a href=\"http://127.0.0.1:{4}/b/{1}-{0}.html\">链接</a><span>{3}</span></li>", i, Query(ctx, "start"), i < 3 ? Query(ctx, "kw") : "另外", "乙的摘要", SeedPort);
				else
					page.Append("<h1>" + ctx.Request.Url.AbsolutePath + "</h1><p>今日钢材价格上涨，钢材库存下降，钢材市场活跃。</p>");
				Reply(ctx, page.Append("</body></html>").ToString());
			}, SeedPort);
		}
	}
}
