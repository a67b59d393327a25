/*
 * A dialog that fills its own TreeView with a copy of a folder tree and checks the user's choice
 * before accepting it. The library constructor copies only folder nodes from the main window's
 * tree and notes the current folder for move and merge. The XML constructor builds nodes from
 * elements that have an id attribute. The CheckData override rejects a bad selection with a
 * message number. On success it stores the node in m_SelectNode, which SelectNode exposes after
 * the dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.DataManagerForm
{
    /// <summary>
    /// FrmSelectDir 选择文件夹
    /// 两种来源：资料库的文件夹树（复制给定的树图，节点的 Tag 为 EntityDirectory），
    /// 或以 XML 给出的树（元素带 id、name 属性，可嵌套；节点的 Tag 为 id 字符串）。
    /// 类型：1 移动、2 合并、3 保存数据、100 自动保存、101 上传到服务器的目录。
    /// </summary>
    public class FrmSelectDir : FrmDlgInfoBase
    {
        private System.Windows.Forms.TreeView treeViewDir;
        private System.Windows.Forms.Label lblSelectDir;

        /// <summary>
        /// Besides the caller's meaning, the type picks the title through the label key "SelectDir"
        /// + Type.
        /// </summary>
        private int m_Type;
        /// <summary>
        /// Defaults to true, so in the XML form every top-level node can be chosen.
        /// </summary>
        private bool m_CanSelectRoot = true;
        /// <summary>
        /// 移动或合并时的当前文件夹ID（不能选它和它的子文件夹），其他情况为 -1
        /// </summary>
        private int m_NowDirID = -1;
        /// <summary>
        /// Set only when CheckData accepts a node; null until then.
        /// </summary>
        private TreeNode m_SelectNode;

        #region 构造

        public FrmSelectDir()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 在资料库的文件夹树中选择。SrcTree 是主窗口的文件夹树，其选中节点是当前文件夹。
        /// </summary>
        /// <param name="Type">1 移动，2 合并，3 保存数据，100 自动保存</param>
        /// <param name="CanSelectRoot">根文件夹能否被选</param>
        public FrmSelectDir(IDialogInfoOption IDlgInfo, int Type, bool CanSelectRoot, TreeView SrcTree) : base(IDlgInfo)
        {
            InitializeComponent();
            m_Type = Type;
            m_CanSelectRoot = CanSelectRoot;
            // For example, Type 2 reads the label text for the key "SelectDir2".
            this.Text = m_IGetInfo.GetLableText("SelectDir" + Type.ToString());
            // Only move and merge with a selected folder node set m_NowDirID. Otherwise it stays
            // -1 and CheckData skips the ancestor test.
            if ((Type == 1 || Type == 2) && SrcTree.SelectedNode != null && SrcTree.SelectedNode.Tag is EntityDirectory)
                m_NowDirID = ((EntityDirectory)SrcTree.SelectedNode.Tag).TBID;

            // Sharing the image list lets the copied nodes' ImageIndex values show the same icons.
            treeViewDir.ImageList = SrcTree.ImageList;
            foreach (TreeNode tn in SrcTree.Nodes)
            {
                TreeNode copy = CopyDirNode(tn);
                if (copy != null) treeViewDir.Nodes.Add(copy);
            }
            // Only the first top-level node is expanded.
            if (treeViewDir.Nodes.Count > 0)
                treeViewDir.Nodes[0].Expand();
        }

        /// <summary>
        /// 在 XML 给出的树中选择。DirInfo 的子元素是顶层节点，每个带 id 属性的元素成为一个节点，
        /// 显示 name 属性，Tag 为 id 属性的值。
        /// </summary>
        /// <param name="Type">101 上传到服务器的目录</param>
        public FrmSelectDir(IDialogInfoOption IDlgInfo, int Type, XmlNode DirInfo) : base(IDlgInfo)
        {
            InitializeComponent();
            m_Type = Type;
            this.Text = m_IGetInfo.GetLableText("SelectDir" + Type.ToString());
            AddXmlNodes(DirInfo, treeViewDir.Nodes);
            // The XML tree is shown fully expanded.
            treeViewDir.ExpandAll();
        }

        /// <summary>
        /// 复制文件夹节点及其下的文件夹节点；Tag 不是文件夹的节点（如采集源）不复制
        /// </summary>
        private static TreeNode CopyDirNode(TreeNode src)
        {
            // A rejected node drops its whole subtree, so folders below a non-folder node are not
            // offered.
            if (!(src.Tag is EntityDirectory)) return null;
            TreeNode tn = new TreeNode(src.Text, src.ImageIndex, src.SelectedImageIndex);
            // The same EntityDirectory object is shared, so CheckData and SelectNode callers see
            // the main tree's entity.
            tn.Tag = src.Tag;
            foreach (TreeNode sub in src.Nodes)
            {
                TreeNode copy = CopyDirNode(sub);
                if (copy != null) tn.Nodes.Add(copy);
            }
            return tn;
        }

        private static void AddXmlNodes(XmlNode Parent, TreeNodeCollection Nodes)
        {
            foreach (XmlNode xn in Parent.ChildNodes)
            {
                // Skips text and comment nodes and elements without an id, together with
                // everything nested inside them.
                if (xn.NodeType != XmlNodeType.Element || xn.Attributes["id"] == null) continue;
                // Falls back to the id when there is no name. For example, <Dir id="7"/> shows
                // "7".
                TreeNode tn = new TreeNode(xn.Attributes["name"] != null ? xn.Attributes["name"].Value : xn.Attributes["id"].Value);
                tn.Tag = xn.Attributes["id"].Value;
                Nodes.Add(tn);
                AddXmlNodes(xn, tn.Nodes);
            }
        }
        #endregion

        #region 界面代码

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Dispose

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewDir = new System.Windows.Forms.TreeView();
            this.lblSelectDir = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(200, 288);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(80, 288);
            this.picOK.Name = "picOK";
            // 
            // treeViewDir
            // 
            this.treeViewDir.HideSelection = false;
            this.treeViewDir.Location = new System.Drawing.Point(16, 40);
            this.treeViewDir.Name = "treeViewDir";
            this.treeViewDir.Size = new System.Drawing.Size(320, 232);
            this.treeViewDir.TabIndex = 11;
            // 
            // lblSelectDir
            // 
            this.lblSelectDir.AutoSize = true;
            this.lblSelectDir.Location = new System.Drawing.Point(16, 16);
            this.lblSelectDir.Name = "lblSelectDir";
            this.lblSelectDir.Size = new System.Drawing.Size(0, 17);
            this.lblSelectDir.TabIndex = 12;
            // 
            // FrmSelectDir
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(352, 333);
            this.Controls.Add(this.treeViewDir);
            this.Controls.Add(this.lblSelectDir);
            this.Name = "FrmSelectDir";
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.lblSelectDir, 0);
            this.Controls.SetChildIndex(this.treeViewDir, 0);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        /// <summary>
        /// 选中的节点：资料库树中 Tag 为 EntityDirectory，XML 树中 Tag 为 id 字符串
        /// </summary>
        /// <summary>
        /// 确定时选中的节点（对话框关闭后树可能已不再报告选中项）
        /// </summary>
        public TreeNode SelectNode
        {
            // Null when the dialog was not confirmed with a valid choice.
            get { return m_SelectNode; }
        }

        /// <summary>
        /// 必须选中一个文件夹（1206）；不能选的根文件夹同样提示 1206。
        /// 移动、合并时不能选当前文件夹和它的子文件夹（1207）。
        /// </summary>
        protected override bool CheckData()
        {
            TreeNode tn = treeViewDir.SelectedNode;
            // Parent == null marks a top-level node, which is refused when m_CanSelectRoot is
            // false.
            if (tn == null || tn.Tag == null || (!m_CanSelectRoot && tn.Parent == null))
            {
                ShowMessage(1206, treeViewDir);
                return false;
            }
            // Walks from the chosen node up to the root. For example, with current folder 5,
            // choosing a child of folder 5 reaches TBID 5 and shows 1207. When m_NowDirID is -1
            // (the XML tree, or types other than move and merge) the loop never runs, so the
            // EntityDirectory cast is only applied to library nodes.
            for (TreeNode p = tn; m_NowDirID != -1 && p != null; p = p.Parent)
            {
                if (((EntityDirectory)p.Tag).TBID == m_NowDirID)
                {
                    ShowMessage(1207, treeViewDir);
                    return false;
                }
            }
            // Kept here because the caller reads SelectNode after the dialog closes.
            m_SelectNode = tn;
            return true;
        }
    }
}
