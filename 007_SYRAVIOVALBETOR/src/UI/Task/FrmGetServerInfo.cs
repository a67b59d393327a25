/*
 * Shows one resource's site groups and sites as a checkbox tree and checks the IDs passed in. On
 * OK it collects the checked IDs into SelectIDs. UpdateTreeInfo handles both directions: it
 * restores checks when bSet is true and collects IDs otherwise. The AfterCheck handler spreads
 * each check down to children and up to the parent.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.Task
{
	public class FrmGetServerInfo : FrmDlgInfoBase
	{
        #region Windows 窗体设计器支持所必需的
        private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Label lblTaskName;
		// 必需的设计器变量。
		private System.ComponentModel.IContainer components = null;
		#endregion
		// 返回选择结果
		private ArrayList ArrayRet = new ArrayList();
        /// <summary>
        /// Nesting counter for AfterCheck: positive while pushing checks down, negative while
        /// pushing them up, and 1001 to suppress both.
        /// </summary>
        private int m_nCheckTag = 0;
		#region Windows 窗体设计器生成的初始化
		public FrmGetServerInfo()
		{
			InitializeComponent();
		}

		public ArrayList SelectIDs
		{
			get
			{
				return ArrayRet;
			}
		}

		public FrmGetServerInfo(IDialogInfoOption IDlgInfo, EntityResource Resource, ArrayList arraySelectID): base(IDlgInfo)
		{
			InitializeComponent();
			// 获得相关目录树信息
			EntitySiteGroup group = new EntitySiteGroup(Resource.TBID);
			group.TBName			= Resource.TBName;
			group.TBDesc			= IDlgInfo.GetLableText("TreeNodeDesc" + Resource.TBID);
			DirectoryTreeView.LooadTreeView(group, treeView1, true);

            // The restore runs with m_nCheckTag at 0, so each restored check also fires AfterCheck
            // and spreads to children and parents.
            UpdateTreeInfo(treeView1.Nodes[0], arraySelectID, true);
			Text = IDlgInfo.GetLableText("GetServerInfoCaption").Replace("RESOURCENAME", Resource.TBName);			
		}

		// 更新树信息
		private void UpdateTreeInfo(TreeNode tn, ArrayList arrayInfo, bool bSet)
		{
			if (tn.Tag is EntitySiteGroup) //如果是组
			{
				bool	checkStat	= tn.Checked;
				EntitySiteGroup group	= tn.Tag as EntitySiteGroup;
				if (bSet == true)
					tn.Checked = (arrayInfo.IndexOf(group.TBID))>-1;
				else if (tn.Checked && tn.Parent != null)
					arrayInfo.Add(group.TBID);

				bool bTempRules	= group.TBID > 0 && tn.Nodes.Count > 0 ;
				bool bPublicRules	= false;
				if(tn.Nodes.Count>0 && tn.Nodes[0].Tag is EntitySiteGroup)
				{
					if(((EntitySiteGroup)tn.Nodes[0].Tag).TBID<0)
						bPublicRules = true;
				}
				// A checked group is descended only if it has a positive ID and children, or if
				// its first child is a group with a negative ID. Otherwise, when collecting, the
				// group's own ID (the root's excepted) stands for its whole subtree.
				if ((checkStat == false || bTempRules || bPublicRules) && tn.Nodes.Count > 0)
				{
					foreach(TreeNode tnTemp in tn.Nodes)
						UpdateTreeInfo(tnTemp, arrayInfo, bSet);
				}
			}
			else if (tn.Tag is int) //如果是网站条目
			{
				// A site is restored from arrayInfo only when its parent is unchecked and its ID
				// is not negative. A checked parent already covers it, as the check below applies.
				if (bSet == true && tn.Parent != null && !tn.Parent.Checked && Convert.ToInt32(tn.Tag) > -1)
					tn.Checked = (arrayInfo.IndexOf(Convert.ToInt32(tn.Tag))>-1);
				else if (!bSet && tn.Checked)
					arrayInfo.Add(Convert.ToInt32(tn.Tag));

				// This applies in both modes: a checked parent forces each non-negative site child
				// on.
				if (tn.Parent != null && tn.Parent.Checked && Convert.ToInt32(tn.Tag)>-1 )
					tn.Checked = true;
				foreach(TreeNode tnTemp in tn.Nodes)
					UpdateTreeInfo(tnTemp, arrayInfo, bSet);
			}
			// Expands every ancestor of a checked non-root node so the selection is visible.
			if (tn.Checked && tn.Parent != null)
				 SetParent( tn );
		}

        /// <summary>
        /// 展开节点的所有父节点
        /// </summary>
        /// <param name="tn"></param>
		public static void SetParent( TreeNode tn )
		{
			if( tn.Parent != null )
			{
				tn.Parent.Expand();
				SetParent( tn.Parent );
			}
		}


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


		private void InitializeComponent()
		{
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.lblTaskName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(200, 336);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(80, 336);
            this.picOK.Name = "picOK";
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.FullRowSelect = true;
            this.treeView1.ImageIndex = -1;
            this.treeView1.Location = new System.Drawing.Point(8, 64);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = -1;
            this.treeView1.Size = new System.Drawing.Size(328, 264);
            this.treeView1.TabIndex = 12;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            // 
            // lblTaskName
            // 
            this.lblTaskName.Location = new System.Drawing.Point(8, 16);
            this.lblTaskName.Name = "lblTaskName";
            this.lblTaskName.Size = new System.Drawing.Size(232, 32);
            this.lblTaskName.TabIndex = 13;
            this.lblTaskName.Text = "lblTaskName";
            // 
            // FrmGetServerInfo
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 376);
            this.Controls.Add(this.lblTaskName);
            this.Controls.Add(this.treeView1);
            this.Name = "FrmGetServerInfo";
            this.Controls.SetChildIndex(this.treeView1, 0);
            this.Controls.SetChildIndex(this.lblTaskName, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.ResumeLayout(false);

		}

		#endregion

		//从树形结构中得到返回的结果
		protected override bool CheckData()
		{
			//存储选择结果
			ArrayRet.Clear();
            UpdateTreeInfo(treeView1.Nodes[0], ArrayRet, false);
			if (ArrayRet.Count==0)
			{
				// An empty selection passes only if the user accepts message 4300; otherwise focus
				// returns to the tree and CheckData fails.
				if (!m_IGetInfo.MessageBox.GetMessageOk(4300))
				{
					treeView1.Select();
					return false;
				}
			}
			return true;
		}

        #region 树形结构选中规则6 子节点全选，单选 6-1 6-2 6-3
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if ( m_nCheckTag == 1001 )  //1001表明禁止向下/上 选中
                return;

            if (m_nCheckTag > -1)
            {
                // Checking a node moves the counter from 0 to 1. Each child's AfterCheck sees 1,
                // so it cascades further down and, not being below 1, does not push up.
                m_nCheckTag ++;
                //自动选中子节点
                for (int i = 0; i < e.Node.Nodes.Count; i++)
                {
                    //如果是网站条目或公共站点组 则选中子结点
                    if ( e.Node.Nodes[i].Tag is int || ((EntitySiteGroup)e.Node.Nodes[i].Tag).TBcharge == 0)
                        e.Node.Nodes[i].Checked = e.Node.Checked;
                }
                m_nCheckTag--;
            }

            if (m_nCheckTag < 1)
            {
                //如果父节点存在,将选中内容反映到父节点上
                if (e.Node.Parent != null)
                {
                    // The counter goes negative here, so the parent's own AfterCheck skips the
                    // downward loop but keeps climbing. A parent is checked only when every
                    // sibling is, and any uncheck clears it.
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
        #endregion
	}
}
