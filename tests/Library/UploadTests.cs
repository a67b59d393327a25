/*
 * Each scenario starts a stub CMS server, writes keys into User.ini before MainWindow.Open, and
 * then asserts on the list of messages that Dialogs.Run returns. Upload stores an SN and the
 * server URL and builds a record with Record. It then follows the page's upload action twice and
 * reads the file the stub server kept. Refused leaves out the SN and expects the stub to keep
 * nothing. Settings drives the options dialog through a failing and then a passing connection
 * test, and checks that the address was saved.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Library
{
	public class UploadTests
	{
		/// <summary>
		/// Each fact hands its scenario to ProgramFolder.Run by type and method name, so each
		/// scenario method must stay public and static.
		/// </summary>
		[Fact] public void RecordIsUploadedIntoAClassOfTheCMS() { ProgramFolder.Run(typeof(UploadTests), nameof(Upload)); }
		[Fact] public void UploadIsRefusedWithoutAnSNTheCMSKnows() { ProgramFolder.Run(typeof(UploadTests), nameof(Refused)); }
		[Fact] public void ServerAddressIsTestedAndSavedInTheSettingsDialog() { ProgramFolder.Run(typeof(UploadTests), nameof(Settings)); }

		static ReadWriteIniFile UserIni
		{
			// Each read opens a new ReadWriteIniFile over User.ini in the startup folder, so
			// writes made before MainWindow.Open are already in the file when the window starts.
			get { return new ReadWriteIniFile(Path.Combine(Application.StartupPath, "User.ini")); }
		}

		/// <summary>
		/// A folder with one record, its page shown; returns the record's id.
		/// </summary>
		static int Record(MainForm frm)
		{
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "资料");
			// The new folder's TBID is read from the EntityDirectory in the Tag of the node found
			// by its text.
			int id = Common.Library.AddData(((EntityDirectory)Common.Library.Find(tree, "资料").Tag).TBID, "软件市场报告");
			// Selecting the root first makes the next line a real change of selection, so the
			// folder's page loads even if the folder was already selected.
			tree.SelectedNode = tree.Nodes[0];
			tree.SelectedNode = Common.Library.Find(tree, "资料");
			return id;
		}

		public static void Upload()
		{
			using (StubServerProcess server = new StubServerProcess("CMSServer", "cms.xml"))
			{
				// a user whose SN the CMS lists
				UserIni.WriteString("SystemInfo", "SN", "CMS-DEMO-0001");
				UserIni.WriteString("ExportDataToServer", "ServerUrl", server.Url + "CPMService.asmx");
				MainForm frm = MainWindow.Open();
				int id = Record(frm);
				// its picture goes along encoded; an attachment that cannot be read is marked so
				string image = Path.Combine(Application.StartupPath, "封面.txt");
				File.WriteAllText(image, "封面", System.Text.Encoding.Unicode);
				Schedule.DBOData.ExecuteSql("update DataTable set Image=@Image, SourceFile=@SourceFile where ID=@ID",
					new[] { "Image", "SourceFile", "ID" }, new object[] { image, "没有的附件.txt", id });
				string[] shown = null;
				// The handler runs on both uploads, so shown holds the class list from the second
				// one.
				System.Action<Form> choose = dlg =>
				{
					// the CMS's classes to choose from
					TreeView classes = (TreeView)dlg.Controls.Find("treeViewDir", true)[0];
					shown = classes.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
					classes.SelectedNode = Common.Library.Find(classes, "软件");
					Dialogs.Click(dlg, "picOK");
				};
				Assert.Equal(new[] { "数据同步成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_upload=" + id), choose));
				// a record sent before is sent again only when the user says so
				Assert.Equal(new[] { "确定要同步选中的这条信息吗？", "数据同步成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_upload=" + id), choose));
				Assert.Equal(new[] { "新闻中心", "行业资讯", "资料下载" }, shown);
				// Only the first file in the stub's folder is read.
				string kept = File.ReadAllText(Directory.GetFiles(server.Folder).First());
				Assert.Contains("<DirID>21</DirID>", kept);
				Assert.Contains("软件市场报告", kept);
				Assert.Contains(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(System.Text.Encoding.Unicode.GetString(File.ReadAllBytes(image)))), kept);
				Assert.Contains("$FileError$", kept);
			}
		}

		public static void Refused()
		{
			using (StubServerProcess server = new StubServerProcess("CMSServer", "cms.xml"))
			{
				// the shipped User.ini has no SN
				UserIni.WriteString("ExportDataToServer", "ServerUrl", server.Url + "CPMService.asmx");
				MainForm frm = MainWindow.Open();
				int id = Record(frm);
				Assert.Equal(new[] { "数据同步功能不可用！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_upload=" + id)));
				// If nothing reached the stub, its folder may not exist; a missing folder counts
				// as empty.
				Assert.Empty(Directory.Exists(server.Folder) ? Directory.GetFiles(server.Folder) : new string[0]);
			}
		}

		public static void Settings()
		{
			using (StubServerProcess server = new StubServerProcess("CMSServer", "cms.xml"))
			{
				UserIni.WriteString("SystemInfo", "SN", "CMS-DEMO-0001");
				MainForm frm = MainWindow.Open();
				string url = server.Url + "CPMService.asmx";
				// The handlers take the dialog in turn. First an address on a port from
				// LocalServer.FreePort fails the test, then the stub's URL passes, and then OK
				// saves.
				Assert.Equal(new[] { "连接服务器失败，请检查服务器地址！", "连接服务器成功！" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.OptionBackup),
					dlg =>
					{
						Dialogs.SetText(dlg, "txtServerAddress", "http://127.0.0.1:" + LocalServer.FreePort() + "/CPMService.asmx");
						Dialogs.Click(dlg, "picTestUploadServer");
					},
					dlg =>
					{
						Dialogs.SetText(dlg, "txtServerAddress", url);
						Dialogs.Click(dlg, "picTestUploadServer");
					},
					dlg => Dialogs.Click(dlg, "picOK")));
				// The saved address is read back from User.ini through a new reader.
				Assert.Equal(url, UserIni.ReadString("ExportDataToServer", "ServerUrl"));
			}
		}
	}
}
