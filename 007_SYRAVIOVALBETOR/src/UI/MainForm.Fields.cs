/*
 * Declares the main window's designer controls and runtime helpers, its two constructors, and
 * callbacks that other components make into the form. m_CMSSendMailID is set by the second
 * constructor and used once by DisposeCMSEvent, which clears it before sending. Promopt,
 * DisposeCMSEvent, ExtractAbsCountChanged and TaskAutoRefresh post their work to the UI thread
 * with BeginInvoke. ShowTaskData queries one page of mail records or task results for a task,
 * renders it from an HTML template into a file, and navigates the current browser there.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SYRAVIO.DalvoLin.DalvoLinControls;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.DataManage.DBTEntity;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.Task;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 主窗口的字段、构造函数，以及其它部分没有的接口成员
	/// </summary>
	public partial class MainForm
	{
		#region 设计器字段
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.PictureBox picline;
		private System.Windows.Forms.Panel panelRight;
		private System.Windows.Forms.Panel panelRightTopTools;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panelLeft;
		private System.Windows.Forms.Panel panelTaskType;
		private System.Windows.Forms.TreeView treeViewDataClass;
		private System.Windows.Forms.ListView listViewTags;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.PictureBox pictureBoxLeftTabButton;
		private System.Windows.Forms.PictureBox pictureBoxLeftTab;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Panel panelSearchAndAddress;
		private System.Windows.Forms.Panel panelAddress;
		private System.Windows.Forms.ComboBox combAddress;
		private System.Windows.Forms.Splitter splitterAddress;
		private System.Windows.Forms.Panel panelQuickSearch;
		private System.Windows.Forms.TextBox txtTempSearchKeywords;
		#endregion

		#region 运行时字段
		/// <summary>
		/// Supplies message boxes, colors, fonts, label data, template paths and page size to the
		/// members below, which dereference it without a null check.
		/// </summary>
		public SYRAVIO.VALBETOR.Setting.AllSetting m_Setting;
		private FlatTabControl.FlatTabControl flatTabControl1;
		private MyWebBrowser m_WebBrowser;
		private ExportDataBase m_ExportData;
		private CreateUploadData m_CreateUploadData;
		private InfoDataBase m_InfoDataBase;
		private JobSearchAdapter m_JobSearchAdapter;
		private ImageList m_ImageListMenu;
		private MyMenuCollection m_MenuCollection;
		private PicButtonArray m_TopPicButtons;
		private PicButtonArray m_BrowserTools;
		private HistoryComboBox m_ComboxAddress;
		private ConTaskTypeManager m_ConTaskTypeManager;
		private AutoHintWindow.AutoHintManager m_AutoHintManager;
		private ShowExtractProgress m_ShowExtractProgress;
		private LabelButtonList m_LeftLabelButtonList;
		private NotifyIcon m_NotifyIcon;
		private CreateHtmlFile m_CreateHtmlFile;
		/// <summary>
		/// 网页传来的发送邮件编号（命令行或 WM_COPYDATA）
		/// </summary>
		private string m_CMSSendMailID;
		#endregion

		/// <summary>
		/// Native import taking a window handle and a root folder path; CharSet.Auto marshals the
		/// string as Unicode on NT-based Windows.
		/// </summary>
		[DllImport("shdocvw.dll", CharSet = CharSet.Auto)]
		private static extern int DoOrganizeFavDlg(IntPtr hWnd, string lpszRootFolder);

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so controls exist first; the ID is only stored
		/// here and is sent later by DisposeCMSEvent.
		/// </summary>
		public MainForm(string CMSSendMailID)
			: this()
		{
			m_CMSSendMailID = CMSSendMailID;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region IMainForm 成员
		/// <summary>
		/// 服务器验证的提示，在主线程中显示
		/// </summary>
		public void Promopt(int Tag)
		{
			// When called off the UI thread, it re-posts itself and returns at once, so the
			// message appears later on the UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(new dgtPromoptServerMessageInMainThread(Promopt), new object[] { Tag });
				return;
			}
			m_Setting.MessageBox.ShowMessage(Tag);
		}

		/// <summary>
		/// 发送网页传来的职位邮件（邮件设置取得后也会再调用）
		/// </summary>
		public void DisposeCMSEvent()
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(DisposeCMSEvent));
				return;
			}
			// When nothing is pending or the adapter is missing or not IsValiable, the ID is left
			// in place so a later call can still send it.
			if (string.IsNullOrEmpty(m_CMSSendMailID) || m_JobSearchAdapter == null || !m_JobSearchAdapter.IsValiable)
				return;
			string IDs = m_CMSSendMailID;
			// Cleared before SendMails so a repeated call cannot send the same IDs twice.
			m_CMSSendMailID = null;
			SendMails(IDs);
		}
		#endregion

		/// <summary>
		/// 当前任务是否为邮箱资源中的系统邮件任务
		/// </summary>
		private bool TaskIsQzbMailApplication
		{
			get
			{
				// Compares raw TBID values; a null NowTask makes the result false instead of
				// throwing.
				return m_ConTaskTypeManager.NowResource.TBID == 54 && m_ConTaskTypeManager.NowTask != null
					&& m_ConTaskTypeManager.NowTask.TBID == 2;
			}
		}

		/// <summary>
		/// 在任务的页面中显示任务的结果
		/// </summary>
		private void ShowTaskData(ITaskBase TaskBase)
		{
			TaskObject task = (TaskObject)TaskBase;
			WebBrowserObject hewb = m_WebBrowser.NowWebBrowserTag;
			// A new browser object and the waiting page are loaded when the current tab shows no
			// task or a different one; otherwise its page, sort and filter state is reused.
			if (hewb == null || !hewb.IsObject(task))
			{
				hewb = new WebBrowserObjectTaskData(task);
				m_WebBrowser.LoadWebBrowser(m_Setting.WaitingPageUrl, hewb);
			}
			int count = 0;
			DataTable dt;
			string Url;
			if (task.ResourceType == (int)InfoResourceType.Mail)
			{
				if (string.IsNullOrEmpty(hewb.orderby))
					hewb.orderby = "TBTime";
				// Filters by task ID, keyword-like name and TBType 0, and excludes senders
				// matching the last value through "not like". ThisPage and DataCountPerPage select
				// the page, and count receives the total number of matching rows for the pager.
				dt = new EntityEmail().GetAllEntityByValues(new object[] { task.TBID, hewb.keyword, 0, "mailer-daemon@mail.example" },
					new string[] { "TBTaskID", "TBName", "TBType", "TBAddresser" }, new string[] { "=", "like", "=", "not like" }, "",
					new string[] { hewb.orderby }, new string[] { "1" }, hewb.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, ref count);
				Url = Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplePateMailTemp");
				ReadWriteConfig.SetStaticMailPage(dt, Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplePateMail"), Url, count, hewb.ThisPage,
					m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, "", m_Setting.GetLableText("MaileInspect") + " -> " + task.TBName, task.TBSearchIndex);
			}
			else
			{
				// m_OrderType is "flag|column": the default "0|TBScore" sorts first by TBScore
				// (then again by TBScore), and "0" is passed to the page as its order flag.
				if (hewb.m_OrderType.Length == 0)
					hewb.m_OrderType = "0|TBScore";
				dt = new EntityTaskData().GetAllEntityByValues(new object[] { task.TBID, hewb.m_Serach, hewb.Status },
					new string[] { "TBTaskID", "TBTitle", "TBStatus" }, new string[] { "=", "like", "=" }, "",
					new string[] { hewb.m_OrderType.Split('|')[1], "TBScore" }, new string[] { "1", "1" },
					hewb.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, ref count);
				Url = Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TaskpateTemp");
				m_CreateHtmlFile.SetStaticTaskPage(dt, Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TaskPate"), Url,
					count, hewb.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.Status, hewb.m_Serach, hewb.m_OrderType.Split('|')[0],
					ReadWriteConfig.SetNavigationByTaskID(task.TBID, task.TBName, task.ParentResource.TBName), task.TBSearchIndex, task.AllKeywords);
			}
			// Both branches write the rendered page to Url before this, so the browser loads the
			// fresh file.
			NavigateInCurrentBrowser(Url);
		}

		#region 接口成员
		private int m_LeftTabIndex;

		/// <summary>
		/// 左侧当前显示的标签
		/// </summary>
		public int LeftTabIndex
		{
			get { return m_LeftTabIndex; }
		}

		/// <summary>
		/// This and the next three members only forward to m_Setting.
		/// </summary>
		public int GetLeftLabelCount(int TabIndex)
		{
			return m_Setting.GetLeftLabelCount(TabIndex);
		}

		public void GetLeftLabelButtonInfo(int TabIndex, int lblIndex, out string Caption, out int CommandID)
		{
			m_Setting.GetLeftLabelButtonInfo(TabIndex, lblIndex, out Caption, out CommandID);
		}

		public System.Drawing.Color GetColor(string Tag)
		{
			return m_Setting.GetColor(Tag);
		}

		public System.Drawing.Font GetFont(string Tag)
		{
			return m_Setting.GetFont(Tag);
		}

		public void SetUrl(string Url)
		{
			// Sets only the text of combAddress; it does not navigate.
			combAddress.Text = Url;
		}

		/// <summary>
		/// 左侧标签切换：0 任务，1 资料库
		/// </summary>
		public void TabChanged(int Index)
		{
			// Index 0 shows the task type panel and 1 the data tree; any other index hides both.
			// Main menu 3 is visible only for index 1.
			m_LeftTabIndex = Index;
			panelTaskType.Visible = (Index == 0);
			treeViewDataClass.Visible = (Index == 1);
			m_MenuCollection.SetVisibleMainMenu(3, Index == 1);
			ChangeFunctionDisable();
		}

		/// <summary>
		/// 任务类型管理器在构造时即报告第一个资源；菜单状态等InitControls建好全部工具条后再设定
		/// </summary>
		public void SelectedResourceChanged(EntityResource Resource)
		{
			if (m_LeftLabelButtonList != null)
				ChangeFunctionDisable();
		}

		public void SelectTaskChanged(ITaskShower TaskShower)
		{
			// Only the first selected value is shown, and only if it is an ITaskBase; other
			// selections just refresh menu state.
			ITaskBase task = TaskShower.FirstSelectedValue as ITaskBase;
			if (task != null)
				ShowTaskPage(task);
			if (m_LeftLabelButtonList != null)
				ChangeFunctionDisable();
		}

		public void ExtractAbsCountChanged(int CountRemanent, int CountCompleted)
		{
			// Re-posts the same counts to the UI thread so the progress display is only updated
			// there.
			if (InvokeRequired)
				BeginInvoke(new ExtractKeysAbs.dgtCountChanged(ExtractAbsCountChanged), new object[] { CountRemanent, CountCompleted });
			else
				m_ShowExtractProgress.ProgressChanged(CountRemanent, CountCompleted);
		}

		/// <summary>
		/// 新结果达到设定条数时刷新任务页面
		/// </summary>
		public void TaskAutoRefresh(TaskObject task, int NewResultCount)
		{
			// Refreshes when auto refresh is on and the new count is a positive multiple of the
			// threshold; with 20, refresh happens at 20 and 40 but not at 25. A threshold of 0 or
			// less counts as 1. The handle checks keep BeginInvoke from being called before
			// creation or after disposal.
			if (m_Setting.m_DataShowSetting.AutoRefreshDataCount && NewResultCount > 0
				&& NewResultCount % Math.Max(1, m_Setting.m_DataShowSetting.WaittoRefreshDataCount) == 0 && IsHandleCreated && !IsDisposed)
				BeginInvoke(new dgtShowTaskInfos(ShowTaskInfos), new object[] { task });
		}
		#endregion
	}
}
