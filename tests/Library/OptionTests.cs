using System.IO;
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
	public class OptionTests
	{
		[Fact] public void TaskProcessingOptions() { ProgramFolder.Run(typeof(OptionTests), nameof(TaskProcessing)); }
		[Fact] public void DownloadAndProxyOptions() { ProgramFolder.Run(typeof(OptionTests), nameof(Download)); }
		[Fact] public void DownloadCacheAndHistoryAreCleared() { ProgramFolder.Run(typeof(OptionTests), nameof(ClearHistory)); }
		[Fact] public void DisplayOptions() { ProgramFolder.Run(typeof(OptionTests), nameof(Display)); }

		static string Saved(string key)
		{
			// Reads the UserSetting section of User.ini in the startup folder, where the options
			// dialogs save.
			return new ReadWriteIniFile(Path.Combine(Application.StartupPath, "User.ini")).ReadString("UserSetting", key);
		}

		/// <summary>
		/// The fields come as name/value pairs, so an odd count makes fields[i + 1] throw. OK is
		/// clicked after every fill.
		/// </summary>
		static System.Action<Form> Fill(params string[] fields)
		{
			return dlg =>
			{
				for (int i = 0; i < fields.Length; i += 2)
					Dialogs.SetText(dlg, fields[i], fields[i + 1]);
				Dialogs.Click(dlg, "picOK");
			};
		}

		public static void TaskProcessing()
		{
			MainForm frm = MainWindow.Open();
			// each refusal keeps the dialog open with the values entered so far
			Assert.Equal(new[] { "关键词个数必须是不小于0的整数！", "摘要最大长度必须大于摘要最小长度！", "处理线程数必须是1到79之间的整数！" },
				Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.OptionTask),
					Fill("txtKeywordSum", "多"),
					Fill("txtKeywordSum", "8", "txtAbsMinSize", "150", "txtAbsMaxSize", "120"),
					Fill("txtAbsMaxSize", "500", "txtThreadCount", "80"),
					Fill("txtThreadCount", "5")));
			Assert.Equal("8", Saved("KeywordSum"));
			Assert.Equal("500", Saved("AbsMaxSize"));
			// A new TaskSetting reads the value back from the saved settings.
			Assert.Equal(5, new TaskSetting().DisposeThreadCount);
		}

		public static void Download()
		{
			MainForm frm = MainWindow.Open();
			Assert.Equal(new[] { "下载超时必须是大于0的整数！", "代理服务器设置有误！" },
				Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.OptionDownload),
					Fill("txtTimeOut", "0"),
					dlg => { ((CheckBox)dlg.Controls.Find("chkSettingProxy", true)[0]).Checked = true; Fill("txtTimeOut", "45", "txtAddress", "http://代理 服务器", "txtPort", "x")(dlg); },
					Fill("txtAddress", "127.0.0.1", "txtPort", "3128")));
			Assert.Equal("45", Saved("TimeOut"));
			// Address and port are saved together as address:port.
			Assert.Contains("127.0.0.1:3128", Saved("Proxy"));
			Assert.Equal(45, new DownloadSetting().TimeOut);
		}

		public static void ClearHistory()
		{
			MainForm frm = MainWindow.Open();
			Directory.CreateDirectory(Path.Combine(Application.StartupPath, "tmp"));
			File.WriteAllText(Path.Combine(Application.StartupPath, "tmp", "page.htm"), "<html></html>");
			EntityDownloadHistory.SaveHistory(1, "http://127.0.0.1/page", "Mon, 14 Dec 2026 06:00:00 GMT", "utf-8");
			// Clearing happens when the delete button is confirmed; cancelling the dialog
			// afterwards does not undo it.
			Assert.Equal(new[] { "确定要删除所有的网页下载记录吗？" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.OptionDownload),
				dlg => Dialogs.Click(dlg, "picDeletePage"),
				dlg => Dialogs.Click(dlg, "picCancel")));
			Assert.False(Directory.Exists(Path.Combine(Application.StartupPath, "tmp")));
			Assert.Empty(EntityDownloadHistory.GetHistoryModifyTime("http://127.0.0.1/page"));
		}

		public static void Display()
		{
			MainForm frm = MainWindow.Open();
			Assert.Equal(new[] { "每页显示条数必须是大于0的整数！" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.OptionDataShow),
				Fill("txtDataCountPerPage", "0"),
				Fill("txtDataCountPerPage", "5")));
			Assert.Equal("5", Saved("DataCountPerPage"));
			// The running form's settings must change too, not only the file.
			Assert.Equal(5, frm.m_Setting.m_DataShowSetting.DataCountPerPage);
		}
	}
}
