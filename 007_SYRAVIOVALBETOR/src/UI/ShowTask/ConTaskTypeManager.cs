/*
 * Shows a stack of picture-box header buttons, one per configured resource, with a single task
 * view placed directly under the selected header. The view is a MyTreeView or a MyListBox
 * depending on whether the selected resource is a tree, and m_ITaskShower always points at the one
 * in use. m_ButtonIndex is the shared state: it chooses NowResource, the highlighted header image
 * and where the view is placed. Clicking a header changes the index, restacks the controls and
 * rebinds the resource's tasks, after which the manager interface is told of the change. The class
 * also serves as the list box's data source.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.UI.ShowTask;

namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    /// <summary>
    /// Index 0 of the brush and font arrays is the normal header look and index 1 the hover look.
    /// </summary>
    public class ConTaskTypeManager : IMyListboxDataSource
    {
        #region 全局变量
        public IConTaskTypeManager m_IConTaskTypeManager;

        private ITaskShower m_ITaskShower;
        private Brush[] m_TextBrushs;
        private Font[] m_TextFonts;
        private PictureBox[] m_PicButtons;

        private MyListBox m_ListViewTask;
        private MyTreeView m_TreeView;

        private IConTaskTypeManagerSetting m_IConTaskTypeSetting;
        private int m_ButtonIndex;
        /// <summary>
        /// Sum of the heights of the visible headers only; resize gives the task view whatever
        /// panel height is left over.
        /// </summary>
        private int m_AllVisiblePicHeight = 0;
        #endregion

        public ConTaskTypeManager(Control ParentControl, int ButtonIndex, IConTaskTypeManagerSetting IConTaskTypeSetting, IConTaskTypeManager _IConTaskTypeManager, ContextMenu Menu)
        {
            m_IConTaskTypeManager = _IConTaskTypeManager;

            m_ButtonIndex = ButtonIndex;
            m_IConTaskTypeSetting = IConTaskTypeSetting;

            //初始化在一个Button上使用的Brush和Font
            m_TextBrushs = new Brush[2];
            m_TextBrushs[0] = new SolidBrush(IConTaskTypeSetting.GetColor("LeftTaskTypeMouseOut"));
            m_TextBrushs[1] = new SolidBrush(IConTaskTypeSetting.GetColor("LeftTaskTypeMouseIn"));
            m_TextFonts = new Font[2];
            m_TextFonts[0] = IConTaskTypeSetting.GetFont("LeftTaskTypeMouseOut");
            m_TextFonts[1] = IConTaskTypeSetting.GetFont("LeftTaskTypeMouseIn");

            //初始化标签按钮
            m_PicButtons = new PictureBox[m_IConTaskTypeSetting.Resources.Length];
            // Headers are created for every resource, so array positions stay aligned with
            // Resources indexes; hidden ones only get zero height.
            int MaxIndex = m_IConTaskTypeSetting.Resources.Length - 1;
            for (int i = 0; i < m_IConTaskTypeSetting.Resources.Length; i++)
            {
                m_PicButtons[i] = new PictureBox();
                m_PicButtons[i].Cursor = Cursors.Hand;
                m_PicButtons[i].BorderStyle = BorderStyle.None;
                m_PicButtons[i].Paint += new PaintEventHandler(Picture_Paint);
                m_PicButtons[i].Click += new EventHandler(ConTaskTypeManager_Click);
                m_PicButtons[i].Resize += new EventHandler(ConTaskTypeManager_Resize);
                m_PicButtons[i].MouseEnter += new EventHandler(ConTaskTypeManager_MouseEnter);
                m_PicButtons[i].MouseLeave += new EventHandler(ConTaskTypeManager_MouseEnter);
                m_PicButtons[i].Tag = m_IConTaskTypeSetting.Resources[i];
                m_PicButtons[i].BackgroundImage = i == m_ButtonIndex ? m_IConTaskTypeSetting.BackImageSelected : m_IConTaskTypeSetting.BackImage;
                if (m_IConTaskTypeSetting.Resources[i].Visible)
                {
                    m_PicButtons[i].Height = m_IConTaskTypeSetting.BackImage.Height;
                    m_AllVisiblePicHeight += m_PicButtons[i].Height;
                }
                else
                    m_PicButtons[i].Height = 0;
            }

            //初始化  成员
            m_ListViewTask = new MyListBox(this);
            m_ListViewTask.DrawMode = DrawMode.OwnerDrawVariable;
            m_ListViewTask.ContextMenu = Menu;
            m_ListViewTask.Visible = !NowResource.IsTree;

            m_TreeView = new MyTreeView(m_IConTaskTypeManager, this);
            m_TreeView.Visible = NowResource.IsTree;
            m_TreeView.ContextMenu = Menu;

            //将控件添加到某个控件中去
            ParentControl.Controls.Add(m_ListViewTask);
            ParentControl.Controls.Add(m_TreeView);
            ParentControl.Controls.AddRange(m_PicButtons);

            ParentControl.Resize += new EventHandler(ParentControl_Resize);

            // Runs last because it needs both views and the header buttons in place before it
            // binds data and reports the resource.
            NewResourceSelected();
        }


        #region 私有方法
        /// <summary>
        /// Swaps the views when the resource type changes, copying position and size from the view
        /// that is being hidden. The shower's change notifications are switched off around the
        /// rebind, so refilling the items does not report selection changes.
        /// </summary>
        private void NewResourceSelected()
        {
            //创建表TreeView
            if (NowResource.IsTree && m_ListViewTask.Visible)
            {
                m_ListViewTask.Visible = false;
                m_TreeView.Location = m_ListViewTask.Location;
                m_TreeView.Size = m_ListViewTask.Size;
                m_TreeView.Visible = true;
            }
            else if (!NowResource.IsTree && m_TreeView.Visible)
            {
                m_ListViewTask.Visible = true;
                m_ListViewTask.Location = m_TreeView.Location;
                m_ListViewTask.Size = m_TreeView.Size;
                m_TreeView.Visible = false;
            }

            if (NowResource.IsTree)
                m_ITaskShower = m_TreeView;
            else
                m_ITaskShower = m_ListViewTask;

            m_ITaskShower.CanInvokeSelecetChanged = false;
            BandDataToShow();
            m_ITaskShower.CanInvokeSelecetChanged = true;

            m_IConTaskTypeManager.SelectedResourceChanged(NowResource);
        }
        public TaskObject NowTask
        {
            get
            {
                return m_ITaskShower.FirstSelectedValue as TaskObject;
            }
        }
        public void UpdateTask(TaskObject NewTask)
        {
            // A null task only rebinds the view; a non-null one is appended with no duplicate
            // check.
            if (NewTask != null)//更新任务
            {
                NowResource.AllTasks.Add(NewTask);
            }
            BandDataToShow();
        }
        public void UpdateTaskProgress(TaskObject task, int NowIndex, int Sum)
        {
            // Repaints just this task's row; a task that is not shown is ignored.
            m_ITaskShower.ReDrawSelectItem(task);
        }
        public void BandDataToShow()
        {
            m_ITaskShower.BandData(NowResource.AllTasks);
        }
        public void DeleteSelectedTask()
        {
            // Needs a selected task. Both NowTask reads come before the rebind, so they return the
            // same object.
            NowTask.Delete();
            NowResource.AllTasks.Remove(NowTask);
            BandDataToShow();
        }
        #endregion


        #region 界面事件
        private void Picture_Paint(object sender, PaintEventArgs e)
        {
            PictureBox _PictureBox = sender as PictureBox;
            if (_PictureBox != null)
            {
                string Text = ((EntityResource)_PictureBox.Tag).TBName;
                // The hover look is chosen from the cursor position at paint time; enter and leave
                // both invalidate the header so that it repaints.
                int BrushFontIndex = _PictureBox.ClientRectangle.Contains(_PictureBox.PointToClient(Cursor.Position)) ? 1 : 0;
                SizeF _Size = e.Graphics.MeasureString(Text, m_TextFonts[BrushFontIndex]);
                // Centres the text, e.g. a 60-pixel-wide caption on a 200-pixel header is drawn at
                // x = 70.
                e.Graphics.DrawString(Text, m_TextFonts[BrushFontIndex], m_TextBrushs[BrushFontIndex], (_PictureBox.Width - _Size.Width) / 2, (_PictureBox.Height - _Size.Height) / 2);
            }
        }
        public EntityResource NowResource
        {
            get
            {
                return m_IConTaskTypeSetting.Resources[m_ButtonIndex];
            }
        }
        /// <summary>
        /// Stacks the headers top-down and inserts the task view right after the selected one. With
        /// three 30-pixel headers, index 0 selected and a 310-pixel view, the tops are 0, then 30
        /// for the view, 340 and 370.
        /// </summary>
        private void RecaluateControlTopPosition()
        {
            int _ControlTop = 0;
            for (int i = 0; i < m_PicButtons.Length; i++)
            {
                m_PicButtons[i].Top = _ControlTop;
                _ControlTop += m_PicButtons[i].Height;
                if (i == m_ButtonIndex)
                {
                    m_ITaskShower.Top = _ControlTop;
                    _ControlTop += m_ITaskShower.Height;
                }
            }
        }
        private void ConTaskTypeManager_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_PicButtons.Length; i++)
            {
                if (m_PicButtons[i] == sender)
                {
                    // Clicking the already selected header re-reports the resource without
                    // rebinding.
                    if (i == m_ButtonIndex)
                    {
                        m_IConTaskTypeManager.SelectedResourceChanged(NowResource);
                        return;
                    }
                    m_PicButtons[m_ButtonIndex].BackgroundImage = m_IConTaskTypeSetting.BackImage;
                    m_ButtonIndex = i;
                    m_PicButtons[m_ButtonIndex].BackgroundImage = m_IConTaskTypeSetting.BackImageSelected;
                    break;
                }
            }
            // Restacking moves the view currently in use; NewResourceSelected then copies that
            // spot to the other view if the type changed.
            RecaluateControlTopPosition();
            NewResourceSelected();
        }

        private void ParentControl_Resize(object sender, EventArgs e)
        {
            Panel parent = sender as Panel;
            if (parent != null)
            {
                // Only Panel parents are handled. For example, a 400-pixel panel with three
                // visible 30-pixel headers gives a 310-pixel task view, and every child is
                // stretched to the panel width.
                m_ITaskShower.Height = parent.Height - m_AllVisiblePicHeight;
                foreach (Control c in parent.Controls)
                    c.Width = parent.Width;
            }
            RecaluateControlTopPosition();

        }
        private void ConTaskTypeManager_Resize(object sender, EventArgs e)
        {
            PictureBox _PictureBox = sender as PictureBox;
            if (_PictureBox != null)
                _PictureBox.Invalidate();
        }
        #endregion

        #region IMyListboxDataSource 成员

        public void SetSelectTaskObj(object task)
        {
            m_ITaskShower.SetSelectTaskObj(task);
        }

        public int ResourceType
        {
            get
            {
                return NowResource.Type;
            }
        }

        public IConTaskTypeManager TaskTypeManager
        {
            get
            {
                return m_IConTaskTypeManager;
            }
        }

        #endregion

        private void ConTaskTypeManager_MouseEnter(object sender, EventArgs e)
        {
            ((Control)sender).Invalidate();
        }
    }
}
