/*
 * Builds and runs the application's main window. InitializeComponent creates the designer layout:
 * a top toolbar panel, a search and address bar, a left panel holding task types, a data-class
 * tree and a tag list, a right area for tabbed browsing, and a status bar. InitControls, which
 * reports progress through a callback, then re-docks these controls and creates the browser tabs,
 * export and search objects, menus, tool buttons, input bars, status panels and tray icon. The
 * event handlers below read the fields InitControls fills (m_WebBrowser, m_ExportData,
 * m_MenuCollection, m_AutoHintManager), so InitControls must run before tabs change or the form
 * closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FlatTabControl;
using mshtml;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.DalvoLin.DalvoLinControls;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.VALBETOR.UI.AutoHintWindow;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.UI.ShowTask;
using IMainForm = SYRAVIO.VALBETOR.Setting.AllSetting.IMainForm;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.DataManage.DBTEntity;
using SYRAVIO.VALBETOR.DataManage.Entity; 
using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// MainForm 的摘要说明。
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form, IMainForm,IAutoHintWindowServer,ITaskObjectUI,ILeftTabControl,ILabelButtonListSetting,IConTaskTypeManager,IMenuToolBarSetting,IWebBrowserServer,IIEFavoritesServer,IExecuteCommand,IExportServer
	{
		/// <summary>
		/// Creates every control and sets designer-time sizes; many of these are placeholders that
		/// InitControls overrides by docking, for example the 14-pixel-wide treeViewDataClass later
		/// set to Fill. Layout is suspended while properties are set, so docking is computed once
		/// when ResumeLayout runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panelMain = new System.Windows.Forms.Panel();
			this.picline = new System.Windows.Forms.PictureBox();
			this.panelRight = new System.Windows.Forms.Panel();
			this.panelRightTopTools = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.panelTaskType = new System.Windows.Forms.Panel();
			this.treeViewDataClass = new System.Windows.Forms.TreeView();
			this.listViewTags = new System.Windows.Forms.ListView();
			this.panel1 = new System.Windows.Forms.Panel();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pictureBoxLeftTabButton = new System.Windows.Forms.PictureBox();
			this.pictureBoxLeftTab = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelSearchAndAddress = new System.Windows.Forms.Panel();
			this.panelAddress = new System.Windows.Forms.Panel();
			this.combAddress = new System.Windows.Forms.ComboBox();
			this.splitterAddress = new System.Windows.Forms.Splitter();
			this.panelQuickSearch = new System.Windows.Forms.Panel();
			this.txtTempSearchKeywords = new System.Windows.Forms.TextBox();
			this.panelMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picline)).BeginInit();
			this.panelRightTopTools.SuspendLayout();
			this.panelLeft.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeftTabButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeftTab)).BeginInit();
			this.panelSearchAndAddress.SuspendLayout();
			this.panelAddress.SuspendLayout();
			this.panelQuickSearch.SuspendLayout();
			this.SuspendLayout();
			//
			// statusBar1
			//
			this.statusBar1.Location = new System.Drawing.Point(0, 454);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(695, 23);
			this.statusBar1.SizingGrip = false;
			this.statusBar1.TabIndex = 6;
			//
			// imageList1
			//
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			this.imageList1.Images.SetKeyName(2, "");
			this.imageList1.Images.SetKeyName(3, "");
			this.imageList1.Images.SetKeyName(4, "");
			this.imageList1.Images.SetKeyName(5, "");
			this.imageList1.Images.SetKeyName(6, "");
			this.imageList1.Images.SetKeyName(7, "");
			this.imageList1.Images.SetKeyName(8, "");
			this.imageList1.Images.SetKeyName(9, "");
			this.imageList1.Images.SetKeyName(10, "");
			this.imageList1.Images.SetKeyName(11, "");
			this.imageList1.Images.SetKeyName(12, "");
			this.imageList1.Images.SetKeyName(13, "");
			this.imageList1.Images.SetKeyName(14, "");
			this.imageList1.Images.SetKeyName(15, "");
			//
			// panelMain
			//
			this.panelMain.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.panelMain.Controls.Add(this.picline);
			this.panelMain.Controls.Add(this.panelRight);
			this.panelMain.Controls.Add(this.panelRightTopTools);
			this.panelMain.Controls.Add(this.splitter1);
			this.panelMain.Controls.Add(this.panelLeft);
			this.panelMain.Location = new System.Drawing.Point(0, 128);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(632, 256);
			this.panelMain.TabIndex = 5;
			//
			// picline
			//
			this.picline.Cursor = System.Windows.Forms.Cursors.Hand;
			this.picline.Location = new System.Drawing.Point(0, 16);
			this.picline.Name = "picline";
			this.picline.Size = new System.Drawing.Size(6, 119);
			this.picline.TabIndex = 10;
			this.picline.TabStop = false;
			this.toolTip1.SetToolTip(this.picline, "点击隐藏功能面板");
			this.picline.MouseLeave += new System.EventHandler(this.picline_MouseLeave);
			this.picline.Click += new System.EventHandler(this.picline_Click);
			this.picline.MouseEnter += new System.EventHandler(this.picline_MouseEnter);
			//
			// panelRight
			//
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelRight.Location = new System.Drawing.Point(203, 40);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new System.Drawing.Size(429, 216);
			this.panelRight.TabIndex = 14;
			this.panelRight.Resize += new System.EventHandler(this.panelRight_Resize);
			//
			// panelRightTopTools
			//
			this.panelRightTopTools.Controls.Add(this.panel3);
			this.panelRightTopTools.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelRightTopTools.Location = new System.Drawing.Point(203, 0);
			this.panelRightTopTools.Name = "panelRightTopTools";
			this.panelRightTopTools.Size = new System.Drawing.Size(429, 40);
			this.panelRightTopTools.TabIndex = 13;
			//
			// panel3
			//
			this.panel3.BackColor = System.Drawing.Color.Transparent;
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.ForeColor = System.Drawing.Color.Transparent;
			this.panel3.Location = new System.Drawing.Point(418, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(11, 40);
			this.panel3.TabIndex = 0;
			//
			// splitter1
			//
			this.splitter1.Location = new System.Drawing.Point(200, 0);
			this.splitter1.MinExtra = 125;
			this.splitter1.MinSize = 125;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 256);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			this.splitter1.DoubleClick += new System.EventHandler(this.picline_Click);
			//
			// panelLeft
			//
			this.panelLeft.Controls.Add(this.panelTaskType);
			this.panelLeft.Controls.Add(this.treeViewDataClass);
			this.panelLeft.Controls.Add(this.listViewTags);
			this.panelLeft.Controls.Add(this.panel1);
			this.panelLeft.Controls.Add(this.pictureBox3);
			this.panelLeft.Controls.Add(this.panel2);
			this.panelLeft.Controls.Add(this.pictureBoxLeftTabButton);
			this.panelLeft.Controls.Add(this.pictureBoxLeftTab);
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeft.Location = new System.Drawing.Point(0, 0);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(200, 256);
			this.panelLeft.TabIndex = 0;
			//
			// panelTaskType
			//
			this.panelTaskType.Location = new System.Drawing.Point(16, 80);
			this.panelTaskType.Name = "panelTaskType";
			this.panelTaskType.Size = new System.Drawing.Size(168, 100);
			this.panelTaskType.TabIndex = 6;
			//
			// treeViewDataClass
			//
			this.treeViewDataClass.FullRowSelect = true;
			this.treeViewDataClass.HideSelection = false;
			this.treeViewDataClass.Location = new System.Drawing.Point(112, 144);
			this.treeViewDataClass.Name = "treeViewDataClass";
			this.treeViewDataClass.ShowNodeToolTips = true;
			this.treeViewDataClass.Size = new System.Drawing.Size(14, 80);
			this.treeViewDataClass.TabIndex = 5;
			this.treeViewDataClass.Visible = false;
			this.treeViewDataClass.VisibleChanged += new System.EventHandler(this.treeViewDataClass_VisibleChanged);
			this.treeViewDataClass.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewDataClass_AfterSelect);
			this.treeViewDataClass.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewDataClass_MouseDown);
			//
			// listViewTags
			//
			this.listViewTags.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewTags.LargeImageList = this.imageList1;
			this.listViewTags.Location = new System.Drawing.Point(168, 0);
			this.listViewTags.MultiSelect = false;
			this.listViewTags.Name = "listViewTags";
			this.listViewTags.ShowItemToolTips = true;
			this.listViewTags.Size = new System.Drawing.Size(16, 240);
			this.listViewTags.SmallImageList = this.imageList1;
			this.listViewTags.StateImageList = this.imageList1;
			this.listViewTags.TabIndex = 13;
			this.listViewTags.UseCompatibleStateImageBehavior = false;
			this.listViewTags.Visible = false;
			this.listViewTags.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewTags_MouseUp);
			//
			// panel1
			//
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 82);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(2, 174);
			this.panel1.TabIndex = 11;
			//
			// pictureBox3
			//
			this.pictureBox3.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBox3.Location = new System.Drawing.Point(0, 64);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(198, 18);
			this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox3.TabIndex = 15;
			this.pictureBox3.TabStop = false;
			this.pictureBox3.MouseLeave += new System.EventHandler(this.pictureBox3_MouseLeave);
			this.pictureBox3.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox3_MouseMove);
			this.pictureBox3.Click += new System.EventHandler(this.pictureBox3_Click);
			this.pictureBox3.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox3_Paint);
			//
			// panel2
			//
			this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(198, 64);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(2, 192);
			this.panel2.TabIndex = 12;
			//
			// pictureBoxLeftTabButton
			//
			this.pictureBoxLeftTabButton.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBoxLeftTabButton.Location = new System.Drawing.Point(0, 32);
			this.pictureBoxLeftTabButton.Name = "pictureBoxLeftTabButton";
			this.pictureBoxLeftTabButton.Size = new System.Drawing.Size(200, 32);
			this.pictureBoxLeftTabButton.TabIndex = 18;
			this.pictureBoxLeftTabButton.TabStop = false;
			//
			// pictureBoxLeftTab
			//
			this.pictureBoxLeftTab.Dock = System.Windows.Forms.DockStyle.Top;
			this.pictureBoxLeftTab.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxLeftTab.Name = "pictureBoxLeftTab";
			this.pictureBoxLeftTab.Size = new System.Drawing.Size(200, 32);
			this.pictureBoxLeftTab.TabIndex = 0;
			this.pictureBoxLeftTab.TabStop = false;
			//
			// panelTop
			//
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(695, 40);
			this.panelTop.TabIndex = 0;
			//
			// panelSearchAndAddress
			//
			this.panelSearchAndAddress.Controls.Add(this.panelAddress);
			this.panelSearchAndAddress.Controls.Add(this.splitterAddress);
			this.panelSearchAndAddress.Controls.Add(this.panelQuickSearch);
			this.panelSearchAndAddress.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelSearchAndAddress.Location = new System.Drawing.Point(0, 40);
			this.panelSearchAndAddress.Name = "panelSearchAndAddress";
			this.panelSearchAndAddress.Size = new System.Drawing.Size(695, 32);
			this.panelSearchAndAddress.TabIndex = 1;
			//
			// panelAddress
			//
			this.panelAddress.BackColor = System.Drawing.Color.Transparent;
			this.panelAddress.Controls.Add(this.combAddress);
			this.panelAddress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelAddress.Location = new System.Drawing.Point(313, 0);
			this.panelAddress.Name = "panelAddress";
			this.panelAddress.Size = new System.Drawing.Size(382, 32);
			this.panelAddress.TabIndex = 1;
			//
			// combAddress
			//
			this.combAddress.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.combAddress.Location = new System.Drawing.Point(93, 6);
			this.combAddress.Name = "combAddress";
			this.combAddress.Size = new System.Drawing.Size(192, 20);
			this.combAddress.TabIndex = 12;
			this.combAddress.Text = "http://";
			//
			// splitterAddress
			//
			this.splitterAddress.Location = new System.Drawing.Point(312, 0);
			this.splitterAddress.Name = "splitterAddress";
			this.splitterAddress.Size = new System.Drawing.Size(1, 32);
			this.splitterAddress.TabIndex = 8;
			this.splitterAddress.TabStop = false;
			//
			// panelQuickSearch
			//
			this.panelQuickSearch.BackColor = System.Drawing.Color.Transparent;
			this.panelQuickSearch.Controls.Add(this.txtTempSearchKeywords);
			this.panelQuickSearch.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelQuickSearch.Location = new System.Drawing.Point(0, 0);
			this.panelQuickSearch.Name = "panelQuickSearch";
			this.panelQuickSearch.Size = new System.Drawing.Size(312, 32);
			this.panelQuickSearch.TabIndex = 0;
			this.panelQuickSearch.Resize += new System.EventHandler(this.panelQuickSearch_Resize);
			//
			// txtTempSearchKeywords
			//
			this.txtTempSearchKeywords.Location = new System.Drawing.Point(56, 8);
			this.txtTempSearchKeywords.MaxLength = 40;
			this.txtTempSearchKeywords.Name = "txtTempSearchKeywords";
			this.txtTempSearchKeywords.Size = new System.Drawing.Size(100, 21);
			this.txtTempSearchKeywords.TabIndex = 0;
			//
			// MainForm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(695, 477);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.panelSearchAndAddress);
			this.Controls.Add(this.panelTop);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(640, 480);
			this.Name = "MainForm";
			this.Text = "Form1";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.panelMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.picline)).EndInit();
			this.panelRightTopTools.ResumeLayout(false);
			this.panelLeft.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeftTabButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeftTab)).EndInit();
			this.panelSearchAndAddress.ResumeLayout(false);
			this.panelAddress.ResumeLayout(false);
			this.panelQuickSearch.ResumeLayout(false);
			this.panelQuickSearch.PerformLayout();
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Every AddInitProgress call passes 2 except one that passes 4, for a total of 24 units
		/// across the method; adding or removing steps changes that total.
		/// </summary>
		public void InitControls(Setting.Schedule.dgtAddInitProgress AddInitProgress) 
		{
			//层次设定
			this.panelMain.Dock = DockStyle.Fill;
			this.panelLeft.Dock = DockStyle.Left;
			// The tree takes the left panel's height before it switches to Fill docking, and the
			// tag list is docked at the bottom of the same panel.
			this.treeViewDataClass.Height = this.panelLeft.Height;
			this.treeViewDataClass.Dock = DockStyle.Fill;
			this.listViewTags.Dock = DockStyle.Bottom;
			this.treeViewDataClass.ImageList = this.imageList1;
			this.treeViewDataClass.Scrollable = true;
			this.treeViewDataClass.AllowDrop =true;
			this.panelTaskType.Dock =DockStyle.Fill;
			//flatTabControl初始化
			flatTabControl1 = new FlatTabControl.FlatTabControl();
			this.flatTabControl1.Dock =DockStyle.Fill;
			this.flatTabControl1.ImageList =imageList1;
			this.flatTabControl1.Alignment =TabAlignment.Top;
			this.flatTabControl1.Click +=new EventHandler(flatTabControl1_Click);
			this.flatTabControl1.SelectedIndexChanged  +=new EventHandler(flatTabControl1_SelectedIndexChanged);
			this.flatTabControl1.DoubleClick +=new EventHandler(flatTabControl1_DoubleClick);
			// The browser wrapper gets the tab control, the address combo and this form, so new
			// pages open as tabs and their URLs can be written to the address box.
			this.m_WebBrowser = new SYRAVIO.VALBETOR.UI.MyWebBrowser(this.flatTabControl1,this.combAddress,this,this.m_Setting);
			m_WebBrowser.NavigateInNewBrowser(m_Setting.WelcomePageUrl,new WebBrowserNavigateUrl());
			this.panelRight.Controls.Add(this.flatTabControl1);


			this.Text=this.m_Setting.GetLableText("MainFormCaption");
			AddInitProgress(2);
						
			TaskObject.InitStaticInfo(this,m_Setting.Resources,m_Setting.QuickSearchSetting);
			AddInitProgress(2);
			// The export object is loaded from a DLL path built as SettingPath plus the configured
			// client DLL name, using the configured class name; when creation returns null,
			// InitialFromServer is skipped.
			m_ExportData = ExportDataBase.CreateExportDataObject(this.m_Setting.SettingPath+GetExportSetting("ExportDataToServer","ClientDllName"),GetExportSetting("ExportDataToServer","ClientClassName"));
			if (m_ExportData!=null) m_ExportData.InitialFromServer(this);
			m_CreateUploadData = new CreateUploadData();

			m_InfoDataBase = new InfoDataBase(Setting.Schedule.DBOData);
			m_JobSearchAdapter = JobSearchAdapter.CreateObject(this.m_Setting.SettingPath);
			m_ImageListMenu = new ImageList();
			m_Setting.LoadPictureToImageList(m_ImageListMenu,"tb",".gif");
			m_MenuCollection = new MyMenuCollection (m_ImageListMenu,this);
			AddInitProgress(2);
			//设置主框架应当初始状态
			ExecuteCommand((int)MenuID.IEFavoritesList_Call);
		
			AddInitProgress(2);
			
			//生成并设定上工具条图标按钮
			m_TopPicButtons=PicButtonArray.CreatePicButton3StatusArray("TopToolBar",this.panelTop,m_Setting,this,0);
			m_TopPicButtons.SetPosition(2,0,0);
            
			AddInitProgress(2);
			
			//地址栏、快速搜索栏
			Image AddressBackGround =m_Setting.LoadPicture("AddressBarBG.jpg"); 
			m_ComboxAddress = new HistoryComboBox(this.combAddress,m_Setting);
			
			AddInitProgress(2);
			// The quick-search bar's button sends MenuID.WindowWebSearch to this form through its
			// command interface; the address bar further down sends WindowNavigateAddress in the
			// same way.
			new InputBar(panelQuickSearch,this.txtTempSearchKeywords,m_Setting.GetLableText("QuickSearchCaption"),
				AddressBackGround,m_Setting.LoadPicture("Search.jpg"),m_Setting.AddressBarColors,
				m_Setting.GetFont("AddressBar"),m_Setting.GetLableText("QuickSearchBtn"),this,(int)MenuID.WindowWebSearch);
				
			AddInitProgress(2);
			this.splitterAddress.BackColor = m_Setting.GetColor("AddressBarSplitBG");
			new InputBar(panelAddress,this.combAddress,m_Setting.GetLableText("AddressCaption"),
				AddressBackGround,m_Setting.LoadPicture("Navigate.jpg"),m_Setting.AddressBarColors,
				m_Setting.GetFont("AddressBar"),m_Setting.GetLableText("AddressBtn"),this,(int)MenuID.WindowNavigateAddress);
			AddInitProgress(2);
			m_BrowserTools = PicButtonArray.CreatePicButton3StatusArray("BrowserTool",panelRightTopTools,m_Setting,this,2);
		
			this.Menu=m_MenuCollection.mainMenu ;
			
			#region 右侧菜单设置
			// Only the first top-level menu whose text exactly matches the View caption gets the
			// panel-visibility items. The control array and the caption array are paired by index,
			// so both must keep the same length and order.
			foreach(MenuItem mnu in this.Menu.MenuItems) 
			{
				if (mnu.Text=="视图(&V)")
				{
					
					SettingFrmView SetFrm = new SettingFrmView(
						new Control[] {this.panelTop,this.panelSearchAndAddress,this.pictureBoxLeftTab,this.pictureBoxLeftTabButton
						,this.pictureBox3,this.panelRightTopTools},
						new string[] {"IE工具栏","地址栏","任务和数据管理","任务工具","查看标签","编辑摘要工具"});
					SetFrm.ShowInMenu(mnu);
				break;
				}
			}
			#endregion
			//生成左侧任务
			m_ConTaskTypeManager = new ConTaskTypeManager(this.panelTaskType,0,this.m_Setting,this,null);
			AddInitProgress(2);
			this.flatTabControl1.ContextMenu =m_MenuCollection.ContextMenuBrowseTab;
			this.setImageList();
			//为显示任务类型，隐藏主菜单项目
			m_MenuCollection.SetVisibleMainMenu(3,false);
			// Charge nodes are shown for any setting value except "0"; for example, "1" shows them
			// and "0" hides them.
			DirectoryTreeView.bShowChargeNode =(m_Setting.GetStringInfo("SystemSet","HideChargeNode")!="0");
			Setting.Schedule.SetTreeView(this.treeViewDataClass,0);
		
			AddInitProgress(4);
			
			//自动提示窗口初始化
			m_AutoHintManager = new AutoHintWindow.AutoHintManager(this);
			SetLine();
			AddInitProgress(2);
			this.flatTabControl1.SelectedIndexChanged  +=new EventHandler(flatTabControl1_SelectedIndexChanged);
			
			// Image.FromFile throws if these files are absent from the image folder under the
			// startup directory.
			this.pictureBox3.BackgroundImage = System.Drawing.Image.FromFile(Application.StartupPath+"/image/showTagsBack.jpg");  
			this.pictureBox3.Image = System.Drawing.Image.FromFile(Application.StartupPath+"/image/showTagsButton.jpg");  
			this.picline.BackgroundImage= System.Drawing.Image.FromFile(Application.StartupPath+"/image/line_True.gif");
			// Five panels are added in a fixed order: 0 holds the caption, 1 to 3 are centered
			// with widths 100, 50 and 50, and 4 springs and is owner-drawn. ShowExtractProgress
			// receives panels 1 to 4 by index, so this order must be kept.
			StatusBarPanel sp = new StatusBarPanel();
			sp.Width = 100;
			sp.Text = m_Setting.ApplicationCaption;
			this.statusBar1.Panels.Add(sp);
			sp = new StatusBarPanel();
			sp.Width =100;
			sp.Alignment = HorizontalAlignment.Center;
			this.statusBar1.Panels.Add(sp);
			sp = new StatusBarPanel();
			sp.Width =50;
			sp.Alignment = HorizontalAlignment.Center;
			this.statusBar1.Panels.Add(sp);
			
			sp = new StatusBarPanel();
			sp.Width =50;
			sp.Alignment = HorizontalAlignment.Center;
			this.statusBar1.Panels.Add(sp);
			
			sp = new StatusBarPanel();
			sp.AutoSize = StatusBarPanelAutoSize.Spring;
			sp.Style = StatusBarPanelStyle.OwnerDraw;
			this.statusBar1.Panels.Add(sp);
			
			m_ShowExtractProgress = new ShowExtractProgress(m_Setting.GetStringInfo("ExtractProgressInfo","Status"),
				m_Setting.GetStringInfo("ExtractProgressInfo","Remanent"),
				m_Setting.GetStringInfo("ExtractProgressInfo","Completed"),
				m_Setting.GetStringInfo("ExtractProgressInfo","Progress"),
				this.statusBar1.Panels[1], this.statusBar1.Panels[2],this.statusBar1.Panels[3],this.statusBar1.Panels[4]	);
			
			LeftTabControl lt = new LeftTabControl(this,m_Setting,this.pictureBoxLeftTab);
			this.pictureBoxLeftTabButton.BackgroundImage =m_Setting.LoadPicture("LeftButtonBG.jpg");
			m_LeftLabelButtonList = new LabelButtonList(this.pictureBoxLeftTabButton,this,this);
			
			// The tray icon starts hidden and shares the menu collection's notify-icon context
			// menu.
			m_NotifyIcon = new NotifyIcon();
			m_NotifyIcon.ContextMenu = this.m_MenuCollection.ContextMenuNotifyIcon;
			m_NotifyIcon.Icon =new System.Drawing.Icon(m_Setting.PicturePath+"DalvoLin.ico");
			m_NotifyIcon.Text = this.Text;
			m_NotifyIcon.Visible = false;
			m_NotifyIcon.DoubleClick +=new System.EventHandler(this.m_NotifyIcon_DoubleClick);

			m_CreateHtmlFile = new CreateHtmlFile(m_Setting.SettingPath,m_Setting.IReadModePageSetting);
			ChangeFunctionDisable();
		}
		/// <summary>
		/// Returns true when no job-search adapter was created; otherwise it returns whatever the
		/// adapter's Initial reports for the current user info.
		/// </summary>
		public bool TestOtherServerInfoSuccess() 
		{
			bool bSuccess = true;
			if (m_JobSearchAdapter!=null) 
			{
				bSuccess = m_JobSearchAdapter.Initial(this,m_Setting.UserInfo);
			}
			return bSuccess;
		}
		private void DrawStatusBarPanel(int i,int count) 
		{
			Graphics gp = this.CreateGraphics();
			Brush br = new SolidBrush(Color.Red);
			Rectangle rect =this.statusBar1.DisplayRectangle;
			Pen pen1 = new Pen(br);
			gp.FillRectangle(br,rect);
			gp.DrawRectangle(pen1,rect);
		}
		/// <summary>
		/// While a search runs, the user must confirm message 3001, and then message 508 if the
		/// export object cannot exit. Otherwise, 508 is asked when export cannot exit, and 505 when
		/// it can. Any refusal cancels the close. Only an accepted close stops the auto-hint
		/// manager and uninitializes export.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if  (TaskObject.SDManager.IsSearching) 
			{
				e.Cancel =!this.m_Setting.MessageBox.GetMessageOk(3001);
				if ((!e.Cancel)&&(!this.m_ExportData.CanExit)) e.Cancel =!this.m_Setting.MessageBox.GetMessageOk(508);
			}
			else 
				if (!this.m_ExportData.CanExit) e.Cancel =!this.m_Setting.MessageBox.GetMessageOk(508);
				else e.Cancel =!this.m_Setting.MessageBox.GetMessageYes(505);
			if (!e.Cancel) 
			{
				m_AutoHintManager.Exit();
				this.m_ExportData.UnInitial();
			}
		}

		/// <summary>
		/// Clicking the already-selected node sets SelectedNode to null and back, so that selecting
		/// it again raises AfterSelect. A right-click on a node selects it and attaches the
		/// data-class context menu; a right-click on empty space removes the menu so none appears.
		/// </summary>
		private void treeViewDataClass_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point currentPoint = new Point(e.X,e.Y);
			TreeView  tv = (TreeView)sender;
			if ((tv.GetNodeAt(currentPoint)!=null)&&(tv.GetNodeAt(currentPoint)==tv.SelectedNode))
			{
				tv.SelectedNode = null;
				tv.SelectedNode =tv.GetNodeAt(currentPoint);
			}
			if (e.Button ==MouseButtons.Right) 
			{
				TreeNode tn = tv.GetNodeAt(currentPoint);
				if (tn!=null) 
				{
					tv.SelectedNode = tn;
					this.treeViewDataClass.ContextMenu =this.m_MenuCollection.ContextMenuDataClass;
				}
				else this.treeViewDataClass.ContextMenu =null;
			}
		}
		/// <summary>
		/// The selected tab gets the selected color and every other tab the unselected color. The
		/// address box then copies the current document's URL; any exception from reading the COM
		/// document is swallowed, leaving the address unchanged.
		/// </summary>
		private void flatTabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.flatTabControl1.SelectedTab!=null) 
			{
				((TabControl)sender).SelectedTab.BackColor =this.m_Setting.GetColor("BrowserTabSelected");
				for (int i=0;i<flatTabControl1.TabPages.Count;i++)
				{
					if (flatTabControl1.SelectedIndex !=i) 
					{
						flatTabControl1.TabPages[i].BackColor =this.m_Setting.GetColor("BrowserTabNotSelected");
					}
				}
				if (m_WebBrowser.NowWebBrowser !=null) 
				{
					try 
					{
						IHTMLDocument2 doc = m_WebBrowser.NowWebBrowser.Document as IHTMLDocument2;
						if (doc!=null)
						{
							this.combAddress.Text =doc.url;
							this.ChangeFunctionDisable();
						}
					}
					catch 
					{
					}
				}
			}
		}
		/// <summary>
		/// Returns 0 when no node is selected; otherwise it casts the node's Tag to
		/// EntityDirectory, which throws for any other tag type.
		/// </summary>
		private int NowDirID 
		{
			get 
			{
				if (this.treeViewDataClass.SelectedNode!=null)
					return ((EntityDirectory)this.treeViewDataClass.SelectedNode.Tag).TBID;  
				else return 0;				  
			}
		}
		
		/// <summary>
		/// Reads the Tag of the current browser, so it assumes NowWebBrowser is not null.
		/// </summary>
		private WebBrowserObject NowWebBrowserTag 
		{
			get { return (WebBrowserObject)this.m_WebBrowser.NowWebBrowser.Tag;}
		}
		/// <summary>
		/// Passes one null reference for the flags, target frame, post data and headers of the
		/// ActiveX Navigate call, so the page loads in the current tab with default settings.
		/// </summary>
		private void NavigateInCurrentBrowser(string Url) 
		{
			object o1 = null; 
			m_WebBrowser.NowWebBrowser.Navigate(Url,ref o1,ref o1,ref o1,ref o1);
		}
	}
}
