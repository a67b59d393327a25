/*
 * Builds a TreeView of directory entities: LooadTreeView makes the root node, SetTreeNodeByArray
 * walks the sub-entities recursively, and GetNodeFromEntity makes each node and fills it with leaf
 * children for its group rows through SetTreeNodeByGroupID. The static isWebState is set on every
 * GetNodeFromEntity call and handed down the recursion. It decides for the whole build whether
 * rows come from GetSiteGroup and are shown by name, or come from GetSiteGroupRule and have their
 * content decrypted. bShowChargeNode decides whether charged groups appear at all.
 */
namespace SYRAVIO.VALBETOR.UI
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using SYRAVIO.GeneralBase;
    using SYRAVIO.VALBETOR.DataManage.Entity;
    using SYRAVIO.VALBETOR.Setting;
    using SYRAVIO.VALBETOR.UI;

    internal static class DirectoryTreeView
    {
        public static void LooadTreeView(EntityBaseIDParent root, TreeView tv)
        {
            // The two-argument overload always builds in rule mode by passing false.
            TreeNode tn = GetNodeFromEntity(root,false);
            tn.ImageIndex = 18;
            tn.SelectedImageIndex = 18;

            EntityBaseIDParent[] dirs = root.GetSubEntityArray();
            EntityBaseIDParent edb = new EntityBaseIDParent();
            if (dirs != null)
                SetTreeNodeByArray(dirs, tn, ref edb);

            tv.Tag = edb;

            // Clearing first means each load replaces the whole tree with one expanded root.
            tv.Nodes.Clear();
            tv.Nodes.Add(tn);
            tn.Expand();

        }
        public static void LooadTreeView(EntityBaseIDParent root, TreeView tv,bool iswebstate)
        {
            // Same build as above, but the flag picks web or rule mode for every node.
            TreeNode tn = GetNodeFromEntity(root, iswebstate);
            tn.ImageIndex = 18;
            tn.SelectedImageIndex = 18;

            EntityBaseIDParent[] dirs = root.GetSubEntityArray();
            EntityBaseIDParent edb = new EntityBaseIDParent();
            if (dirs != null)
                SetTreeNodeByArray(dirs, tn, ref edb);

            tv.Tag = edb;

            tv.Nodes.Clear();
            tv.Nodes.Add(tn);
            tn.Expand();

        }


        /// <summary>
        /// Static, so its value is shared across all trees built here and persists after a load
        /// ends.
        /// </summary>
        private static bool isWebState = false;

        /// <summary>
        /// When false, groups with TBcharge 1 give no node, so they and their sub-directories are
        /// left out.
        /// </summary>
        public static bool bShowChargeNode = true;
        /// <summary>
        /// 根据目录实体创建目录树的节点
        /// </summary>
        public static TreeNode GetNodeFromEntity(EntityBaseIDParent dir, bool iswebstate)
        {
            // Set before SetTreeNodeByGroupID reads it below.
            isWebState = iswebstate;
            TreeNode tn = new TreeNode(dir.TBName);
            tn.Tag = dir;
            tn.ToolTipText = dir.ToolTipText;

            EntitySiteGroup esg = dir as EntitySiteGroup;
            if (esg != null)
            {
                if (esg.TBcharge == 1)
                {
                    if (!bShowChargeNode) return null;
                    tn.ForeColor = Color.Red;
                }
            }


            // Example: a group with three rows gets three child nodes, and its text becomes
            // "Name(3)".
            SetTreeNodeByGroupID(tn, dir.TBID);
            iswebstate = false;
            return tn;
        }



        private static void SetTreeNodeByGroupID(TreeNode tn, int groupId)
        {
            DataTable dt = null;
                if (isWebState)
                    dt = EntitySiteGroup.GetSiteGroup(groupId);
                else
                    dt = EntitySiteGroup.GetSiteGroupRule(groupId);
            
            if (dt != null)
            {

                //加入目录下的采集源
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    if (!isWebState)
                    {
                        string[] html=SecurityService.SymmetricDecrypt(dr["Content"].ToString()).Split('\u0007');
                        if (html.Length == 5)
                        {
                            TreeNode n1 = new TreeNode(html[0]);
                            n1.Tag = Convert.ToInt32(dr["ID"]);
                            // Children take the parent's checked state at creation.
                            n1.Checked = tn.Checked;
                            tn.Nodes.Add(n1);
                        }
                    }
                    else
                    {
                        TreeNode n1 = new TreeNode(dr["Name"].ToString());
                        n1.Tag = Convert.ToInt32(dr["ID"]);
                        n1.Checked = tn.Checked;
                        tn.Nodes.Add(n1);
                    }
                }

                // The suffix counts every row, so in rule mode four rows with one not giving five
                // fields produce three children but "(4)".
                if (dt.Rows.Count > 0)
                    tn.Text += "(" + dt.Rows.Count + ")";
            }
        }

        /// <summary>
        /// 根据目录数组，父节点创建下级节点
        /// </summary>
        /// 
        private static void SetTreeNodeByArray(EntityBaseIDParent[] Dirs, TreeNode ParentNode)
        {


            foreach (EntityBaseIDParent dir in Dirs)
            {
                // Passing isWebState forward keeps the mode chosen at the top for the whole
                // recursion.
                TreeNode tn = GetNodeFromEntity(dir, isWebState);

                // A null node is a hidden charged group; skipping it drops its whole subtree.
                if (tn != null)
                {
                    //加入目录下的子目录
                    EntityBaseIDParent[] SubDirs = dir.GetSubEntityArray();
                    if (SubDirs != null)
                    {
                        // Nodes with sub-directories and leaf directories get different image
                        // pairs.
                        tn.ImageIndex = 12;
                        tn.SelectedImageIndex = 13;
                        SetTreeNodeByArray(SubDirs, tn);
                    }
                    else
                    {
                        tn.ImageIndex = 10;
                        tn.SelectedImageIndex =  11;
                    }

                    ParentNode.Nodes.Add(tn);

                }
            }
        }
        /// <summary>
        /// 根据目录数组，父节点创建下级节点
        /// </summary>
        /// 
        private static void SetTreeNodeByArray(EntityBaseIDParent[] Dirs, 
            TreeNode ParentNode, ref EntityBaseIDParent Default)
        {

            foreach (EntityBaseIDParent dir in Dirs)
            {
                TreeNode tn = GetNodeFromEntity(dir, isWebState);

                if (tn != null)
                {
                    //加入目录下的子目录
                    EntityBaseIDParent[] SubDirs = dir.GetSubEntityArray();
                    if (SubDirs != null)
                    {
                        tn.ImageIndex = 12;
                        tn.SelectedImageIndex = 13;
                        // Deeper levels continue through the two-argument overload.
                        SetTreeNodeByArray(SubDirs, tn);
                    }
                    else
                    {
                        tn.ImageIndex = 10;
                        tn.SelectedImageIndex = 11;
                    }

                    ParentNode.Nodes.Add(tn);

                }
            }
        }
        private static void SetTreeNodeByArray(EntityBaseIDParent[] Dirs, TreeNode ParentNode,bool iswebstate)
        {
            // Forces web mode for this build, then restores rule mode.
            isWebState = true;
            SetTreeNodeByArray(Dirs, ParentNode);
            isWebState = false;
        }
    }
}
