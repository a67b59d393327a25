/*
 * Turns menu and toolbar command IDs into actions on tasks, resource directories, option dialogs
 * and the tabbed embedded browsers. It also builds comma-delimited lists of command IDs to disable
 * for a menu area, supplies the favorites menu with texts and images, and pre-processes browser
 * navigations. ExecuteCommand is the single dispatcher. Several inspect commands put keywords into
 * txtTempSearchKeywords and then call ExecuteCommand again with WindowWebSearch, so that text box
 * is state shared between cases. BeforeNavigate reads the tab's state object from the browser's
 * Tag. It may copy form fields into that tab's task through QueryStringHtml and save it, and it
 * then hands off to PageActionDo.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using AxSHDocVw;
using SHDocVw;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.AutoHintWindow;
using SYRAVIO.VALBETOR.UI.ImportExport;
using SYRAVIO.DalvoLin.DalvoLinControls;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.DalvoLin.Base;

namespace SYRAVIO.VALBETOR.UI
{
	#region 主窗口
	/// <summary>
	/// MainForm 的摘要说明。
	/// </summary>
	public partial class MainForm : System.Windows.Forms.Form , SYRAVIO.VALBETOR.Setting.AllSetting.IMainForm, IAutoHintWindowServer
		, ITaskObjectUI
		, ILeftTabControl ,ILabelButtonListSetting, IConTaskTypeManager, IMenuToolBarSetting
		, IWebBrowserServer , IIEFavoritesServer
		, IExecuteCommand ,IExportServer
	{ 
		#region 执行各种菜单命令Execute(ref Int32 CommandID) :Boolean
		/// <summary>
		/// 执行各种菜单命令
		/// </summary>
		/// <param name="CommandID">命令的编号</param>
		/// <returns>如果给CMenuToolBar返回false，会导致出现上一个窗口</returns>
		public bool ExecuteCommand(int CommandID)
		{
			// Each case handles one MenuID value cast to int. Every path returns false, including
			// the early return when a task cannot execute, so the result never shows whether a
			// command was handled.
			switch(CommandID)
			{

					#region 系统
				case (int)MenuID.About:
					this.m_Setting.MessageBox.ShowMessage(0);
					break;
				case (int)MenuID.ShowPage:
					// Maximizing before Show brings the window back when it was hidden; the
					// notify-icon double-click handler below reuses this command.
					this.WindowState = FormWindowState.Maximized;
					this.Show();
					break;
				case (int)MenuID.SystemExit:
					this.Close();
					break;
				case (int)MenuID.SystemFeedBack:
					this.m_WebBrowser.NavigateInNewBrowser(this.m_Setting.FeedBackPageUrl);
					break;
				case (int)MenuID.SystemShowMail:
					UploadData("0");
					break;
					#endregion

					#region 任务操作
				case (int)MenuID.TaskAdd:
				case (int)MenuID.TaskModify:
					// Add and modify share one handler, and the flag is true only for TaskModify,
					// so ModifyTask can tell editing the current task from creating a new one.
					ModifyTask(CommandID == (int)MenuID.TaskModify);
					break;
				case (int)MenuID.TaskDelete:
					// Nothing is removed unless the user confirms message 519.
					if(this.m_Setting.MessageBox.GetMessageYes(519))
					{
						if(this.m_ConTaskTypeManager.NowTask.ResourceType == (int)InfoResourceType.Mail) // 邮箱应用类型
						{
							// Mail-type tasks also lose their folder under the startup path's
							// sourcefile\sourceMail, deleted recursively. The Exists check avoids
							// an exception when no such folder was created.
							if (Directory.Exists(Application.StartupPath + "\\sourcefile\\sourceMail\\" + this.NowTaskID))
								Directory.Delete(Application.StartupPath + "\\sourcefile\\sourceMail\\" + this.NowTaskID, true);
						}
						// The task is captured before DeleteSelectedTask so the same object
						// reaches the auto-hint manager, the auto-execute scheduler and the
						// browser page cleanup. The first two are cleared before the task leaves
						// the manager.
						TaskObject myTO = this.m_ConTaskTypeManager.NowTask;
						this.m_AutoHintManager.RemoveTask(myTO);

						TaskObject.SDManager.RemoveAutoExecuteTask(myTO);		// 通知清除自动执行任务
						this.m_ConTaskTypeManager.DeleteSelectedTask();
						this.m_WebBrowser.RemoveObjectPage(myTO);
						// The selection changed, so command availability is recomputed.
						ChangeFunctionDisable();
					}
					break;

				case (int)MenuID.TaskExecute:
					// A task reporting CanExecute false shows message 3004 and returns at once
					// without running.
					if(!this.m_ConTaskTypeManager.NowTask.CanExecute)
					{
						this.m_Setting.MessageBox.ShowMessage(3004);
						return false;
					}
					ExecuteTask(this.m_ConTaskTypeManager.NowTask);
					break;
				case (int)MenuID.TaskStop:
					this.m_ConTaskTypeManager.NowTask.Stop();
					ChangeFunctionDisable();
                    break;
				case (int)MenuID.TaskSearchStop: // 说明该任务确实处于搜索过程中
					// The search is stopped through the static SDManager, not through the current
					// task object.
					TaskObject.SDManager.StopSearch();
					break;

				case (int)MenuID.ResourceRefresh:
					RefreshTaskData();
					break;
					#endregion

					#region	资源类型管理
				case (int)MenuID.ResourceTypeAdd:
					// A new, empty EntityDirectory is edited with no existing node, and the
					// selected node is passed as the parent to attach it to.
					ShowModifyDir(new EntityDirectory(), null, this.treeViewDataClass.SelectedNode);
					break;
				case (int)MenuID.ResourceTypeModify:
					// Modify loads the entity by the current directory ID and passes the selected
					// node as the node being edited and its parent as the parent.
					ShowModifyDir(new EntityDirectory(this.NowDirID), this.treeViewDataClass.SelectedNode, this.treeViewDataClass.SelectedNode.Parent);
					break;
				case (int)MenuID.ResourceTypeDelete:
					if (!this.m_Setting.MessageBox.GetMessageYes(1220))
						break;
					EntityDirectory myDeleteDir = (EntityDirectory)this.treeViewDataClass.SelectedNode.Tag;
					// The value returned by DeleteEntity goes straight to ShowMessage, so the
					// outcome of the deletion is reported as a message code.
					this.m_Setting.MessageBox.ShowMessage(myDeleteDir.DeleteEntity("TBID"));
					// 删除后选中相邻的节点
					TreeNode myNextNode = null;
					// The next selection is picked before Remove, while sibling and parent links
					// still exist: next sibling first, then previous sibling, then parent. For
					// example, deleting the only child of a folder selects that folder.
					myNextNode = this.treeViewDataClass.SelectedNode.NextNode;
					if(myNextNode == null)
						myNextNode = this.treeViewDataClass.SelectedNode.PrevNode;
					if(myNextNode == null)
						myNextNode = this.treeViewDataClass.SelectedNode.Parent;
					// the node removes itself from whichever level holds it
					this.treeViewDataClass.SelectedNode.Remove();
					this.treeViewDataClass.SelectedNode = myNextNode;
					// A node left with no children switches to image index 10 for normal display
					// and 11 for the selected state.
					if(this.treeViewDataClass.SelectedNode.Nodes.Count == 0)
					{
						this.treeViewDataClass.SelectedNode.ImageIndex = 10;
						this.treeViewDataClass.SelectedNode.SelectedImageIndex = 11;
					}
					break;
				case (int)MenuID.ResourceExportAll:
					// Only the first argument differs between the two export commands: 1 for
					// export all, 2 for export without repeats.
					ShowSelectDir(1, null, null);
					break;
				case (int)MenuID.ResourceExportNoRepeat:
					ShowSelectDir(2, null, null);
					break;
				case (int)MenuID.ResourceImport:
					// ShowImportExport takes a mode (1 import, 0 upload, 2 clear, 3 delete
					// repeats) and the current directory ID as a string. Only import and repeat
					// deletion refresh the view, and only when the call returns true.
					if(ShowImportExport(1,this.NowDirID.ToString()))
						Schedule.SetTreeView(this.treeViewDataClass, 0); // 导入成功，刷新数据显示
					break;
				case (int)MenuID.ResourceUpload:
					ShowImportExport(0, this.NowDirID.ToString());
					break;
				case (int)MenuID.ResourceSetPS:
					// 生成包含备注信息的页面,并定位到该页面
					this.m_CreateHtmlFile.SetAddInfoPage(this.NowDirID, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfo"),
						Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfoTemp"), null, null, null);
					// The page navigated to is the temp output file that SetAddInfoPage just wrote
					// from the template, and it opens in the current tab.
					NavigateInCurrentBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfoTemp"));
					break;
				case (int)MenuID.ResourceClear: // 这边搞定资源库的清空
					ShowImportExport(2, this.NowDirID.ToString());
					break;
				case (int)MenuID.ResourceDeleteNoRepeat:
					if(ShowImportExport(3, this.NowDirID.ToString()))
					{
						// Calling the AfterSelect handler with a synthetic event reloads the
						// selected directory's data without changing the selection.
						TreeViewEventArgs myTVEA = new TreeViewEventArgs(this.treeViewDataClass.SelectedNode, TreeViewAction.Unknown);
						treeViewDataClass_AfterSelect(this.treeViewDataClass, myTVEA);
					}
					break;
				case (int)MenuID.ResourceShowTag:
					showAllTags();
					break;

					#endregion

					#region 选项
				case (int)MenuID.OptionTask:
					// Each option dialog gets the shared settings object plus its own section and
					// is shown modally.
					FrmSettingDispose myFDispose = new FrmSettingDispose(this.m_Setting, this.m_Setting.m_TaskSetting);
					myFDispose.ShowDialog();
					break;
				case (int)MenuID.OptionDownload:
					FrmSettingDownload myFDownload = new FrmSettingDownload(this.m_Setting, this.m_Setting.m_DownloadSetting);
					myFDownload.ShowDialog();
					break;
				case (int)MenuID.OptionDataShow:
					FrmSettingDataShow myFDS = new FrmSettingDataShow(this.m_Setting, this.m_Setting.m_DataShowSetting);
					myFDS.ShowDialog();
					break;
				case (int)MenuID.OptionBackup:
					// 数据同步插件的设置（服务器地址）
					this.m_ExportData.ShowSettingForm(this, this.m_Setting);
					break;
					#endregion

					#region	工具
				case (int)MenuID.ToolCompetitive:
					this.m_WebBrowser.NavigateInNewBrowser(this.m_Setting.AboutPageUrl);
					break;

				case (int)MenuID.ToolMail:
					// 群发邮件：收件人为当前邮件列表页中选中邮件的发件人，发件邮箱为邮件资源的任务
					string checkedMails = (this.NowWebBrowserTag != null && this.NowWebBrowserTag.TaskObject != null
						&& this.NowWebBrowserTag.TaskObject.ResourceType == (int)InfoResourceType.Mail)
						? new MyHtmlDocument(this.m_WebBrowser.NowWebBrowser.Document).GetCheckedValues("check1") : "";
					System.Collections.ArrayList mailList = new System.Collections.ArrayList();
					// The checkbox values are comma-separated IDs, and empty entries are dropped.
					// For example, "12,,15," yields 12 and 15, and each is loaded as an
					// EntityEmail to take its sender address.
					foreach (string mailID in checkedMails.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
						mailList.Add(new EntityEmail(Convert.ToInt32(mailID)).TBAddresser);
					// Array.Find returns the first mail-type resource in the settings, or null if
					// there is none. NewTaskAdded is passed as a callback for tasks the form
					// creates.
					new FrmMultiMailSend(this.m_Setting, Array.Find(this.m_Setting.Resources, r => r.Type == (int)InfoResourceType.Mail),
						new dgtNewTaskAdded(this.NewTaskAdded), mailList).ShowDialog();
					break;
					#endregion

					#region 操作浏览器

				case (int)MenuID.WindowNavigateAddress: // 地址栏触发
					// The typed address is added to the combo history before navigating.
					string myUrl = this.combAddress.Text;
					this.m_ComboxAddress.AddToComboList(myUrl);
					// A blank current page is reused for the address. Any other page keeps its
					// tab, and the address opens in a new browser tab.
					if(this.m_WebBrowser.NowWebBrowser.LocationURL.Trim().ToLower() == "about:blank")
						this.m_WebBrowser.NavigateInCurrentBrowser(myUrl);
					else
						this.m_WebBrowser.NavigateInNewBrowser(myUrl);
					break;
				case (int)MenuID.WindowForward:
					this.m_WebBrowser.NowWebBrowser.GoForward();
					break;
				case (int)MenuID.WindowBack:
					this.m_WebBrowser.NowWebBrowser.GoBack();
					break;
				case (int)MenuID.WindowHomePage:
					this.m_WebBrowser.NowWebBrowser.GoHome();
					break;
				case (int)MenuID.WindowRefresh:
					// Refresh2 is skipped while the current browser is still busy loading.
					if(!this.m_WebBrowser.NowWebBrowser.Busy)
						this.m_WebBrowser.NowWebBrowser.Refresh2();
					break;
				case (int)MenuID.WindowClose:
					// Tab 0 is never closed, and a close needs at least two tabs. The tab's
					// auto-refresh is stopped before its page is removed.
					if(this.flatTabControl1.TabPages.Count > 1 && this.flatTabControl1.SelectedIndex != 0)
					{
						this.CloseAutoRefreshInWebBrowserTag(this.NowWebBrowserTag);
						this.flatTabControl1.TabPages.RemoveAt(this.flatTabControl1.SelectedIndex);
					}
					break;
				case (int)MenuID.WindowCloseAll:
					// After all tabs are cleared, a fresh tab with the welcome page is opened,
					// tagged as a WebBrowserNavigateUrl.
					this.flatTabControl1.TabPages.Clear();
					this.m_WebBrowser.NavigateInNewBrowser(this.m_Setting.WelcomePageUrl, new WebBrowserNavigateUrl());
					break;
				case (int)MenuID.WindowNewPage:
					// The "NewPage" URL opens in a tab tagged as a WebBrowserObjectPage, unlike
					// the welcome page's tag.
					this.m_WebBrowser.NavigateInNewBrowser(this.m_Setting.GetPageUrl("NewPage"), new WebBrowserObjectPage());
					break;
				case (int)MenuID.IEFavoritesAdd:
					try
					{
						// The title is held in an object because AddFavorite takes it by ref. Any
						// exception while reading the document or adding the favorite shows
						// message -8001.
						MyHtmlDocument myMHD = new MyHtmlDocument(this.m_WebBrowser.NowWebBrowser.Document);
						object Title = myMHD.Title;
						new SHDocVw.ShellUIHelperClass().AddFavorite(myMHD.Url, ref Title);
					}
					catch
					{
						this.m_Setting.MessageBox.ShowMessage(-8001);
					}
					break;
				case (int)MenuID.IEFavoritesOrganize:
					// The organize dialog opens on the current user's Favorites folder, with this
					// form's handle as owner.
					DoOrganizeFavDlg(this.Handle, Environment.GetFolderPath(Environment.SpecialFolder.Favorites));
					break;
				case (int)MenuID.IEFavoritesList_Call:
					// The favorites submenu is loaded into the menu item bound to this command,
					// and this form supplies the images and texts through the IEFav properties
					// below.
					IEFavorites.LoadFavoritesMenu(this.m_MenuCollection.GetMainMenuItemByCommandID(CommandID), this);
					break;
					#endregion
					

					#region 帮助
				case (int)MenuID.HelpMemo:
					this.m_WebBrowser.NavigateInNewBrowser(this.m_Setting.HelpPageUrl);
					break;
					#endregion
					#region	第二工具栏

				case (int)MenuID.WindowWebSearch:
					// Keywords that are empty or whitespace show message 507 instead of searching.
					if(this.txtTempSearchKeywords.Text.Trim().Length>0)
					{
						// GetTempTask builds a task from the trimmed keywords. On null nothing
						// happens; otherwise Execute runs first and BeginWaiting then tracks that
						// task.
						TaskObject myTO = TaskObject.GetTempTask(this.txtTempSearchKeywords.Text.Trim());
						if(myTO != null)
						{
							myTO.Execute();
							//结果由WebbrowserNavigateCompleted事件执行
							this.BeginWaiting(myTO);
						}
					}
					else
						this.m_Setting.MessageBox.ShowMessage(507);
					break;
				case (int)MenuID.WindowInspectResult:
					// Only a tab whose tag allows abstract editing builds the popup; other tabs
					// show message 212.
					if(this.NowWebBrowserTag.CanEditAbstract)
					{
						EntityResource myResource = this.m_Setting.PageInspectResource;
						if(myResource != null)
						{
							// The popup lists a new-task item, a separator, then one item named by
							// TBName for each task of the inspect resource. All items share one
							// click handler and appear at the cursor.
							ContextMenu myCM = null;
							myCM = new ContextMenu();
							EventHandler myEH = new EventHandler(menuNewPageTask_Click);
							MenuItem myMenuItem = new MenuItem(this.m_Setting.GetStringInfo("MenuItems","NewTask"), myEH);
							myCM.MenuItems.Add(myMenuItem);
							myCM.MenuItems.Add(new MenuItem("-"));
							foreach(object myO in myResource.AllTasks)
							{
								TaskObject myTO = myO as TaskObject;
								myMenuItem = new MenuItem(myTO.TBName, myEH);
								myCM.MenuItems.Add(myMenuItem);
							}
							myCM.Show(this, this.PointToClient(System.Windows.Forms.Cursor.Position));
						}
					}
					else
						this.m_Setting.MessageBox.ShowMessage(212);
					break;
				case (int)MenuID.WindowInspectPageSmart:
					if(this.NowWebBrowserTag.CanEditAbstract)
					{
						mshtml.IHTMLDocument2 myHD =m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2;
						string ContentText;
						bool IsSelectText;
						// The length argument is 0 here and 200 in WindowInspectPageSmartText.
						// IsSelectText reports whether the text came from a selection.
						ContentText = GetNowBrowserText(myHD, 0, out IsSelectText);
						// 未选择文本或选择的文本过长时，从文本中提取关键字
						if(!IsSelectText || ContentText.Length>20)
							ContentText = TaskObject.GetKeysFromFileContent(ref ContentText, IsSelectText);
						if(ContentText.Length > 0)
						{
							this.txtTempSearchKeywords.Text = ContentText;
							// The nested call reuses the WindowWebSearch case, which reads the
							// keywords back from txtTempSearchKeywords. An empty keyword result
							// shows 506 instead.
							ExecuteCommand((int)MenuID.WindowWebSearch);
						}
						else
							this.m_Setting.MessageBox.ShowMessage(506);
					}
					else
					{
						this.m_Setting.MessageBox.ShowMessage(212);
					}
					break;
				case (int)MenuID.WindowInspectResult_Smart:
					if(this.NowWebBrowserTag.CanEditAbstract)
					{
						// 智能提取内容和关键词并生成Abs
						try
						{
							mshtml.IHTMLDocument2 myHD =m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2;
							string ContentText;
							bool IsSelectHtml;

							// Up to 200 characters of page or selected text feed the keyword and
							// abstract extraction.
							ContentText = GetNowBrowserText(myHD, 200, out IsSelectHtml);	// 前200长度文本用于生成Abs
							string[] AbsFieldValues;
							// The extracted abstract fields come back as an array. Slot 1 is then
							// overwritten with the document title and, only when HTML was
							// selected, slot 2 with the escaped selected HTML.
							TaskObject.GetKeysAbsFromContent(ContentText, IsSelectHtml, out AbsFieldValues);
							// 获取Abs的内容
							AbsFieldValues[1] = myHD.title;		// 第二个字段标题
							if(IsSelectHtml)
								AbsFieldValues[2] = CreateHtmlFile.transferrStrAll(
									GetNowBrowserSelectHtml(myHD));		// 第三个字段储存选择的HTML
							// 生成新建文件的方式
							this.m_CreateHtmlFile.SetAddInfoPage(0, Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfo"),
								Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfoTemp"),
								AbsFieldValues, myHD.url, null);
							// Unlike ResourceSetPS, directory 0 and the document URL are passed,
							// and the result opens in a new tab. Any exception from extraction
							// through navigation shows message 208.
							this.m_WebBrowser.NavigateInNewBrowser(Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateAddInfoTemp"));
						}
						catch
						{
							this.m_Setting.MessageBox.ShowMessage(208);
						}
					}
					else
					{
						this.m_Setting.MessageBox.ShowMessage(209);
					}					
					break;
				case (int)MenuID.WindowInspectSelectText:
					// A null result shows 210, a selection of 20 or more characters shows 211, and
					// anything shorter is searched directly.
					string SelectedText = this.GetNowBrowserSelectText(this.m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2);
					if(SelectedText != null)
					{
						if(SelectedText.Length<20)
						{
							this.txtTempSearchKeywords.Text = SelectedText;
							this.ExecuteCommand((int)MenuID.WindowWebSearch);
						}
						else
						{
							this.m_Setting.MessageBox.ShowMessage(211);
						}
					}
					else
					{
						this.m_Setting.MessageBox.ShowMessage(210);
					}
					break;
				case (int)MenuID.WindowInspectPageSmartText:
					if(this.NowWebBrowserTag.CanEditAbstract)
					{
						// This follows the same flow as WindowInspectPageSmart, except that the
						// text is capped at 200 characters.
						mshtml.IHTMLDocument2 myHD =m_WebBrowser.NowWebBrowser.Document as mshtml.IHTMLDocument2;
						string ContentText;
						bool IsSelectText;
						ContentText = GetNowBrowserText(myHD, 200, out IsSelectText);
						// 未选择文本或选择的文本过长时，从文本中提取关键字
						if(!IsSelectText || ContentText.Length>20)
							ContentText = TaskObject.GetKeysFromFileContent(ref  ContentText, IsSelectText);
						if(ContentText.Length > 0)
						{
							this.txtTempSearchKeywords.Text = ContentText;
							this.ExecuteCommand((int)MenuID.WindowWebSearch);
						}
						else
							this.m_Setting.MessageBox.ShowMessage(506);
					}
					else
					{
						this.m_Setting.MessageBox.ShowMessage(212);
					}
					break;
					#endregion
				default:
					// Unhandled IDs above 100 show a diagnostic box; unhandled IDs of 100 or less
					// are ignored silently.
					if(CommandID > 100)
						MessageBox.Show("Not Handled Error:CommandID=" + CommandID.ToString());
					break;
			}
			return false;
		}
		#endregion

		#region 2003版本开始想自动隐藏主窗口的解决

		/// <summary>
		/// 快速搜索栏大小变化时同步地址栏区域的高度
		/// </summary>
		/// <param name="sender">参数</param>
		/// <param name="e">参数</param>
		private void panelQuickSearch_Resize(object sender, System.EventArgs e)
		{
			// Keeps the search-and-address panel as tall as the quick search panel.
			this.panelSearchAndAddress.Height = this.panelQuickSearch.Height;
		}
		#endregion

		#region	区域菜单是否有效
		//关于区域菜单显示菜单可用性的问题，有以下几个区域，分别设定处理
		// 资源库/任务管理界面
		// 浏览-查看页面
		// 通过GetEnableMenuByCommandID返回屏蔽菜单的ID列表
		public string GetEnableMenuByCommandID(int CommandID)
		{
			// Every ID is added with commas on both sides, so the Replace calls below match whole
			// IDs: ",205," never touches 1205. A leaf directory with no data and TBID 5 that is
			// not a tag directory gives ",408,414,,411,414,".
			string DisableCommand = ",";
			switch(CommandID)
			{
				case (int)MenuArea.Resource_Dir:
				case (int)MenuArea.Resource_Task:
					if(this.treeViewDataClass.SelectedNode != null)
					{
						if(this.treeViewDataClass.SelectedNode.Nodes.Count == 0)
							DisableCommand += "408,414," + ",";
						// The selected node's Tag is cast directly to EntityDirectory.
						EntityDirectory myTypeDir = (EntityDirectory)this.treeViewDataClass.SelectedNode.Tag;
						if(myTypeDir.TBID == 0)
							DisableCommand += "402,403,405,406,408,409,410,412,";
						// 没有数据的目录导出、清空、清除、删除不可用
						if(EntityDataTable.DataCountInDir(myTypeDir.TBID) == 0)
							DisableCommand += "411,414,";
						else
							DisableCommand += "414,";
						// 标签态的目录不可以增加目录和编辑目录
						if(myTypeDir.TBTagType == 1)
							DisableCommand += "401,402,403,405,406,";
					}
					else // 当选择节点为空时，无法对目录操作，所有命令不可用
						DisableCommand += "401,402,403,405,406,408,409,410,411,412,";
					break;
				case (int)MenuArea.Task_Task:
				case (int)MenuArea.Task_Dir:
					// A resource Type of -2 disables 201 to 205 and 220 at once.
					if(this.m_ConTaskTypeManager.NowResource.Type == -2) // 文件夹下
						DisableCommand += "201,202,203,204,205,220,";
					else 
					{
						if(this.m_ConTaskTypeManager.NowTask != null)
						{
							if(!this.m_ConTaskTypeManager.NowTask.CanExecute)
								DisableCommand += "202,203,204,";
							if(!this.m_ConTaskTypeManager.NowTask.CanStop)
								DisableCommand += "205,";
						}
						else // 亦不存在
							DisableCommand += "202,203,204,205,220,";
					}

					if(this.m_ConTaskTypeManager.NowResource.Type == (int)InfoResourceType.Job)	// 应用里面没有暂停
						DisableCommand += "220,";
					// In this area IDs are first added and then removed with Replace, so order
					// matters: a Replace re-enables only IDs added before it.
					if(this.m_ConTaskTypeManager.NowResource.IsTree && this.m_ConTaskTypeManager.NowTask != null && this.m_ConTaskTypeManager.NowTask.TBParentID != 0)
					{
						DisableCommand += "220,201,206,";
					}
					// 201 and 206 are added for every task area, and only the mail and tree-root
					// branches below re-enable them.
					DisableCommand += ",201,206,";		// 二级类型禁止执行和停止
					// 邮件应用启用除执行按钮外其他按钮都不可用

					// 有这个变量并且是邮件应用
					if(this.m_JobSearchAdapter!= null && this.m_ConTaskTypeManager.NowResource.Type == (int)InfoResourceType.Mail)
					{
						// For mail resources with a search adapter, every task command is disabled
						// first and then 201 and 206 are stripped, which leaves those two enabled.
						DisableCommand += ",201,202,203,204,205,206,220,";
						DisableCommand = DisableCommand.Replace(",201,", ",,").Replace(",206,", ",,");
					}

					// 是邮箱转移目录
					if(this.m_ConTaskTypeManager.NowResource.IsTree && this.m_ConTaskTypeManager.NowTask != null && this.m_ConTaskTypeManager.NowTask.TBParentID == 0)
					{
						// Top-level tasks (TBParentID 0) of tree resources get the same treatment:
						// everything off except 201 and 206.
						DisableCommand += ",201,202,203,204,205,206,220,";
						DisableCommand = DisableCommand.Replace(",201,", ",,").Replace(",206,", ",,");
					}

					// 邮箱应用的任务可用停止方法
					if(!this.m_ConTaskTypeManager.NowResource.IsTree && this.m_ConTaskTypeManager.NowTask != null && this.m_ConTaskTypeManager.NowResource.Type == (int)InfoResourceType.Mail && !TaskIsQzbMailApplication)
					{
						// Mail tasks in non-tree resources have 202 to 205 re-enabled unless
						// TaskIsQzbMailApplication is true. After the mail branch above, only 220
						// is left disabled.
						DisableCommand = DisableCommand.Replace(",202,", ",,").Replace(",203,", ",,").Replace(",204,", ",,").Replace(",205,", ",,");
					}
					// 当是邮箱转移目录，且为二级类型节点时
					if(this.m_ConTaskTypeManager.NowResource.IsTree && this.m_ConTaskTypeManager.NowTask != null && 
						this.m_ConTaskTypeManager.NowTask.TBParentID != 0)
					{
						// Child tasks of tree resources have 201 and 205 added. For any resource
						// other than Job, 205 and 206 are then removed again.
						DisableCommand += ",201,205,";
						if(!(this.m_ConTaskTypeManager.NowResource.Type == (int)InfoResourceType.Job))
							DisableCommand = DisableCommand.Replace(",205,", ",,").Replace(",206,", ",,");
					}

					// 任务本身运行状态控制菜单命令的可用性
					if(this.m_ConTaskTypeManager.NowTask != null)
					{
						// This runs last, so its result stands. A running task (TS_Start) has 205
						// and 206 disabled and 202 to 204 re-enabled; a waiting task only has 205
						// and 206 disabled.
						if(this.m_ConTaskTypeManager.NowTask.Status == (int)TaskStatus.TS_Start)
						{
							DisableCommand += ",205,206,";
							DisableCommand = DisableCommand.Replace(",202,", ",,").Replace(",203,", ",,").Replace(",204,", ",,");
						}
						else if(this.m_ConTaskTypeManager.NowTask.Status == (int)TaskStatus.TS_Wait)
						{
							DisableCommand += ",205,206,";
						}
					}
					break;
				case (int)MenuArea.WebBrowser_navigate:
					// Back maps to 5002 and forward to 5001. 5006 is disabled when the current
					// browser has a tag and fewer than two tabs are open.
					if(!this.m_WebBrowser.CanBack)
						DisableCommand += "5002,";
					if(!this.m_WebBrowser.CanForward)
						DisableCommand += "5001,";
					if(this.m_WebBrowser.NowWebBrowserTag != null)
					{
						if(this.flatTabControl1.TabPages.Count <2)
							DisableCommand += "5006,";
					}
					break;
			}
			// An area with no matching case returns just ",".
			return DisableCommand;
		}

		#endregion

		#region 状态栏显示的信息

		/// <summary>
		/// 获取菜单信息
		/// </summary>
		/// <param name="ID"></param>
		/// <returns></returns>
		public string GetMenuInfo(int ID)
		{
			return this.m_Setting.GetMenuInfo(ID);
		}

		#endregion

		#region 收藏夹


		public ImageList IEFavImageList
		{
			get
			{
				// The favorites menu shares the main menu's image list.
				return m_ImageListMenu;
			}
		}
		
		public string IEToFavText
		{
			get
			{
				// The favorites texts come from menu-info IDs -1000 and -1001.
				return GetMenuInfo(-1000);
			}
		}
		
		public int IEFavPageImageIndex
		{
			get
			{
				return this.m_Setting.GetImageIndex("IEFavPage");
			}
		}

		public void IEFavoritesCommand(string CommandUrl)
		{
			// A clicked favorite always opens in a new browser tab.
			m_WebBrowser.NavigateInNewBrowser(CommandUrl);
		}
		
		public string IEEditFavText
		{
			get
			{
				return GetMenuInfo(-1001);
			}
		}

		public int IEFavDirImageIndex
		{
			get
			{
				return this.m_Setting.GetImageIndex("IEFavDir");
			}
		}

		#endregion

		#region 窗体事件

		/// <summary>
		/// 窗体事件响应事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void m_NotifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking the tray icon goes through the same ShowPage command as the menu.
			ExecuteCommand((int)MenuID.ShowPage);
		}

		#endregion

		#region 工具方法

		private string QueryStringHtml(MyHtmlDocument myHD)
		{
			// The result is built from hidden and select fields of the page. chk chooses which
			// TypeDrop and TimeDrop select is read and is also sent as sIndex. With chk "2", the
			// string ends with "&jobtype=<TypeDrop2 value>&releasetime=<TimeDrop2
			// value>&sIndex=2".
			string Result = "";
			// 地区
			Result += "city=" + myHD.GetObjetValueByObjID("jobarea", "hidden") + "^";
			Result += myHD.GetObjetValueByObjID("hidJobArea", "hidden") + "&";
			// 行业
			Result += "industry=" + myHD.GetObjetValueByObjID("industrytype", "hidden") + "&";
			// 职位类别
			string chk = myHD.GetObjetValueByObjID("chk", "hidden");
			Result += "position=" + myHD.GetObjetValueByObjID("funtype", "hidden") + "^";
			Result += myHD.GetObjetValueByObjID("hidFuntype", "hidden") + "&";
			// 职位类型
			Result += "jobtype=" + myHD.GetObjetValueByObjID("TypeDrop" + chk, "select") + "&";
			// 发布时间
			Result += "releasetime=" + myHD.GetObjetValueByObjID("TimeDrop" + chk, "select");
			Result += "&sIndex=" + chk;
			return Result;
		}

		// BeforeNavigate事件 AxSHDocVw.AxWebBrowser Browser, ref System.Object URL, 
		// ref System.Object Flags, ref System.Object TargetFrameName,
		// ref System.Object PostData, ref System.Object Headers, ref System.Boolean Cancel

		public bool BeforeNavigate(AxSHDocVw.AxWebBrowser Browser, string Url)
		{
			#region 事件整理
			// 记录事件发生的标志,用于清除一些不怎么稳定的状态值
			// 仅应该计算由本程序主动执行的过程
			WebBrowserObject myWBO = (WebBrowserObject)Browser.Tag;

			// The comparison is trimmed and case-insensitive. Navigating anywhere other than the
			// waiting page stops the tab's auto-refresh.
			if(Url.Trim().ToLower() != this.m_Setting.WaitingPageUrl.Trim().ToLower())
				CloseAutoRefreshInWebBrowserTag(myWBO);

			// js邮件打开事件
			string TID;
			//javascript:open_click（600）
			if(Url.IndexOf("javascript:open_click(") == 0)
			{
				// For example, "javascript:open_click(600,1)" splits to "600,1)", and the text
				// before the comma gives 600; "javascript:open_click(600)" gives 600 too.
				TID = Url.Split('(')[1];
				TID = TID.Substring(0, TID.IndexOfAny(new char[] { ',', ')' }));
				// The parsed number and the mail content template path go to SetEmailContent, and
				// the navigation then continues.
				ReadWriteConfig.SetEmailContent(Convert.ToInt32(TID), Application.StartupPath + this.m_Setting.GetStringInfo("PageTemple", "TemplePateMailContent"));
			}

			// 将本编辑页面转换成web任务对象
			// 选择基本页面的提交类型为 0 收藏 1 搜索
			// Url的结构为 XXXXXXXXX.aspx?Temp=&IsNew=0&IDS=59:%d3%dd%d2%e5&SubmitType=0&sIndex=
			if(Url.IndexOf("SubmitType=0") != -1 || Url.IndexOf("SubmitType=1") != -1)
			{
				// 填充对象
				MyHtmlDocument myMHD = new MyHtmlDocument(Browser.Document);
				// Both submit types copy the form into the tab's task: first the condition string,
				// then the name and the keywords.
				myWBO.TaskObject.TBCondition = this.QueryStringHtml(myMHD);
				string searchtxt = myMHD.GetObjetValueByObjID("searchtxt","input");
				// 判断searchtxt名是否和其他资源所题重名，重名时
				// 返回不允许 
				if(myWBO.TaskObject.IsNameExistInSource(searchtxt))
				{
					// A name already used in the source shows message 4004 and returns true before
					// anything is saved and before PageActionDo runs.
					this.m_Setting.MessageBox.ShowMessage(4004);
					return true;
				}

				myWBO.TaskObject.TBName = searchtxt;
				myWBO.TaskObject.KeywordsText = myMHD.GetObjetValueByObjID("keyword","input");
				// IsNew is read before Update because the choice below depends on the state before
				// saving.
				bool ItIsNewTask = myWBO.TaskObject.IsNew;
				myWBO.TaskObject.Update();
				// 判断该任务是否是新的，是新就判断是否属于当前目录，如果属于当前目录就刷新
				// 否则就加入 如果该任务不属于当前目录就刷新父类型目录的数据
				if(this.m_ConTaskTypeManager.NowResource == myWBO.TaskObject.ParentResource &&
					ItIsNewTask)
				{
					// A new task in the shown resource is added to the list and selected. An
					// existing task there only causes the list to be rebound. A new task elsewhere
					// is appended to its parent resource's AllTasks.
					this.m_ConTaskTypeManager.UpdateTask(myWBO.TaskObject);
					this.m_ConTaskTypeManager.SetSelectTaskObj(myWBO.TaskObject);
				}
				else if(this.m_ConTaskTypeManager.NowResource == myWBO.TaskObject.ParentResource)
				{
					this.m_ConTaskTypeManager.BandDataToShow();
				}
				else if(ItIsNewTask)
					myWBO.TaskObject.ParentResource.AllTasks.Add(myWBO.TaskObject);
						
				if(Url.IndexOf("SubmitType=1") != -1)
				{
					// SubmitType=1 runs the task right after saving it; SubmitType=0 only saves.
					ExecuteTask(myWBO.TaskObject);
				}
			}

			// 将URL地址写回外部地址栏
			if(Browser.LocationURL.Length>0 && Browser.LocationURL.Trim().ToLower() != "about:blank") // 这将导致在其他tab中的导航影响到全局的地址栏
					if(this.combAddress.Text != Browser.LocationURL)
						this.combAddress.Text = Browser.LocationURL;
			#endregion	

			
			// 调用该页面指定的预处理
			try
			{
				
				// Page-specific handling goes to PageActionDo, and its result becomes this
				// method's result. An exception is shown, written to Trace, and then false is
				// returned.
				return PageActionDo(Browser, myWBO, Url);
			}
			catch(Exception e)
			{
				MessageBox.Show(e.ToString());
				Trace.WriteLine(e.ToString());
			}
			return false;
		}

		#endregion

		#region 对指定页面进行操作PageActionDo(AxSHDocVw.AxWebBrowser Browser)
		/// <summary>
		/// 分离URL中的指令和参数
		/// </summary>
		/// <param name="Url"></param>
		/// <param name="Command"></param>
		/// <param name="Param"></param>
		private void ParseCommandUrl(string Url, out string Command, out string Param)
		{
			int index;
			// The split happens at the first '='. For "cmd?a=1&b=2" that gives Command "cmd?a" and
			// Param "1&b=2" at first, and the '?' check below then redoes the split. A Url with no
			// '=' stays whole even if it contains '?'.
			index = Url.IndexOf('=');
			if(index == -1) // 不包含参数
			{
				Command = Url;
				Param = null;
			}
			else
			{// 包含参数，开始对指令和参数进行分离

				Command = Url.Substring(0, index);
				Param = Url.Substring(index+1);
				// "cmd?a=1&b=2" gives Command "cmd" and Param "a=1&b=2".
				index = Command.IndexOf('?');
				// The split happens at the '?' position found within Command, which is also a
				// valid position in Url. A '?' at index 0 is ignored because the test is index >
				// 0.
				if(index > 0)
				{
					Command = Url.Substring(0, index);
					Param = Url.Substring(index+1);
				}
			}
		}
		#endregion

	}
	#endregion
}
