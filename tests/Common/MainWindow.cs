using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SYRAVIO.GeneralBase;
using SYRAVIO.GeneralBase.DBAccess;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// Builds the main window as Schedule.Main does, behind its login gate: both databases, the
	/// settings, the search manager, InitControls; then shows it. Runs in a ProgramFolder child.
	/// </summary>
	public static class MainWindow
	{
		public static MainForm Open()
		{
			Schedule.DBOData = DBOperator.CreateInstance(1, Application.StartupPath + "\\DownloadHistory.mdb");
			EntityDownloadHistory.InitialDBOperator(Schedule.DBOData);
			Schedule.DBOData = DBOperator.CreateInstance(1, Application.StartupPath + "\\datamanage.mdb");
			EntityBase.InitialDBOperator(Schedule.DBOData);
			MainForm frm = Schedule.frm = new MainForm();
			Schedule.m_AllSetting = frm.m_Setting = new AllSetting(Application.StartupPath + Path.DirectorySeparatorChar, frm);
			typeof(TaskObject).GetField("SDManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new SearchDisposeManager(Schedule.m_AllSetting));
			Schedule.m_AllSetting.InitResourceInfo();
			frm.InitControls(frm.AddProgressValue);
			frm.Show();
			Application.DoEvents();
			return frm;
		}
	}
}
