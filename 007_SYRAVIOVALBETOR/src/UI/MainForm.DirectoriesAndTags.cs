/*
 * Drives the directory tree, the tag list and the pages shown in the embedded browser. Selecting a
 * directory node renders the first page of that directory's data into a template file, loads it
 * into the browser and refills the tag list for that directory. Clicking a tag does the same for
 * all data carrying that tag. Dialog helpers create, move and merge directories and add data to
 * them, then rebuild the tree or re-run the selection handler so the view matches. Task progress
 * reports are marshalled onto the form's thread, and a finished task either shows its data or adds
 * an entry to the hint window. The remaining handlers cover the splitter toggle, the show-tags
 * button, reading text from the browser page, and hiding the form when it is minimized.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Drawing;

using SYRAVIO.DalvoLin.DalvoLinControls;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.DataManagerForm;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI.AutoHintWindow;
using SYRAVIO.VALBETOR.UI.ImportExport;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.DataManage;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.GeneralBase;
using AxSHDocVw;

namespace SYRAVIO.VALBETOR.UI
{
	public partial class MainForm : Form, AllSetting.IMainForm, IAutoHintWindowServer, ITaskObjectUI, ILeftTabControl, ILabelButtonListSetting, IConTaskTypeManager, IMenuToolBarSetting, IWebBrowserServer, IIEFavoritesServer, IExecuteCommand, IExportServer
	{
		// 事件方法
		// 用于创建或更改Directory,Directory的节点
		// 当Directory被添加，但是nodes为null时用于树型结构中//
		/// <summary>显示编辑文件夹对话框
		/// </summary>
		/// <param name="Dir">文件夹实例</param>
		/// <param name="DirNode">文件夹对应的树图中的节点</param>
		/// <param name="ParentNode">父节点</param>
		void ShowModifyDir(EntityDirectory Dir, TreeNode DirNode, TreeNode ParentNode)
		{
			// For a new directory the parent ID is copied from ParentNode's Tag before the dialog
			// opens, so ParentNode must be non-null and carry an EntityDirectory in that case.
			if (Dir.IsNew)
				Dir.TBParentID = ((EntityDirectory)ParentNode.Tag).TBID;
			FrmDir frm = new FrmDir(m_Setting, Dir);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				// A null DirNode marks a newly created directory: a node is built from the entity
				// and appended under ParentNode with image indexes 10 and 11, which are node.gif
				// and node_s.gif in setImageList order. An existing node only gets its text
				// refreshed.
				if (DirNode == null)//新建，加入树形结构中
				{
					DirNode = DirectoryTreeView.GetNodeFromEntity(Dir, false);
					DirNode.SelectedImageIndex = 11;
					DirNode.ImageIndex = 10;
					ParentNode.Nodes.Add(DirNode);
				}
				else
					DirNode.Text = Dir.TBName;
				// Selecting the root first means the following assignment is always a change of
				// selection, so AfterSelect fires for DirNode even if it was already selected.
				treeViewDataClass.SelectedNode = treeViewDataClass.Nodes[0];
				treeViewDataClass.SelectedNode = DirNode;

			}
		}
		/// <summary>显示"选择文件夹"对话框，将选择的文件夹中内容与当前文件夹交互
		/// </summary>
		/// <param name="type">对话框类型：1为移动，2为合并，3为添加数据</param>
		void ShowSelectDir(int type, string OtherInfo, JobSearchAdapter m_JobSearchAdapter)
		{
			// The current directory ID is read before the dialog opens, and every case below acts
			// on this captured value.
			int nowid = NowDirID;
			FrmSelectDir frm = new FrmSelectDir(m_Setting, type, type < 100, treeViewDataClass);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				EntityDirectory dir = (EntityDirectory)frm.SelectNode.Tag;
				switch (type)
				{
					case 1://移动
						// Move: a directory entity for the captured ID gets the chosen directory
						// as parent, and the update is given the column names TBID and TBParentID.
						// The whole tree is rebuilt only when the update returns a positive count.
						EntityDirectory dirtmp = new EntityDirectory(nowid);
						dirtmp.TBParentID = dir.TBID;
						if (dirtmp.ModifyEntity("TBID", "TBParentID") > 0)
							Schedule.SetTreeView(treeViewDataClass, 0);
						break;
					case 2://合并
						// Merge: the selected node does not change, so the AfterSelect handler is
						// called directly to reload the page and tag list.
						EntityDirectory.UniteDir(nowid, dir.TBID, m_Setting.MessageBox);
						TreeViewEventArgs e = new TreeViewEventArgs(treeViewDataClass.SelectedNode, TreeViewAction.Unknown);
						treeViewDataClass_AfterSelect(treeViewDataClass, e);
						break;
					case 3:
						int result = 0;
						// Job resources store job info fetched through the adapter. Resource ID
						// 278 uses the JobDetail1 action and every other resource uses JobDetail;
						// all other resource types go through AddData.
						if (NowWebBrowserTag.TaskObject.ResourceType == (int)InfoResourceType.Job)
							result = Convert.ToInt32(EntityDataTable.AddJobData(dir.TBID, OtherInfo, m_ConTaskTypeManager.NowResource.TBID, m_JobSearchAdapter.GetJobInfo(OtherInfo,m_JobSearchAdapter.GetUrl( m_ConTaskTypeManager.NowResource.TBID == 278 ? JobSearchActionKind.JobDetail1 : JobSearchActionKind.JobDetail, ""))));
						else
							result = Convert.ToInt32(EntityDataTable.AddData(dir.TBID, OtherInfo, m_ConTaskTypeManager.NowResource.TBID, "",m_Setting.MessageBox));
						// A nonzero result is shown as a message code and triggers a resource
						// refresh. A zero result shows nothing.
						if (result != 0)
						{
							m_Setting.MessageBox.ShowMessage(result);
							ExecuteCommand((int)MenuID.ResourceRefresh);
						}
						break;
				}
			}
		}
		/// <summary>导入导出数据
		/// </summary>
		/// <param name="type">类型</param>
		/// <param name="OtherInfo">附加信息</param>
		/// <returns></returns>
		bool ShowImportExport(int type, string OtherInfo)
		{
			// Returns true only when the dialog is closed with OK.
			ImportExportData ImportExportData = new ImportExportData(type, OtherInfo);
			FrmImportExport frm = new FrmImportExport(m_Setting, ImportExportData);
			return (frm.ShowDialog() == DialogResult.OK);
		}
		/// <summary>取得大小，使标签云一致
		/// </summary>
		/// <param name="ImgFileName">文件名称</param>
		/// <param name="width">宽度</param>
		/// <param name="height">高度</param>
		void GetImageSize(string ImgFileName, out int width, out int height)
		{
			// The file name is taken relative to the startup folder. A missing file yields 0 by 0.
			ImgFileName = Application.StartupPath + @"\" + ImgFileName;
			if (File.Exists(ImgFileName))
			{
				Image image = Image.FromFile(ImgFileName);
				width = 135;
				// Width is fixed at 135 and height keeps the aspect ratio. For example, a 270 by
				// 180 image gives a scale of 0.5 and a height of 90.
				height = (int)(image.Height *((double) width / (double)image.Width));
			}
			else
				width = height = 0;
		}
		/// <summary>
		/// In tag mode, hewb.dirid holds a tag ID, every matching row is loaded at once, and count
		/// is the row count. In directory mode only page hewb.ThisPage of size DataCountPerPage is
		/// fetched, filtered by directory ID and a title LIKE keyword, and count is filled through
		/// the query's ref parameter.
		/// </summary>
		private DataTable GetPageData(WebBrowserObject hewb, out int count)
		{
			DataTable dt;
			if (hewb.BType == enuBrowserType.Tags)
			{
				dt = EntityDataTable.GetAllDataByTagID("", hewb.orderby, 1, hewb.dirid);
				count = dt.Rows.Count;
			}
			else
			{//单纯的按照文件夹内容时，可以使用分页执行sql语句，为了统一分页方式
				count = 0;
				dt = new EntityDataTable().GetAllEntityByValues(new object[] { hewb.dirid, hewb.keyword }, new string[] { "TBDirectoryID", "TBTitle" }, new string[] { "=", "like" }, "", new string[] { hewb.orderby }, new string[] { "1" },hewb.ThisPage, m_Setting.m_DataShowSetting.DataCountPerPage, ref count);
			}
			return dt;
		}

		/// <summary>显示当前文件夹下的标签列表
		/// </summary>
		/// <param name="lv">要添加列表的ListView控件</param>
		void SetListView(ListView lv, int id)
		{
			Cursor = Cursors.WaitCursor;
			lv.Items.Clear();
			// The tooltip prefix is read once and joined with each tag's usage sum.
			string tagsSum = m_Setting.GetStringInfo("SystemData", "TagsSum");
			foreach (EntityTags tags in EntityTags.GetEntityTagsByDirID(id))
			{
				ListViewItem li = new ListViewItem(tags.TBName);
				// The usage sum picks one of the ten tag images, indexes 0 to 9 in imageList1.
				li.ImageIndex = GetImageIndex(tags.Sum);
				li.Tag = tags;
				li.ToolTipText = tagsSum + tags.Sum;
				lv.Items.Add(li);
			}
			Cursor = Cursors.Default;
		}
		public static int GetImageIndex(int sum)
		{
			// Thresholds map a tag count to an image index: sum 0..2 gives 0, 3..6 gives 1, and so
			// on up to 285 or more. The loop returns 0..8, and anything above 284 gives the tenth
			// tag image, index 9.
			int[] thresholds = new int[] { 2, 6, 12, 22, 28, 64, 106, 174, 284 };
			// For example, a sum of 50 passes 2, 6, 12, 22 and 28 and stops at 64, so the method
			// returns 5. A negative sum returns 0.
			for (int i = 0; i < thresholds.Length; i++)
			{
				if (sum <= thresholds[i])
					return i;
			}
			return 9;
		}

		int NowTaskID { get { return m_ConTaskTypeManager.NowTask.TBID; } }
		//正在执行的任务结束事件代理//
		void TaskProgressChangedInMainForm(TaskObject task, int NowIndex, int Sum, int NewResultCount)
		{
			// Progress is pushed on every report. The completion branch runs only once the task
			// reports IsExecuteEnd.
			m_ConTaskTypeManager.UpdateTaskProgress(task, NowIndex, Sum);
			if (task.IsExecuteEnd)
			{
				System.GC.Collect();
				// Results are displayed only while the form is visible and not minimized.
				// Resetting auto-execute and updating the enabled functions happen either way.
				if (Visible && WindowState != FormWindowState.Minimized)
				{
					// Temporary tasks and mail-resource tasks show their data directly. Other
					// tasks go through ShowTaskInfos, which may also add a hint-window entry.
					if (task.IsTempTask || task.ResourceType == (int)InfoResourceType.Mail)//任务类型为标签模式
						ShowTaskData(task);
					else
						ShowTaskInfos(task);
				}
				task.ResetAutoExecute(false);//把任务恢复成自动状态	
				ChangeFunctionDisable();
			}
		}

		//正在执行的任务结束事件代理//
		void ITaskObjectUI.TaskProgressChanged(TaskObject task, int NowIndex, int Sum, int NewResultCount)
		{
			// Invoke runs the handler on the form's thread and waits for it. It is skipped before
			// the handle exists or after disposal, because Invoke needs a live handle.
			if (IsHandleCreated && !IsDisposed)
			{
				Invoke(new dgtTaskProgressChanged(this.TaskProgressChangedInMainForm), new object[] { task, NowIndex, Sum, NewResultCount });
			}
		}
		void ShowTaskInfos(object obj)
		{
			// The parameter is typed object so this method also fits the dgtShowTaskInfos delegate
			// used by the auto-refresh callback in BeginWaiting.
			TaskObject task = obj as TaskObject;
			// Data is redisplayed only if the current browser tab shows this same task.
			if (NowWebBrowserTag.IsObject(task))
				ShowTaskData(task);
			if (m_Setting.m_DataShowSetting.TaskWindowIsShow)
			{
				int[] getdataindexs; string[] count;
				string[] getdatetime;
				// A hint entry is added only when the task window setting is on, the task has
				// finished and GetNewResultInfos reports new results.
				if (task.IsExecuteEnd && task.GetNewResultInfos(out getdataindexs, out count, out getdatetime))
				{
					m_AutoHintManager.AddNewTask(task, task.TBName, task.TBLastExecuteTime.ToShortTimeString(), task.ParentResource.TBName, getdataindexs, count, getdatetime);				
				}
			}
		}

		//在当前选中的文本框中导航到某个网页
		//如果是请求简历的执行的网站，则导航到请求简历的页面
		//如果要看的是需要请求简历但是又没有请求到简历的话，就返回到请求简历的页面
		public void ShowTaskPage(ITaskBase task)
		{
			// Navigation tasks open the adapter's URL for the task ID only while the adapter is
			// valid.
			if (task is TaskNavigateUrl && m_JobSearchAdapter.IsValiable)
			{			
				m_WebBrowser.LoadWebBrowser(m_JobSearchAdapter.GetUrl( task.ID, null), new WebBrowserNavigateUrl());
			}
			else if (task is TaskObjectTrait)
			{
				//网站判断标志中读取标志//
				//标签页内容显示在主页面里
				string pageFile = Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TempleTraitPageTemp");
				// The trait template is filled with the site's web state for the task ID and the
				// task text, then written to pageFile. The browser then loads the TempleTraitMain
				// page, not pageFile itself.
				ReadWriteConfig.SetTraitPage(Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TempleTraitPage"), pageFile, EntityWebSite.GetTraitWebState(task.ID), task.ToString());
				WebBrowserObject hewb = new WebBrowserObjectTraitPage();
				m_WebBrowser.LoadWebBrowser(Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TempleTraitMain"), hewb);
			}
			else if (task is TaskObject)
			{
				ShowTaskData(task);
			}
		}
		//选中后显示页面
		private void treeViewDataClass_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode tn = e.Node;
			int dirid = 0;
			// A null node or a node with ID 0 counts as the root: the browser shows left-tab page
			// URL 1 instead of a data page.
			if (tn != null)
				dirid = ((EntityDirectory)tn.Tag).TBID;
			if (dirid != 0)
			{
				WebBrowserObject hewb = new WebBrowserObjectDirectoryData();
				hewb.dirid = dirid;
				hewb.orderby = "TBCreateTime";
				hewb.keyword = "";
				//----数据页面-----
				string pageFile = Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplepateTemp");
				int dataCount = 0;
				// Only page 1 is queried, filtered by directory ID and ordered by TBCreateTime.
				// The total returned through dataCount goes to the template with the page number
				// and page size.
				DataTable Datas = new EntityDataTable().GetAllEntityByValues(new object[] { dirid }, new string[] { "TBDirectoryID" }, new string[] { "=" }, "", new string[] { hewb.orderby }, new string[] { "1" }, 1, m_Setting.m_DataShowSetting.DataCountPerPage, ref dataCount);
				ReadWriteConfig.SetStaticPage(Datas, Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplePate"), pageFile, dataCount, 1, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, hewb.m_Status));
				m_WebBrowser.LoadWebBrowser(pageFile, hewb);
			}
			else
				NavigateInCurrentBrowser(m_Setting.GetLeftTabPageUrl(1));

			// The tag list is refreshed for every selection, including the root with ID 0.
			SetListView(listViewTags, dirid);
			ChangeFunctionDisable();
		}

		/// <summary>
		/// Depth-first search below tn, excluding tn itself. It returns the first node whose
		/// directory ID matches, or null. Every node's Tag must be an EntityDirectory or the cast
		/// throws.
		/// </summary>
		TreeNode FindDirNode(TreeNode tn, int dirid)
		{
			foreach (TreeNode node in tn.Nodes)
			{
				EntityDirectory dir = (EntityDirectory)node.Tag;
				if (dir.TBID == dirid)
					return node;
				TreeNode found = FindDirNode(node, dirid);
				if (found != null)
					return found;
			}
			return null;
		}
		/// <summary>
		/// Load order fixes the image indexes: 0 to 9 are the tag images used by GetImageIndex, and
		/// 10 and 11 are the folder images used by ShowModifyDir. Reordering or inserting images
		/// shifts these indexes.
		/// </summary>
		private void setImageList()
		{
			string path = Application.StartupPath + "/Image/";
			imageList1.Images.Clear();
			imageList1.Images.Add(Image.FromFile(path + "Tag1.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag2.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag3.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag4.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag5.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag6.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag7.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag8.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag9.gif"));
			imageList1.Images.Add(Image.FromFile(path + "Tag10.gif"));
			imageList1.Images.Add(Image.FromFile(path + "node.gif"));
			imageList1.Images.Add(Image.FromFile(path + "node_s.gif"));
			imageList1.Images.Add(Image.FromFile(path + "tree.gif"));
			imageList1.Images.Add(Image.FromFile(path + "tree_s.gif"));
			imageList1.Images.Add(Image.FromFile(path + "loading.gif"));
			imageList1.Images.Add(Image.FromFile(path + "datamanger.gif"));
			imageList1.Images.Add(Image.FromFile(path + "taskmanger.gif"));
			imageList1.Images.Add(Image.FromFile(path + "ie.gif"));
			imageList1.Images.Add(Image.FromFile(path + "tree_z.gif"));
		}

		private void treeViewDataClass_VisibleChanged(object sender, EventArgs e)
		{
			// This forces a selection when the tree becomes visible, which raises AfterSelect for
			// the root. The tree must contain at least one node.
			if (treeViewDataClass.SelectedNode == null)
			{
				treeViewDataClass.SelectedNode = treeViewDataClass.Nodes[0];
			}
		}

		//是否启动自动刷新网页
		private void BeginWaiting(TaskObject task)
		{
			WebBrowserObject hewb;
			hewb = new WebBrowserObjectTaskData(task);
			if (m_Setting.m_DataShowSetting.AutoRefreshSecond)
			{
				// When auto refresh is on, a refresh object with the configured wait seconds is
				// registered with the shared auto-execute manager. Its callback reaches
				// ShowTaskInfos through Invoke on the form's thread. The waiting page is loaded in
				// either case.
				hewb.AutoRefresh = new AutoRefeshTaskData(m_Setting.m_DataShowSetting.WaittoRefreshSeconds, task, (task2) => Invoke(new dgtShowTaskInfos(ShowTaskInfos), new object[] { task2 }));
				TaskObject.SDManager.AddAutoExecuteTask(hewb.AutoRefresh);
			}
			m_WebBrowser.LoadWebBrowser(m_Setting.WaitingPageUrl, hewb);
		}
		//关闭自动刷新
		void CloseAutoRefreshInWebBrowserTag(WebBrowserObject hewb)
		{
			//释放自动刷新
			if (hewb.AutoRefresh != null)
			{
				// The refresh object is unregistered, the task's auto-refresh flag is cleared and
				// the reference is nulled, so a second call does nothing.
				TaskObject.SDManager.RemoveAutoExecuteTask(hewb.AutoRefresh);
				hewb.TaskObject.bAutoRefresh = false;
				hewb.AutoRefresh = null;
			}
		}

		void CreateXmlTaskDataFile(WebBrowserObject hewb)
		{
			//配置文件 
			string FileName = m_Setting.SettingPath + @"modepage\Data_" + hewb.TaskObject.ResourceID.ToString() + ".xml";
			string wheresql = hewb.QureyTaskdDataWhereSql;
			m_CreateHtmlFile.WriteXmlFile(FileName,hewb.GetXmlSetting(hewb.TaskObject.ParentResource.QueryDataCount(wheresql), m_Setting.m_DataShowSetting.DataCountPerPage), hewb.TaskObject.ParentResource.QueryData(wheresql, hewb.QureyTaskdDataOrderBySql, hewb.ThisPage,m_Setting.m_DataShowSetting.DataCountPerPage));
		}
		#region picSplitterBun--移动分隔器


		public void SetLine()
		{
			// Centers picline on the splitter. For example, a splitter at Left 200 with Width 6
			// and a picline Width of 4 gives Left 201.
			picline.Left = splitter1.Left + (splitter1.Width - picline.Width) / 2;
			picline.Top = splitter1.Top + (splitter1.Height - picline.Height) / 2;
		}

		private void panelRight_Resize(object sender, EventArgs e)
		{
			SetLine();
		}

		private void picline_MouseEnter(object sender, EventArgs e)
		{
			// The image name uses the text of the bool panelLeft.Visible, so hovering over a
			// visible panel loads line_True1.gif and leaving it loads line_True.gif.
			picline.BackgroundImage = Image.FromFile(Application.StartupPath + "/image/line_" + panelLeft.Visible + "1.gif");
		}

		private void picline_MouseLeave(object sender, EventArgs e)
		{
			picline.BackgroundImage = Image.FromFile(Application.StartupPath + "/image/line_" + panelLeft.Visible + ".gif");
		}

		private void picline_Click(object sender, EventArgs e)
		{
			// The tooltip describes what the next click will do.
			panelLeft.Visible = !panelLeft.Visible;
			if (panelLeft.Visible)
				toolTip1.SetToolTip(picline, "点击隐藏功能面板");
			else
				toolTip1.SetToolTip(picline, "点击显示功能面板");
		}
		#endregion

		#region pictureBox3-显示简历和标签
		void showAllTags()
		{
			WebBrowserObject hewb;
			// With a job search adapter, the browser opens the configured resume address with SN
			// appended. Without one, the all-tags page is regenerated from its template into a
			// temporary file and loaded.
			if (m_JobSearchAdapter != null)
			{
				hewb = new WebBrowserObjectTags();
				string url = m_Setting.UserSetting.ReadString("JobSearch", "ResumeAddress") + m_Setting.SN;
				m_WebBrowser.LoadWebBrowser(url, hewb);
			}
			else
			{
				string pageFile = Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplePateTagsTemp");
				ReadWriteConfig.SetAllTags(Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplePateTags"), pageFile);
				hewb = new WebBrowserObjectTags();
				m_WebBrowser.LoadWebBrowser(pageFile, hewb);
			}
		}
		private void listViewTags_MouseUp(object sender, MouseEventArgs e)
		{
			// A click on empty space finds no item and does nothing. For an item, hewb.dirid
			// carries the tag ID, IsTag is set, all rows for the tag are loaded, and the
			// navigation uses the "tag" status.
			ListViewItem li = listViewTags.GetItemAt(e.X, e.Y);
			if (li != null)
			{
				EntityTags eit = (EntityTags)li.Tag;
				WebBrowserObject hewb = new WebBrowserObjectTags();
				hewb.dirid = eit.TBID;
				hewb.IsTag = true;
				hewb.orderby = "TBCreateTime";
				hewb.keyword = "";
				string pageFile = Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplepateTemp");
				DataTable dt = EntityDataTable.GetAllDataByTagID("", hewb.orderby, 1, hewb.dirid);
				ReadWriteConfig.SetStaticPage(dt, Application.StartupPath + m_Setting.GetStringInfo("PageTemple", "TemplePate"), pageFile, dt.Rows.Count, 1, m_Setting.m_DataShowSetting.DataCountPerPage, hewb.orderby, hewb.keyword, ReadWriteConfig.GetNavigationByDirID(hewb.dirid, "tag"));
				m_WebBrowser.LoadWebBrowser(pageFile, hewb);
			}
		}

		private string GetNowBrowserSelectHtml(mshtml.IHTMLDocument2 HTMLDocument2)
		{
			try
			{
				// Any failure, such as a selection that is not a text range, returns null.
				return ((mshtml.IHTMLTxtRange)HTMLDocument2.selection.createRange()).htmlText;
			}
			catch
			{
				return null;
			}
		}
		private string GetNowBrowserSelectText(mshtml.IHTMLDocument2 HTMLDocument2)
		{
			try
			{
				// Same as the HTML variant, but returns plain text, or null on failure.
				return ((mshtml.IHTMLTxtRange)HTMLDocument2.selection.createRange()).text;
			}
			catch
			{
				return null;
			}
		}
		#region 特殊功能：获取页面文本
		private string GetNowBrowserText(mshtml.IHTMLDocument2 HTMLDocument2, int MinSelectLen, out bool IsSelectText)
		{
			string ret = GetNowBrowserSelectText(HTMLDocument2);
			// A selection at least MinSelectLen long is returned as is with IsSelectText set.
			// Otherwise the body HTML is used.
			IsSelectText = ret != null && ret.Length >= MinSelectLen;
			if (!IsSelectText)
			{
				ret = HTMLDocument2.body.outerHTML;
				object FrameIndex = null;
				// Each frame whose document can be read competes with the main body, and the
				// longest outer HTML wins. Frames that throw are skipped.
				for (int i = 0, n = HTMLDocument2.frames.length; i < n; i++)
				{
					try
					{
						// frames.item takes its index by ref as an object, so the int is boxed
						// into FrameIndex.
						FrameIndex = i;
						mshtml.HTMLWindow2Class hw2 = HTMLDocument2.frames.item(ref FrameIndex) as mshtml.HTMLWindow2Class;
						mshtml.IHTMLDocument2 doc = hw2.document;
						string tempHtml = doc.body.outerHTML;
						if (tempHtml.Length > ret.Length)
						{
							ret = tempHtml;
						}
					}
					catch
					{ }
				}
				// The chosen body HTML is wrapped in html tags. A returned selection is left
				// unwrapped.
				ret = "<html>" + ret + "</html>";
			}
			return ret;
		}
		#endregion
		#endregion

		#region 点击或者是任务导航--
		private void flatTabControl1_DoubleClick(object sender, System.EventArgs e)
		{
			ExecuteCommand((int)MenuID.WindowClose);
		}

		private void txtTempSearchKeywords_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter starts a web search only when the keyword box is not blank.
			if (e.KeyCode == Keys.Return && txtTempSearchKeywords.Text.Trim().Length > 0)
				ExecuteCommand((int)MenuID.WindowWebSearch);
		}

		private void menuNewPageTask_Click(object sender, EventArgs e)
		{			
			// Without a page-inspection resource, message 501 is shown and nothing else happens.
			EntityResource er = m_Setting.PageInspectResource;
			if (null == er)
			{
				m_Setting.MessageBox.ShowMessage(501);
				return;
			}
			MenuItem mi = sender as MenuItem;
			if (mi != null)
			{				
				TaskObject to;
				// Menu item 0 creates a new task named with the current date and time and saves
				// it. Items from index 2 onward map to er.AllTasks at Index - 2.
				if (mi.Index == 0)
				{
					to = TaskObject.GetNewTask(er, null);
					to.TBName = System.DateTime.Now.ToString();
					to.Update();
				}
				else
					to = er.AllTasks[mi.Index - 2] as TaskObject;
				//主页面
				mshtml.IHTMLDocument2 document = m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2;
				if (document == null)
				{
					m_Setting.MessageBox.ShowMessage(208);
					return;
				}
				EntityWebSite website = new EntityWebSite("LWebSite");
				string webname = document.title;
				string weburl = document.url;
				// The title is cut to 150 characters and the URL to 190 before saving. The saved
				// site's ID is then attached to the task.
				if (webname.Length > 150)
					webname = webname.Substring(0, 150);
				if (weburl.Length > 190)
					weburl = weburl.Substring(0, 190);
				int resourceid = website.SaveWebSite(webname, weburl, "");
				to.AddNewWebSite(resourceid);
				// A new task is passed to UpdateTask when the manager is currently showing this
				// resource. Otherwise it is appended to er.AllTasks. Either way the task then
				// runs, and message 502 or 503 reports a new or an existing task.
				if (mi.Index == 0)
				{
					if (m_ConTaskTypeManager.NowResource == er)
						m_ConTaskTypeManager.UpdateTask(to);
					else
						er.AllTasks.Add(to);
				}
				to.Execute();
				m_Setting.MessageBox.ShowMessage(mi.Index == 0 ? 502 : 503);
			}
		}
		private void flatTabControl1_Click(object sender, EventArgs e)
		{
			TabControl tc = (TabControl)sender;
			int i = tc.SelectedIndex;
			Rectangle rec = tc.GetTabRect(i);
			if (tc.SelectedIndex == i)
			{
				int x, y;
				x = Cursor.Position.X; y = Cursor.Position.Y;
				int pleft = flatTabControl1.Parent.Left;
				// ptop converts the tab rectangle to screen coordinates by adding the parents' Top
				// values, the form's Top and the non-client height (Height minus
				// ClientSize.Height).
				int ptop = flatTabControl1.Parent.Top + flatTabControl1.Parent.Parent.Top + Top + (Height - ClientSize.Height);
				int recleftwidth = rec.Left + rec.Width;
				int rectopheight = rec.Top + rec.Height;
				// The close button is a small area at the tab's bottom-right corner, 8 pixels wide
				// and 12 high. For example, a tab at Left 100 with Width 80 accepts X strictly
				// between pleft + 172 and pleft + 180.
				if (x > pleft + recleftwidth - 8 && x < pleft + recleftwidth &&
		   y > ptop + rectopheight - 8 - 4 && y < ptop + rectopheight)//关闭按钮
				{
					ExecuteCommand((int)MenuID.WindowClose);
				}
			}
		}
		#endregion

		#region 显示所有标签按钮--
		private void pictureBox3_Paint(object sender, PaintEventArgs e)
		{
			string str = "";
			// The caption follows the same adapter test as showAllTags, so the label matches the
			// page the button opens.
			if (m_JobSearchAdapter == null)
			{
				str = "查看所有标签";
			}
			else
			{
				str = "编辑简历";
			}
			Font font = m_Setting.GetFont("ShowAllTags");
			// The text is centered horizontally in the clip rectangle and drawn 2 pixels below its
			// top.
			e.Graphics.DrawString(str, font, new SolidBrush(m_Setting.GetColor("ShowAllTags")), e.ClipRectangle.Width / 2.0f - e.Graphics.MeasureString(str, font).Width / 2.0f, e.ClipRectangle.Y + 2);
		}

		private void pictureBox3_Click(object sender, EventArgs e)
		{
			// The command runs only when the click falls within the image's horizontal span. The
			// status bar is redrawn on every click.
			if (picTagsType())
				ExecuteCommand((int)MenuID.ResourceShowTag);
			DrawStatusBarPanel(0, 0);
		}

		private bool picTagsType()
		{
			GraphicsUnit units = GraphicsUnit.Pixel;
			RectangleF rectf = pictureBox3.Image.GetBounds(ref units);
			// The image is treated as horizontally centered, and only the cursor's X is checked.
			// For example, a 200-wide box with a 150-wide image gives a left of 25, so with a
			// bounds X of 0 the hit range is 25 to 175.
			float left = (pictureBox3.Width - rectf.Width) / 2.0f;
			Point pt = pictureBox3.PointToClient(Cursor.Position);
			if (
				pt.X > rectf.X + left && pt.X < rectf.X + left + rectf.Width)
				return true;
			else
				return false;
		}

		private void pictureBox3_MouseMove(object sender, MouseEventArgs e)
		{
			if (picTagsType())
			{
				// Hovering over the image shows a hand cursor and the highlighted button image.
				// Anywhere else restores both.
				Cursor.Current = Cursors.Hand;
				pictureBox3.Image = Image.FromFile(Application.StartupPath + "/image/showTagsButton1.jpg");
			}
			else
			{
				Cursor.Current = Cursors.Default;
				pictureBox3.Image = Image.FromFile(Application.StartupPath + "/image/showTagsButton.jpg");

			}
		}

		private void pictureBox3_MouseLeave(object sender, EventArgs e)
		{
			pictureBox3.Image = Image.FromFile(Application.StartupPath + "/image/showTagsButton.jpg");
		}
		#endregion

		//最小化到右小角--begin
		private void MainForm_Resize(object sender, EventArgs e)
		{
			// The form hides itself only when minimized and the WindowIsMin setting is on.
			if (WindowState == FormWindowState.Minimized && m_Setting.m_DataShowSetting.WindowIsMin)
				this.Hide();
		}

		private void MainForm_Closed(object sender, EventArgs e)
		{
			// Address history is saved and the notify icon is hidden before the application exits.
			m_ComboxAddress.SaveHistory();
			if (m_NotifyIcon != null)
				m_NotifyIcon.Visible = false;
			Application.Exit();
		}
		//最小化到右边角--end
	}
}
