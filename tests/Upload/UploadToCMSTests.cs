using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.DalvoLin.UploadToCMS;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.Tests.Common;
using Xunit;

namespace SYRAVIO.Tests.Upload
{
	public class UploadToCMSTests
	{
		static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));
		// The host's own SN, in the form of AllSetting.UserInfo; cms.xml lists this pair.
		const string ListedUser = "<sn>CMS-DEMO-0001</sn><hardware>DalvoLin.Job</hardware>";

		[Fact]
		public void TestButtonAcceptsOnlyTheServersListedSNAndHardware()
		{
			using (StubServerProcess server = new StubServerProcess("CMSServer", "cms.xml"))
			{
				string[] refused = { "<sn>CMS-NONE-9999</sn><hardware>DalvoLin.Job</hardware>", "<sn>CMS-DEMO-0001</sn><hardware>Other</hardware>" };
				foreach (string user in refused)
				{
					UploadHost host = new UploadHost(OutDir, user, null);
					// What the settings dialog's test button runs with the typed address.
					ExportDataBase plugin = FrmSettingDataUpload.CreateExportDataObject(host, host.GetExportSetting("@SettingPath", null), server.Url + "CPMService.asmx");
					Assert.Equal("SYRAVIO.DalvoLin.UploadToCMS.UploadData", plugin.GetType().FullName);
					Assert.False(plugin.CanExport);
				}
				UploadHost listed = new UploadHost(OutDir, ListedUser, null);
				Assert.True(FrmSettingDataUpload.CreateExportDataObject(listed, listed.GetExportSetting("@SettingPath", null), server.Url + "CPMService.asmx").CanExport);
				// Testing an address never stores it.
				Assert.Equal("http://127.0.0.1:8731/CPMService.asmx", listed.Settings["ExportDataToServer/ServerUrl"]);
			}
		}

		[Fact]
		public void SelectedRecordsAreUploadedIntoTheChosenClassOfTheServersTree()
		{
			string dir = Path.Combine(Path.GetTempPath(), "cms-data-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				using (StubServerProcess server = new StubServerProcess("CMSServer", "cms.xml"))
				{
					UploadHost host = new UploadHost(OutDir, ListedUser, server.Url + "CPMService.asmx");
					host.ChosenDir = "软件";
					// Loaded and started as MainForm.InitControls does.
					ExportDataBase plugin = ExportDataBase.CreateExportDataObject(OutDir + Path.DirectorySeparatorChar + host.GetExportSetting("ExportDataToServer", "ClientDllName"),
						host.GetExportSetting("ExportDataToServer", "ClientClassName"));
					Assert.True(plugin.InitialFromServer(host));

					string image = Path.Combine(dir, "pic.dat");
					File.WriteAllBytes(image, Encoding.Unicode.GetBytes("图片内容"));
					DataTable rows = new DataTable();
					foreach (string column in new[] { "Title", "URL", "Author", "Source", "SourceReleaseTime", "Desc", "Content", "Image", "SourceFile" })
						rows.Columns.Add(column);
					rows.Rows.Add("第一条", "http://127.0.0.1/a.htm", "张三", "本地", "2024-05-01", "摘要", "正文一", image, "");
					rows.Rows.Add("第二条", "http://127.0.0.1/b.htm", "", "", "", "", "正文二", "", Path.Combine(dir, "missing.doc"));
					string data = new CreateUploadData().CreateData(rows, dir);

					// MainForm.UploadData: first upload brings the tree, the second finds it unchanged.
					Assert.Equal("已接收2条信息", plugin.ExportData(data));
					Assert.Equal(new[] { "新闻中心", "国内新闻", "国际新闻", "行业资讯", "软件", "贸易", "资料下载" }, host.ShownDirs.ToArray());
					Assert.Equal("2024-05-10 09:30:00", host.Settings["ExportDataToServer/DirUpdateTime"]);
					Assert.StartsWith("<UpdateInfo>", host.Settings["@TreeNode/@TreeNode"]);
					Assert.Equal("已接收2条信息", plugin.ExportData(data));
					Assert.Equal(14, host.ShownDirs.Count);

					string[] received = Directory.GetFiles(server.Folder);
					Assert.Equal(2, received.Length);
					XmlDocument upload = new XmlDocument();
					upload.Load(received[0]);
					Assert.Equal("CMS-DEMO-0001", upload.SelectSingleNode("/xml/sn").InnerText);
					Assert.Equal("21", upload.SelectSingleNode("/xml/DirID").InnerText);
					Assert.Equal(2, upload.SelectNodes("/xml/items/item").Count);
					// Images go as UTF-16 text, UTF-8, Base64; a file the client cannot read as $FileError$.
					Assert.Equal("图片内容", Encoding.UTF8.GetString(Convert.FromBase64String(upload.SelectSingleNode("/xml/items/item[1]/images/image").InnerText)));
					Assert.Equal("$FileError$", upload.SelectSingleNode("/xml/items/item[2]/appendixs/appendix").InnerText);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
