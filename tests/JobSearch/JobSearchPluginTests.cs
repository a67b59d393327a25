using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.Tests.Common;
using Xunit;

namespace SYRAVIO.Tests.JobSearch
{
	public class JobSearchPluginTests
	{
		static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));
		const string UserInfo = "<sn>SN-JOB-1</sn><hardware>DalvoLin.Job</hardware>";

		/// <summary>
		/// Loads the plug-in the way JobSearchAdapter.CreateObject does; the host's settings are the
		/// shipped User.ini [JobSearch] group, pointed at the server's port.
		/// </summary>
		static ExportDataBase LoadPlugin(JobSearchHost host, StubServerProcess server)
		{
			ExportDataBase plugin = ExportDataBase.CreateExportDataObject(Path.Combine(OutDir, "JobSearch.dll"), "SYRAVIO.DalvoLin.JobSearch.JobSearchFromServer");
			Assert.Equal("SYRAVIO.DalvoLin.JobSearch.JobSearchFromServer", plugin.GetType().FullName);
			bool inGroup = false;
			foreach (string line in File.ReadAllLines(Path.Combine(OutDir, "..", "007_SYRAVIOVALBETOR", "app", "User.ini")))
			{
				if (line.StartsWith("[")) inGroup = line.Trim() == "[JobSearch]";
				else if (inGroup && line.IndexOf('=') > 0 && !line.StartsWith(";"))
					host.Settings["JobSearch/" + line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1).Replace("http://127.0.0.1:8732/", server.Url);
			}
			return plugin;
		}

		/// <summary>
		/// Runs InitialFromServer while a timer drives the login dialog: each step gets the open
		/// dialog; the dialog is closed by its Cancel picture after the last step.
		/// </summary>
		static bool InitialWithDialog(ExportDataBase plugin, IExportServer host, params Action<Form>[] steps)
		{
			List<string> placeholders = ShipLoginImages();
			int step = 0;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				Form login = null;
				foreach (Form f in Application.OpenForms)
					if (f.GetType().Name == "FrmLogin" && f.Visible) login = f;
				if (login == null) return;
				if (step < steps.Length)
					steps[step++](login);
				else
				{
					timer.Stop();
					Click(login, "pictureBoxCancel");
				}
			};
			timer.Start();
			try
			{
				return plugin.InitialFromServer(host);
			}
			finally
			{
				timer.Dispose();
				// Files first, then the folders made for them.
				foreach (string path in placeholders)
					if (File.Exists(path)) File.Delete(path); else Directory.Delete(path);
			}
		}

		static Control Find(Form form, string name)
		{
			return form.Controls.Find(name, true)[0];
		}

		static void Click(Form form, string name)
		{
			typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find(form, name), new object[] { EventArgs.Empty });
		}

		/// <summary>
		/// FrmLogin loads its pictures from Application.StartupPath, which under dotnet test is the
		/// test host's folder, not the program's: blank ones are put there for the test and removed
		/// after it.
		/// </summary>
		static List<string> ShipLoginImages()
		{
			List<string> created = new List<string>();
			string[][] files = { new[] { "Image", "JobLoginBg.bmp" }, new[] { "Image", "login.gif" }, new[] { "image", "PicBtn91.bmp" }, new[] { "image", "PicBtn92.bmp" } };
			foreach (string[] file in files)
			{
				string path = Path.Combine(Application.StartupPath, file[0], file[1]);
				if (File.Exists(path)) continue;
				if (!Directory.Exists(Path.GetDirectoryName(path)))
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					created.Add(Path.GetDirectoryName(path));
				}
				using (Bitmap bmp = new Bitmap(8, 8))
					bmp.Save(path, file[1].EndsWith(".gif") ? ImageFormat.Gif : ImageFormat.Bmp);
				created.Insert(0, path);
			}
			return created;
		}

		[Fact]
		public void LoginIsRefusedByTheLicenceCheckAndThePluginStaysClosed()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				JobSearchHost host = new JobSearchHost();
				ExportDataBase plugin = LoadPlugin(host, server);
				host.Settings["JobSearch/AutoLogin"] = "1";
				host.Settings["JobSearch/RemberPassword"] = "1";
				host.Settings["JobSearch/DefaultUserName"] = "demo";
				host.Settings["JobSearch/DefaultPassword"] = "demo123";
				string shownUser = null, shownPassword = null;
				bool openAfterOk = false;

				bool passed = InitialWithDialog(plugin, host,
					login =>
					{
						// The refused auto login falls through to the dialog, filled from the settings.
						shownUser = Find(login, "textBoxUsername").Text;
						shownPassword = Find(login, "textBoxPassword").Text;
						Click(login, "pictureBoxOK");
						openAfterOk = login.Visible;
					});

				Assert.False(passed);
				Assert.False(plugin.CanExport);
				Assert.Equal("demo", shownUser);
				Assert.Equal("demo123", shownPassword);
				Assert.True(openAfterOk);
				// Auto login asked the host's licence check, the OK click the host's account check;
				// both refused, so the job server's account check was never reached.
				Assert.Equal(new[] { "Login demo demo123", "IsActiveAccount demo" }, host.Calls.ToArray());
				Assert.Equal("demo123", host.Settings["JobSearch/DefaultPassword"]);
			}
		}

		[Fact]
		public void CommandsOfTheAdapterAreAnsweredByTheJobServer()
		{
			using (StubServerProcess server = new StubServerProcess("JobSearchServer", "jobs.xml"))
			{
				JobSearchHost host = new JobSearchHost();
				ExportDataBase plugin = LoadPlugin(host, server);
				Assert.False(InitialWithDialog(plugin, host));

				// GetUrl fields come as type, param, client info (CPTmanagerment.cs), the web method
				// takes type, user info, param.
				string jobUrl = plugin.ExportData("GetUrl\n101\n\n" + UserInfo);
				Assert.Equal(server.Url + "page/PositionInfo.aspx?sn=SN-JOB-1&id=", jobUrl);
				Assert.Equal(server.Url + "page/CompanyInfo.aspx?sn=SN-JOB-1&id=2", plugin.ExportData("GetUrl\n102\n2\n" + UserInfo));
				Assert.Equal("", plugin.ExportData("GetUrl\n999\n\n" + UserInfo));
				using (WebClient web = new WebClient())
					Assert.Contains("软件工程师", Encoding.UTF8.GetString(web.DownloadData(jobUrl + "101")));

				// GetMail is the web method getEnterpriseMail: one address per id, empty where none.
				Assert.Equal("hr@beichen.example,,jobs@hailan.example", plugin.ExportData("GetMail\n101,104,103"));

				XmlDocument items = new XmlDocument();
				items.LoadXml(plugin.ExportData("GetItems\n101,102,999"));
				Assert.Equal(2, items.SelectNodes("/Jobs/Job").Count);
				Assert.Equal("测试工程师", items.SelectSingleNode("/Jobs/Job[@ID='102']/@Title").Value);

				XmlDocument info = new XmlDocument();
				info.LoadXml(plugin.ExportData("GetJobInfo\n103\n" + jobUrl));
				Assert.Equal(jobUrl + "103", info.SelectSingleNode("/Jobs/Job/@Url").Value);
				Assert.Equal("海蓝贸易有限公司", info.SelectSingleNode("/Jobs/Job/@Company").Value);

				Assert.Equal("1", plugin.ExportData("SendMail\n101,999\nresume=7&name=张三"));
				string[] sent = Directory.GetFiles(server.Folder);
				Assert.Single(sent);
				Assert.Contains("resume=7&amp;name=张三", File.ReadAllText(sent[0]));

				Assert.Null(plugin.ExportData("NoSuchCommand\n1"));
			}
		}
	}
}
