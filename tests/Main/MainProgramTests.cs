using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AxSHDocVw;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Main
{
	public class MainProgramTests
	{
		[Fact]
		public void WindowComesUpWithMenusToolbarsTaskTypesFoldersAndWelcomePage()
		{
			ProgramFolder.Run(typeof(MainProgramTests), nameof(WindowComesUp));
		}

		public static void WindowComesUp()
		{
			string favourites = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Favorites");
			Directory.CreateDirectory(favourites);
			File.WriteAllText(Path.Combine(favourites, "本机首页.url"), "[InternetShortcut]\r\nURL=http://127.0.0.1/\r\n");
			MainForm frm = MainWindow.Open();

			// main menu from Program.ini [MenuItems]; the library menu is hidden while the task tab is shown
			string[] menus = frm.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text).ToArray();
			Assert.Equal(new[] { "系统(&S)", "视图(&V)", "任务(&T)", "资料库(&R)", "浏览(&B)", "收藏(&A)", "选项(&O)", "工具(&L)", "帮助(&H)" }, menus);
			Assert.False(frm.Menu.MenuItems[3].Visible);
			Assert.Equal(new[] { "新建任务(&N)", "修改任务(&M)", "删除任务(&D)" }, frm.Menu.MenuItems[2].MenuItems.Cast<MenuItem>().Take(3).Select(m => m.Text));
			// the favourites list was loaded at start: its two commands take the texts for the favourites menu
			Assert.Equal("添加到收藏夹...", frm.Menu.MenuItems[5].MenuItems[0].Text);
			// organising the favourites (IE's own dialog, a stand-in here) leaves the list as it was
			frm.ExecuteCommand((int)MenuID.IEFavoritesOrganize);
			Assert.Contains("本机首页", frm.Menu.MenuItems[5].MenuItems.Cast<MenuItem>().Select(m => m.Text));
			// the view menu lists the panels that can be hidden
			Assert.Contains("地址栏", frm.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Select(m => m.Text));

			// the top toolbar has the eight buttons of its button group
			Assert.Equal(8, ProgramFolder.Field<Panel>(frm, "panelTop").Controls.OfType<PictureBox>().Count());

			// a task-type button for each resource of the seed data
			int[] resources = ProgramFolder.Field<Panel>(frm, "panelTaskType").Controls.OfType<PictureBox>()
				.Select(p => p.Tag).OfType<EntityResource>().Select(r => r.TBID).OrderBy(id => id).ToArray();
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 54, 278 }, resources);

			// the library tree: the root folder of the seed data, named from [SystemData]
			TreeView tree = ProgramFolder.Field<TreeView>(frm, "treeViewDataClass");
			Assert.Equal("我的资料库", tree.Nodes.Cast<TreeNode>().Single().Text);
			Assert.Equal(0, ((EntityDirectory)tree.Nodes[0].Tag).TBID);

			// the welcome page in the first tab
			TabControl tabs = ProgramFolder.Field<TabControl>(frm, "flatTabControl1");
			AxWebBrowser browser = tabs.TabPages[0].Controls.OfType<AxWebBrowser>().First();
			Assert.EndsWith("welcome.html", browser.LocationURL);
		}

		[Fact]
		public void RefusedLoginEndsTheProgram()
		{
			ProgramFolder.Run(typeof(MainProgramTests), nameof(StartWithRefusedLogin));
		}

		public static void StartWithRefusedLogin()
		{
			// the account saved at the last login, to log in with at start
			ReadWriteIniFile user = new ReadWriteIniFile(Path.Combine(Application.StartupPath, "User.ini"));
			foreach (string[] key in new[] { new[] { "AutoLogin", "1" }, new[] { "RemberPassword", "1" }, new[] { "DefaultUserName", "demo" }, new[] { "DefaultPassword", "demo123" } })
				user.WriteString("JobSearch", key[0], key[1]);
			List<string> shown = Dialogs.Run(
				() => typeof(Schedule).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }),
				login =>
				{
					// the refused automatic login falls through to the dialog, filled from the settings
					Assert.Equal("demo", login.Controls.Find("textBoxUsername", true)[0].Text);
					Assert.Equal("demo123", login.Controls.Find("textBoxPassword", true)[0].Text);
					Dialogs.Click(login, "pictureBoxOK");
				},
				login => Dialogs.Click(login, "pictureBoxCancel"));

			// the licence server refuses the account, at start and from the dialog; quitting the
			// dialog ends Main without the window
			Assert.Equal(new[] { "无法连接验证服务器，请检查网络！", "此邮件帐号不存在，请确认！" }, shown);
			Assert.False(Schedule.frm.Visible);
			Assert.True(File.Exists(Path.Combine(Application.StartupPath, "datamanage.mdb")));
		}

		[Fact]
		public void WithoutThePlugInTheWindowRunsAndShowsTheLicenceCheck()
		{
			ProgramFolder.Run(typeof(MainProgramTests), nameof(StartWithoutPlugIn));
		}

		/// <summary>
		/// Without JobSearch.dll the login gate passes and the window runs; the licence check that
		/// starts with it cannot reach the server here, which the window shows. The test then closes it.
		/// </summary>
		public static void StartWithoutPlugIn()
		{
			File.Delete(Path.Combine(Application.StartupPath, "JobSearch.dll"));
			// an upload class that its DLL does not hold: the window runs and closes without it
			new ReadWriteIniFile(Path.Combine(Application.StartupPath, "User.ini")).WriteString("ExportDataToServer", "ClientClassName", "SYRAVIO.DalvoLin.UploadToCMS.None");
			bool prompted = false;
			DateTime end = DateTime.Now.AddSeconds(30);
			Timer quit = new Timer { Interval = 200 };
			quit.Tick += delegate
			{
				bool modal = Application.OpenForms.Cast<Form>().Any(f => f.Visible && f.Modal);
				prompted |= modal;
				if (!modal && (prompted || DateTime.Now > end))
				{
					quit.Stop();
					Schedule.frm.Close();
				}
			};
			quit.Start();
			List<string> shown = Dialogs.Run(() => typeof(Schedule).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] }));
			Assert.Equal("网络连接失败，部分功能不可用！", shown.First());
			// closing asks whether to quit
			Assert.Equal("确定要退出程序吗？", shown[1]);
		}
	}
}
