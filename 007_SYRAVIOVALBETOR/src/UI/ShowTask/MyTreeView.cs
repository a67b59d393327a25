/*
 * A TreeView that shows tasks through ITaskShower. BandData rebuilds the nodes from an ArrayList.
 * TaskObject entries with parent ID 0 become roots, and children attach recursively where
 * TBParentID matches the parent node's TBID. TaskObjectTrait lists are shown flat. Each node's
 * text, colour and image come from its object, and the object is kept in Tag, where FindNodeByTask
 * looks it up by reference for redraws. A right-button press is handled as a left press. A click
 * selects the node under the last mouse-down point and tells the IConTaskTypeManager.
 */
using System;
using System.Windows.Forms;
using SYRAVIO.VALBETOR.UI.Task;
using System.Drawing;
using System.Collections;

namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    public class MyTreeView : TreeView, ITaskShower
    {
        private ConTaskTypeManager mTTManager;
        private IConTaskTypeManager m_ConTaskTypeManager;
        /// <summary>
        /// Last mouse-down position, recorded in OnMouseDown and read by OnClick.
        /// </summary>
        private Point p = new Point();
        private bool m_CanInvokeSelecetChanged;
        public static bool isFrist = false;

        public MyTreeView(IConTaskTypeManager ConTaskTypeManager, ConTaskTypeManager mManager)
        {
            m_ConTaskTypeManager = ConTaskTypeManager;
            mTTManager = mManager;
            this.ItemHeight += 4;
            this.FullRowSelect = true;
            this.ShowLines = false;
            this.ShowPlusMinus = false;
            this.ImageList = new ImageList();
            // Loads Task1.gif through Task4.gif from the Image folder, giving image indices 0–3.
            // Image.FromFile throws if a file is missing.
            for (int i = 1; i < 5; i++)
                this.ImageList.Images.Add(Image.FromFile(Application.StartupPath + "/Image/Task" + i + ".gif"));
        }



        public bool CanInvokeSelecetChanged
        {
            set { m_CanInvokeSelecetChanged = value; }
        }

        public object FirstSelectedValue
        {
            get
            {
                // Tag holds either a TaskObject or a TaskObjectTrait, depending on which BandData
                // built the tree.
                return this.SelectedNode != null ? this.SelectedNode.Tag : null;
            }
        }

        public void SetSelectTaskObj(object task)
        {
        }

        /// <summary>
        /// Every element must be a TaskObject, or the foreach cast throws InvalidCastException.
        /// Each node scans the whole list for its children, so the work grows with the square of
        /// the list size.
        /// </summary>
        public void BandData(ArrayList DataSource)
        {

            this.Nodes.Clear();
            foreach (TaskObject tObject in DataSource)
            {
                if (tObject.TBParentID == 0)
                {
                    TreeNode tNode = new TreeNode();
                    // MyDrawNode replaces this red with a colour chosen by Status when Status is
                    // 0–3.
                    tNode.ForeColor = Color.Red;
                    MyDrawNode(tNode, tObject);
                    this.Nodes.Add(tNode);
                    this.AddTreeNode(ref tNode, DataSource);
                }
            }
            this.ExpandAll();
        }
        public void BandData(ArrayList DataSource, bool IsTask)
        {
            this.Nodes.Clear();
            if (IsTask)
            {
                foreach (TaskObject tObject in DataSource)
                {
                    if (tObject.TBParentID == 0)
                    {
                        TreeNode tNode = new TreeNode();
                        tNode.ForeColor = Color.Red;
                        MyDrawNode(tNode, tObject);
                        this.Nodes.Add(tNode);
                        this.AddTreeNode(ref tNode, DataSource);
                    }
                }

            }
            else
            {
                // Trait entries become top-level nodes only, with no nesting.
                foreach (TaskObjectTrait t in DataSource)
                {
                    TreeNode tNode = new TreeNode();
                    tNode.ForeColor = Color.Red;
                    MyDrawNode(tNode, t);
                    this.Nodes.Add(tNode);
                }
            }
            this.ExpandAll();
        }

        private void AddTreeNode(ref TreeNode Node, ArrayList DataSource)
        {
            foreach (TaskObject tObject in DataSource)
            {
                // A node's children are the entries whose TBParentID equals that node's TBID.
                // Recursion goes as deep as the task hierarchy.
                if (tObject.TBParentID == ((TaskObject)Node.Tag).TBID)
                {
                    TreeNode tNode = new TreeNode();
                    MyDrawNode(tNode, tObject);
                    Node.Nodes.Add(tNode);
                    AddTreeNode(ref tNode, DataSource);
                }
            }
        }       

        private void MyDrawNode(TreeNode tNode, TaskObject tObject)
        {
            tNode.Tag = tObject;
            tNode.Text = tObject.ToString();
            // Status 0 and 3 show black, 1 red and 2 yellow. Any other value keeps the node's
            // current colour.
            switch (tObject.Status)
            {
                case 0: tNode.ForeColor = Color.Black; break;
                case 1: tNode.ForeColor = Color.Red; break;
                case 2: tNode.ForeColor = Color.Yellow; break;
                case 3: tNode.ForeColor = Color.Black; break;
            }
            // Status is also the image index, so only values 0–3 match a loaded image.
            tNode.ImageIndex = tObject.Status;
            tNode.SelectedImageIndex = tObject.Status;
        }
        private void MyDrawNode(TreeNode tNode, TaskObjectTrait tObject)
        {
            tNode.Tag = tObject;
            tNode.Text =  tObject.ToString();
            tNode.ForeColor = Color.Black;
            tNode.ImageIndex = 0;
            tNode.SelectedImageIndex = 0;
        }

        public void ReDrawSelectItem(object task)
        {
            // Only a node whose Tag is the same object reference is found. A task that isn't in
            // the tree is ignored.
            TreeNode tNode = FindNodeByTask(task);
            if (tNode != null)
            {
                if (task is TaskObjectTrait)
                    MyDrawNode(tNode, (TaskObjectTrait)task);
                else
                    MyDrawNode(tNode, task as TaskObject);
                this.Invalidate();
            }
        }

        private TreeNode FindNodeByTask(object Task)
        {
            foreach (TreeNode Node in Nodes)
            {
                TreeNode tNode = FindNodeByTask(Node, Task);
                if (tNode != null)
                    return tNode;
            }
            return null;
        }

        private TreeNode FindNodeByTask(TreeNode Node, object Task)
        {
            // Compares by reference, because both operands are typed as object.
            if (Node.Tag == Task)
                return Node;
            foreach (TreeNode node in Node.Nodes)
            {
                TreeNode tNode = FindNodeByTask(node, Task);
                if (tNode != null)
                    return tNode;
            }
            return null;
        }


        int ITaskShower.Top
        {
            set { this.Top = value; }
        }
        int ITaskShower.Height
        {
            get { return this.Height; }
            set { this.Height = value; }
        }





        protected override void WndProc(ref Message m)
        {


            int type = m.Msg;
            // Rewrites WM_RBUTTONDOWN (0x0204) as WM_LBUTTONDOWN (0x0201), so a right-button press
            // also selects like a left one.
            if (m.Msg == 0x0204)
            {
                m.Msg = 0x0201;

            }

            base.WndProc(ref m);

        }

        protected override void OnClick(EventArgs e)
        {
            // GetNodeAt returns null when the click lands on empty space. Then SelectedNode is
            // cleared and FirstSelectedValue returns null.
            this.SelectedNode = GetNodeAt(this.p);
            this.m_ConTaskTypeManager.SelectTaskChanged(this);
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.p.X = e.X;
            this.p.Y = e.Y;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// With no base call, AfterSelect subscribers get nothing. Selection is reported only
        /// through OnClick.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
        }
    }
}
