using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.UI;
using Xunit;

namespace SYRAVIO.Tests.JobSearch
{
	/// <summary>
	/// The main window in the state after a passed job-search login, set by the test: the licence
	/// server refuses every login and that gate stays in force in the program. User.ini [JobSearch]
	/// of this copy points at the stand-in job server, the window is built behind the gate, the
	/// program's own login runs (TestOtherServerInfoSuccess: the plug-in keeps the window and both
	/// service addresses, the adapter the user info) and its dialog is left with Cancel; then the test
	/// sets what only a passed login sets: the user's SN (AllSetting.Validate) and the plug-in's
	/// state (JobSearchFromServer.InitialFromServer: m_CanExport = FrmLogin.Login(this)).
	/// </summary>
	public static class JobSearchWindow
	{
		public static MainForm Open(StubServerProcess server)
		{
			string ini = Path.Combine(Application.StartupPath, "User.ini");
			Encoding bytes = Encoding.GetEncoding(28591);
			File.WriteAllText(ini, File.ReadAllText(ini, bytes).Replace("http://127.0.0.1:8732/", server.Url), bytes);
			new ReadWriteIniFile(ini).WriteString("SystemInfo", "SN", "syravio");
			MainForm frm = MainWindow.Open();
			bool passed = true;
			Dialogs.Run(() => passed = frm.TestOtherServerInfoSuccess(), login => Dialogs.Click(login, "pictureBoxCancel"));
			Assert.False(passed);
			object adapter = ProgramFolder.Field<JobSearchAdapter>(frm, "m_JobSearchAdapter");
			typeof(ExportDataBase).GetField("m_CanExport", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(ProgramFolder.Field<ExportDataBase>(adapter, "m_ExportData"), true);
			return frm;
		}
	}
}
