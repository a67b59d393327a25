/*
 * Builds the search-task form from a three-character code read from the label text
 * "SelectSiteType" plus the resource ID. The code decides whether the form shows a filter panel, a
 * site combo box or a site tree, and a keyword-file button. The constructor stacks the chosen
 * controls downward and restores the task's saved sites and condition values. CheckData requires a
 * site choice. UpdateData writes the filter and combo settings to the condition manager and passes
 * the chosen site IDs to the task. Tree checks spread to children and parents, but groups with
 * TBcharge 1 cannot be checked.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.VALBETOR.DataManage.Entity;


namespace SYRAVIO.VALBETOR.UI.Task
{
	public class FrmSearchBase : FrmTaskBase
	{
		#region Windows 窗体设计器支持所必需的

        protected System.Windows.Forms.Label lblSearchType;
        protected System.Windows.Forms.PictureBox picGetKeyword;
        private System.Windows.Forms.TreeView treeViewSites;
        protected System.Windows.Forms.ComboBox combSelect;
        protected System.Windows.Forms.Label lblFilterType;
        private System.Windows.Forms.Panel panFilterType;
        private System.Windows.Forms.RadioButton radFilteContent;
        private System.Windows.Forms.RadioButton radFilteTitle;

		private System.ComponentModel.IContainer components = null;
		#endregion
		/// <summary>
		/// Site IDs parallel to the combo items, so item n selects site m_CombItemValues[n].
		/// </summary>
		protected int[] m_CombItemValues = null;

		public FrmSearchBase()
		{			
			InitializeComponent();
		}

		public FrmSearchBase(IDialogInfoOption IDlgInfo, EntityTask task):base(IDlgInfo,task)
		{
			InitializeComponent();
			lblSearchType.Name +=task.ResourceID;
			EntitySiteGroup entitySiteGroup = new EntitySiteGroup(task.ResourceID);
			DataTable selectedInfo = task.GetSelectedServerIDs();

			int nTop = panFilterType.Top;
			string showType = IDlgInfo.GetLableText("SelectSiteType"+task.ResourceID);
			// Character 0 '0' or '1' shows the filter panel, and '0' makes title filtering the
			// default for a new task. Character 1 'C' or 'T' picks the combo or the tree, and
			// character 2 '0' hides the keyword-file button. A code of any other length leaves
			// every optional control hidden.
			if(showType.Length==3)
			{
				picGetKeyword.Visible = showType[2]=='0'?false:true;
				if(showType[0]=='1'||showType[0]=='0')
				{
					panFilterType.Visible=true;
					// With the designer sizes and code "1T0", nTop becomes 144 + 32 + 8 = 184 and
					// the tree moves there. nTop then becomes 184 + 184 + 8 = 376, and the form
					// height is 448.
					nTop+=panFilterType.Height+8;
					// Existing tasks take the saved "Filter" value instead, where "0" means title.
					if (task.IsNew) radFilteTitle.Checked = showType[0]=='0';
					else radFilteTitle.Checked= m_Task.m_ConditionManager.GetTypeValue("Filter")=="0";
					radFilteContent.Checked =(radFilteTitle.Checked == false);
				}
				switch(showType[1])
				{
					case 'C':
						combSelect.Visible = true;
						lblSearchType.Visible = true; 
						combSelect.Top = nTop;
						lblSearchType.Top = nTop ;
						string[] combName;
						entitySiteGroup.GetSubIDNames(out m_CombItemValues, out combName);
						if(combName!=null)
						{
							combSelect.Items.AddRange(combName);
							// The first selected server ID picks the matching item, and with none
							// saved the first item is chosen. A saved ID with no match leaves the
							// index at -1, which CheckData reports as message 4005.
							if (selectedInfo.Rows.Count > 0)
							{
								int selectedID = Convert.ToInt32(selectedInfo.Rows[0][0]);
								for ( int nIndex = 0; nIndex < m_CombItemValues.Length; nIndex++)
								{
									if ( m_CombItemValues[nIndex] == selectedID)
									{
										combSelect.SelectedIndex = nIndex;
										break;
									}
								}
							}else
								combSelect.SelectedIndex = 0;

							// A stored "CombSelect" index overrides the ID match.
							string typeValue = m_Task.m_ConditionManager.GetTypeValue("CombSelect");
							if(typeValue!=null)
								combSelect.SelectedIndex =Convert.ToInt32(typeValue);

						}
						nTop+=combSelect.Height + 8;
						break;
					case 'T':
						treeViewSites.Visible = true;
						lblSearchType.Visible = true; 
						treeViewSites.Top = nTop;
						lblSearchType.Top = nTop ;
						entitySiteGroup.TBName = task.ParentResource.TBName;
						entitySiteGroup.TBDesc = IDlgInfo.GetLableText("TreeNodeDesc" + task.ResourceID);
						DirectoryTreeView.LooadTreeView(entitySiteGroup, treeViewSites);
                        // 1001 stops AfterCheck from cascading during the restore, so only the
                        // saved IDs end up checked.
                        m_nCheckTag = 1001;
						if (selectedInfo.Rows.Count > 0)
						{
                            ArrayList pAllIDs = new ArrayList();
							foreach( DataRow row in selectedInfo.Rows )
							{
								int siteID = Convert.ToInt32(row["WebSiteID"]);
								pAllIDs.Add(siteID);
								// A negative site ID is a group, and its member IDs from
								// GetSiteGroupRule are added so those members' nodes are checked
								// too.
								if(siteID<0)
								{
									DataTable groupMembers = EntitySiteGroup.GetSiteGroupRule(siteID);
									for(int i=0;i<groupMembers.Rows.Count;i++)
										pAllIDs.Add(Convert.ToInt32(groupMembers.Rows[i]["ID"]));
								}
							}
							UpdateTreeInfo(treeViewSites.Nodes[0], pAllIDs, true);							
						}
                        m_nCheckTag = 0;
						nTop+=treeViewSites.Height + 8;
						break;
				}
			}

			// Buttons sit at the final nTop, and the form height leaves 72 pixels below it.
			picSetting.Top=picOK.Top =picCancel.Top=picExcute.Top=nTop;
			Height = nTop + 72;
		}

		protected override bool CheckData()
		{
			if(base.CheckData())
			{
				if (combSelect.Visible == true)
				{
					if (combSelect.SelectedIndex == -1)
						ShowMessage(4005, combSelect);
					else
						return true;
				}
				else if (treeViewSites.Visible == true && !HaveCheckTreeNode(treeViewSites.Nodes[0]))
					ShowMessage(4006, treeViewSites);
				else
					return true;
				return false;
			}
			else
				return false;
		}

        /// <summary>
        /// Depth-first search that stops at the first checked node; an all-unchecked tree returns
        /// false.
        /// </summary>
        private bool HaveCheckTreeNode(TreeNode tn)
        {
            if (tn.Checked)
                return true;
            foreach (TreeNode subTn in tn.Nodes)
            {
                if (HaveCheckTreeNode(subTn))
                    return true;
            }
            return false;
        }

		protected override void UpdateData()
		{
            // The filter is written as "0" for title and "1" for content, before the base update
            // runs.
            if (panFilterType.Visible)
                this.m_Task.m_ConditionManager.SetTypeValue("Filter", this.radFilteTitle.Checked ? "0" : "1");
			base.UpdateData();

			int[] sites;
			// Sites come from the combo's parallel value or the checked tree nodes. When neither
			// control is shown, the parent resource's ID is used.
			if(combSelect.Visible == true)
			{
				m_Task.m_ConditionManager.SetTypeValue("CombSelect",combSelect.SelectedIndex.ToString());
				sites = new int[1];
				sites[0]=m_CombItemValues[combSelect.SelectedIndex];
				}
			else if(treeViewSites.Visible == true)
			{
				ArrayList pAll = new ArrayList();
				UpdateTreeInfo(treeViewSites.Nodes[0], pAll, false);
				sites = new int[pAll.Count];
				pAll.CopyTo(sites);
			}
			else
			{
				sites = new int[1];
				sites[0]=this.m_Task.ParentResource.TBID;
			}
			m_Task.AddWebSites(sites);
		}

		// 更新树信息
		private void UpdateTreeInfo(TreeNode tn, ArrayList arrayInfo, bool bSet)
		{
			// Unlike FrmGetServerInfo.UpdateTreeInfo, collecting here also adds the root group's
			// ID. Site checks are restored regardless of the parent, and a checked parent does not
			// force its sites on.
			if (tn.Tag is EntitySiteGroup) //如果是组
			{
				bool	checkStat	= tn.Checked;
				EntitySiteGroup group = tn.Tag as EntitySiteGroup;
				if (bSet == true)
					tn.Checked = (arrayInfo.IndexOf(group.TBID))>-1;
				else if (tn.Checked)
					arrayInfo.Add(group.TBID);

				bool bTempRules	= group.TBID > 0 && tn.Nodes.Count > 0 ;
				bool bPublicRules	= false;
				if(tn.Nodes.Count>0 && tn.Nodes[0].Tag is EntitySiteGroup)
				{
					if(((EntitySiteGroup)tn.Nodes[0].Tag).TBID<0)
						bPublicRules = true;
				}
				// A checked group without a positive ID and children, and without a negative-ID
				// first child group, is represented by its own ID alone.
				if ((checkStat == false || bTempRules || bPublicRules) && tn.Nodes.Count > 0)
				{
					foreach(TreeNode tnTemp in tn.Nodes)
						UpdateTreeInfo(tnTemp, arrayInfo, bSet);
				}
			}
			else if (tn.Tag is int) //如果是网站条目
			{
				if (bSet == true)
					tn.Checked = (arrayInfo.IndexOf(Convert.ToInt32(tn.Tag)) > -1);
				else if (tn.Checked)
					arrayInfo.Add(Convert.ToInt32(tn.Tag));
				foreach(TreeNode tnTemp in tn.Nodes)
					UpdateTreeInfo(tnTemp, arrayInfo, bSet);
			}

			if (tn.Checked && tn.Parent != null)
				FrmGetServerInfo.SetParent( tn );
		}

		#region Windows 窗体设计器生成的代码
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing );
		}

		#endregion

		#region
		private void InitializeComponent()
		{
            this.lblSearchType = new System.Windows.Forms.Label();
            this.picGetKeyword = new System.Windows.Forms.PictureBox();
            this.treeViewSites = new System.Windows.Forms.TreeView();
            this.combSelect = new System.Windows.Forms.ComboBox();
            this.panFilterType = new System.Windows.Forms.Panel();
            this.lblFilterType = new System.Windows.Forms.Label();
            this.radFilteContent = new System.Windows.Forms.RadioButton();
            this.radFilteTitle = new System.Windows.Forms.RadioButton();
            this.panFilterType.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Name = "txtName";
            // 
            // picExcute
            // 
            this.picExcute.Location = new System.Drawing.Point(127, 376);
            this.picExcute.Name = "picExcute";
            // 
            // picSetting
            // 
            this.picSetting.Location = new System.Drawing.Point(52, 376);
            this.picSetting.Name = "picSetting";
            // 
            // lblTaskName
            // 
            this.lblTaskName.Name = "lblTaskName";
            // 
            // lblKeyword
            // 
            this.lblKeyword.Location = new System.Drawing.Point(32, 114);
            this.lblKeyword.Name = "lblKeyword";
            // 
            // txtKeyword
            // 
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(168, 21);
            // 
            // lblStarKeyword
            // 
            this.lblStarKeyword.Name = "lblStarKeyword";
            // 
            // lblStarTitle
            // 
            this.lblStarTitle.Name = "lblStarTitle";
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(277, 376);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(202, 376);
            this.picOK.Name = "picOK";
            // 
            // lblSearchType
            // 
            this.lblSearchType.AutoSize = true;
            this.lblSearchType.Location = new System.Drawing.Point(24, 184);
            this.lblSearchType.Name = "lblSearchType";
            this.lblSearchType.Size = new System.Drawing.Size(66, 17);
            this.lblSearchType.TabIndex = 27;
            this.lblSearchType.Text = "搜索类型：";
            // 
            // picGetKeyword
            // 
            this.picGetKeyword.Location = new System.Drawing.Point(280, 104);
            this.picGetKeyword.Name = "picGetKeyword";
            this.picGetKeyword.Size = new System.Drawing.Size(49, 32);
            this.picGetKeyword.TabIndex = 29;
            this.picGetKeyword.TabStop = false;
            this.picGetKeyword.Tag = "btn2GetKeyword";
            this.picGetKeyword.Visible = false;
            this.picGetKeyword.Click += new System.EventHandler(this.picGetKeyword_Click);
            // 
            // treeViewSites
            // 
            this.treeViewSites.CheckBoxes = true;
            this.treeViewSites.ImageIndex = -1;
            this.treeViewSites.Location = new System.Drawing.Point(96, 184);
            this.treeViewSites.Name = "treeViewSites";
            this.treeViewSites.SelectedImageIndex = -1;
            this.treeViewSites.Size = new System.Drawing.Size(240, 184);
            this.treeViewSites.TabIndex = 30;
            this.treeViewSites.Visible = false;
            this.treeViewSites.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewSites_AfterCheck);
            this.treeViewSites.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeViewSites_BeforeCheck);
            // 
            // combSelect
            // 
            this.combSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combSelect.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.combSelect.Location = new System.Drawing.Point(96, 184);
            this.combSelect.Name = "combSelect";
            this.combSelect.Size = new System.Drawing.Size(192, 22);
            this.combSelect.TabIndex = 31;
            this.combSelect.Visible = false;
            this.combSelect.SelectionChangeCommitted += new System.EventHandler(this.combSelect_SelectionChangeCommitted);
            // 
            // panFilterType
            // 
            this.panFilterType.BackColor = System.Drawing.Color.Transparent;
            this.panFilterType.Controls.Add(this.lblFilterType);
            this.panFilterType.Controls.Add(this.radFilteContent);
            this.panFilterType.Controls.Add(this.radFilteTitle);
            this.panFilterType.Location = new System.Drawing.Point(24, 144);
            this.panFilterType.Name = "panFilterType";
            this.panFilterType.Size = new System.Drawing.Size(336, 32);
            this.panFilterType.TabIndex = 32;
            this.panFilterType.Visible = false;
            // 
            // lblFilterType
            // 
            this.lblFilterType.AutoSize = true;
            this.lblFilterType.Location = new System.Drawing.Point(8, 8);
            this.lblFilterType.Name = "lblFilterType";
            this.lblFilterType.Size = new System.Drawing.Size(66, 17);
            this.lblFilterType.TabIndex = 38;
            this.lblFilterType.Text = "搜索类型：";
            // 
            // radFilteContent
            // 
            this.radFilteContent.Location = new System.Drawing.Point(192, 4);
            this.radFilteContent.Name = "radFilteContent";
            this.radFilteContent.TabIndex = 37;
            this.radFilteContent.Text = "radioButton2";
            // 
            // radFilteTitle
            // 
            this.radFilteTitle.Location = new System.Drawing.Point(80, 4);
            this.radFilteTitle.Name = "radFilteTitle";
            this.radFilteTitle.TabIndex = 36;
            this.radFilteTitle.Text = "radioButton1";
            // 
            // FrmSearchBase
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(378, 416);
            this.Controls.Add(this.panFilterType);
            this.Controls.Add(this.combSelect);
            this.Controls.Add(this.treeViewSites);
            this.Controls.Add(this.picGetKeyword);
            this.Controls.Add(this.lblSearchType);
            this.Name = "FrmSearchBase";
            this.Load += new System.EventHandler(this.FrmSearchBase_Load);
            this.Controls.SetChildIndex(this.lblStarTitle, 0);
            this.Controls.SetChildIndex(this.lblStarKeyword, 0);
            this.Controls.SetChildIndex(this.txtKeyword, 0);
            this.Controls.SetChildIndex(this.lblKeyword, 0);
            this.Controls.SetChildIndex(this.picSetting, 0);
            this.Controls.SetChildIndex(this.picExcute, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.lblTaskName, 0);
            this.Controls.SetChildIndex(this.lblSearchType, 0);
            this.Controls.SetChildIndex(this.picGetKeyword, 0);
            this.Controls.SetChildIndex(this.treeViewSites, 0);
            this.Controls.SetChildIndex(this.combSelect, 0);
            this.Controls.SetChildIndex(this.panFilterType, 0);
            this.panFilterType.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Shared with the constructor: 1001 during restore, positive while cascading down,
        /// negative while climbing up.
        /// </summary>
        private int m_nCheckTag = 0;
        private void treeViewSites_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if ( m_nCheckTag == 1001 )  //1001表明禁止向下/上 选中
                return;

            if (m_nCheckTag > -1)
            {
                // Children whose group has TBcharge 1 keep their state, and BeforeCheck would
                // refuse the change anyway.
                m_nCheckTag ++;
                //自动选中子节点
                for (int i = 0; i < e.Node.Nodes.Count; i++)
                {
                    //如果是网站条目或公共站点组 则选中子结点
                    if ( e.Node.Nodes[i].Tag is int || ((EntitySiteGroup)e.Node.Nodes[i].Tag).TBcharge == 0 )
                        e.Node.Nodes[i].Checked = e.Node.Checked;
                }
                m_nCheckTag--;
            }

            if (m_nCheckTag < 1)
            {
                //如果父节点存在,将选中内容反映到父节点上
                if (e.Node.Parent != null)
                {
                    // Going negative makes the parent's handler climb further without cascading
                    // down. The parent ends checked only when every sibling is checked.
                    m_nCheckTag--;
                    if (e.Node.Checked)
                    {
                        bool bAllChecked = true;
                        foreach (TreeNode tn in e.Node.Parent.Nodes)
                        {
                            if (tn.Checked == false)
                            {
                                bAllChecked = false;
                                break;
                            }
                        }
                        e.Node.Parent.Checked = bAllChecked;
                    }
                    else
                        e.Node.Parent.Checked = false;
                    m_nCheckTag++;
                }
            }
        }
        
        /// <summary>
        /// 站点选择禁止选中私有站点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeViewSites_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Both checking and unchecking of a group with TBcharge 1 are cancelled. Message -256
            // appears only after Load, so the constructor's restore is refused silently.
            if (!(e.Node.Tag is int))
            {
                EntitySiteGroup group = ((EntitySiteGroup)e.Node.Tag);
                if ( group.TBcharge == 1 )
                {
                    if( isLoaded )
                        ShowMessage(-256, treeViewSites);
                    e.Cancel = true;
                }
            }

            // A node is also refused when every one of its children is such a group.
            if (this.isPrivate(e.Node))
                e.Cancel = true;
        }

        private bool isPrivate(TreeNode tn)
        {
            // A node with no children, or with any site child, is never treated as private.
            if (tn.Nodes.Count > 0)
            {
                int j = 0;
                for (int i = 0; i < tn.Nodes.Count; i++)
                {
                    if (!(tn.Nodes[i].Tag is int))
                    {
                        EntitySiteGroup group = ((EntitySiteGroup)tn.Nodes[i].Tag);
                        if ( group.TBcharge == 1)
                            j += 1;
                    }
                }
                if (j == tn.Nodes.Count)
                    return true;
            }
            return false;
        }

        /************************************************
         * 函数名: FrmSearchBase_Load
         * 参  数:
         *	@sender:object
         *	@e:EventArgs
         * 返回值: null
         * 功能描述:
         *	窗口加载时调用事件
         ************************************************/
        private void FrmSearchBase_Load(object sender, EventArgs e)
        {
            isLoaded = true;
        }

        private bool isLoaded = false;

        /************************************************
         * 函数名: picGetKeyword_Click
         * 参  数:
         *	@sender:object
         *	@e:EventArgs
         * 返回值: null
         * 功能描述:
         *	获取文件关键词,选择文件路径,读取文件内容,将文件内容传给任务类,进行HTML解析
         ************************************************/
        private void picGetKeyword_Click(object sender, EventArgs e)
        {
            OpenFileDialog DialogGetKeyword = new OpenFileDialog();
            DialogGetKeyword.Filter = "HTML Files (*.htm;*.html)|*.htm;*.html|Text Files (*.txt)|*.txt";
            if (DialogGetKeyword.ShowDialog() == DialogResult.OK)
            {
                // The file is read in the system default encoding. FilterIndex is 1-based, so 2
                // means the text filter.
                StreamReader strmGetKeyword = new StreamReader(DialogGetKeyword.FileName, System.Text.Encoding.Default);
                string strFileContent = strmGetKeyword.ReadToEnd();
                strmGetKeyword.Close();
                bool isTxt = (DialogGetKeyword.FilterIndex == 2);
                // strFileContent goes by ref, and the returned keys replace the keyword box's
                // text.
                this.txtKeyword.Text = TaskObject.GetKeysFromFileContent(ref strFileContent, isTxt);
            }
        }

        /// <summary>
        /// 按作者搜索时禁止标题搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void combSelect_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // This event fires only on a user choice, so indices set in the constructor never
            // disable the title option.
            if (this.combSelect.SelectedItem.ToString() == "按作者")
            {
                this.radFilteTitle.Enabled = false;
                this.radFilteContent.Checked = true;
            }
            else
            {
                this.radFilteTitle.Enabled = true;
            }
        }
    }
}
