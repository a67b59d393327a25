/*
 * Draws tasks in an owner-drawn list with double-height rows, a status icon, a status text colour
 * and, for running tasks, a shaded bar in proportion to progress. A right-button press is
 * rewritten into a left-button press so that right-clicking selects the row under the cursor.
 * IsChangeMessage marks such a rewritten press until OnMouseDown has replayed the selection.
 * Selection changes reach the task-type manager from OnMouseUp rather than from the
 * SelectedIndexChanged event.
 */
using System;
using SYRAVIO.VALBETOR.UI.Task;

namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    public class MyListBox:System.Windows.Forms.ListBox,ITaskShower
    {
        //是否是在重画菜单项
        private bool IsChangeMessage = false;

        private IMyListboxDataSource m_DataSource;
        private bool m_CanInvokeSelecetChanged;

        public MyListBox(IMyListboxDataSource DataSource)
        {
            this.m_DataSource = DataSource;
            this.m_CanInvokeSelecetChanged = false;
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
        }

        public bool CanInvokeSelecetChanged
        {
            set
            {
                m_CanInvokeSelecetChanged = value;
            }
        }
        #region ITaskShower 成员

        public object FirstSelectedValue
        {
            get
            {
                return this.SelectedItems.Count > 0 ? this.SelectedItems[0] : null;
            }
        }

        public void SetSelectTaskObj(object task)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Matches by reference. An item that is already selected is cleared first, so that
                // setting the index again registers as a change; a task that is not in the list is
                // ignored.
                if (Items[i] == task)
                {
                    if (this.SelectedItem == task)
                    {
                        this.SelectedIndex = -1;
                    }
                    this.SelectedIndex = i;
                    
                    return;
                }
            }
        }

        public void BandData(System.Collections.ArrayList DataSource)
        {
            // Replaces all items with the list's contents in order.
            this.Items.Clear();
            foreach (object o in DataSource)
                Items.Add(o);
        }
        public void BandData(System.Collections.ArrayList DataSource, bool IsTask)
        {

        }

        public void ReDrawSelectItem(object task)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] == task)
                {
                    this.Invalidate(this.GetItemRectangle(i));
                    return;
                }
            }
        }

        #endregion

        #region 重载方法
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            int mes = m.Msg;
            if (m.Msg == 516)//WM_RBUTTONDOWN:0x0204,516
            {
                m.Msg = 513;//WM_LBUTTONDOWN: 0x0201
                IsChangeMessage = true;
            }
            base.WndProc(ref m);
        }

        protected override void OnMeasureItem(System.Windows.Forms.MeasureItemEventArgs e)
        {
            // Doubles the font-based height, e.g. 15 becomes 30; GetMouseMoveTaskIndex uses the
            // same ItemHeight * 2 row size.
            e.ItemHeight *= 2;
            base.OnMeasureItem(e);
        }
        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            // Paints the row background first: a light blue fill when selected, otherwise white.
            if ((e.State & System.Windows.Forms.DrawItemState.Selected) != 0)
            {
                System.Drawing.Color newColor = System.Drawing.Color.FromArgb(226, 234, 241);
                System.Drawing.Brush MIGBrush = new System.Drawing.SolidBrush(newColor);
                e.Graphics.FillRectangle(MIGBrush, e.Bounds);
            }
            else
            {
                e.Graphics.FillRectangle(System.Drawing.Brushes.White, e.Bounds);
            }

            System.Drawing.Brush FontBrush = System.Drawing.Brushes.Black;
            System.Drawing.Image image = null;
            if (e.Index > -1)
            {
                TaskObject Task = this.Items[e.Index] as TaskObject;
                
                // Items that are not TaskObject get the waiting icon and black text, with no focus
                // rectangle.
                if (Task == null)
                {
                    // Icons are read from the Image folder under the startup path on every row
                    // paint.
                    image = System.Drawing.Image.FromFile(System.Windows.Forms.Application.StartupPath + "/Image/Task1.gif");
                    FontBrush = System.Drawing.Brushes.Black;
                    e.Graphics.DrawImage(image, e.Bounds.Left, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height);
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), e.Font, FontBrush, e.Bounds.Left + image.Width, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, System.Drawing.StringFormat.GenericDefault);
                }
                else
                {

                    switch (Task.Status)
                    {
                        case (int)enuTaskStatus.Waiting:
                            image = System.Drawing.Image.FromFile(System.Windows.Forms.Application.StartupPath + "/Image/Task1.gif");
                            FontBrush = System.Drawing.Brushes.Black;
                            break;
                        case (int)enuTaskStatus.Running:
                            image = System.Drawing.Image.FromFile(System.Windows.Forms.Application.StartupPath + "/Image/Task2.gif");
                            FontBrush = System.Drawing.Brushes.Red;
                            break;
                        case (int)enuTaskStatus.Finished:
                            image = System.Drawing.Image.FromFile(System.Windows.Forms.Application.StartupPath + "/Image/Task3.gif");
                            FontBrush = System.Drawing.Brushes.Yellow;
                            break;
                        case (int)enuTaskStatus.RunWithoutResult:
                            image = System.Drawing.Image.FromFile(System.Windows.Forms.Application.StartupPath + "/Image/Task4.gif");
                            FontBrush = System.Drawing.Brushes.Black;
                            break;
                    }

                    if (Task.Status == (int)enuTaskStatus.Running)
                    {
                        System.Drawing.Color newColor = System.Drawing.Color.FromArgb(200, 215, 228);
                        System.Drawing.Brush MIGBrush = new System.Drawing.SolidBrush(newColor);
                        System.Drawing.Pen PenProgress = new System.Drawing.Pen(MIGBrush);
                        // The bar spans the list width minus the icon, scaled by Progress as a
                        // percentage, e.g. width 200, a 16-pixel icon and 50 give 92 pixels.
                        int nWidth = (int)((this.Width - image.Width) * ((float)Task.Progress / 100f));
                        System.Drawing.Rectangle Rect = new System.Drawing.Rectangle(e.Bounds.X, e.Bounds.Y, nWidth, e.Bounds.Height - 1);
                        e.Graphics.DrawRectangle(PenProgress, Rect);
                        e.Graphics.FillRectangle(MIGBrush, Rect);
                        PenProgress = new System.Drawing.Pen(System.Drawing.Color.Blue);
                    }
                    e.Graphics.DrawImage(image, e.Bounds.Left, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height);
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), e.Font, FontBrush, e.Bounds.Left + image.Width, e.Bounds.Top + (e.Bounds.Height - image.Height) / 2, System.Drawing.StringFormat.GenericDefault);
                    e.DrawFocusRectangle();
                }
                // The icon is loaded for this row's paint only.
                if (image != null)
                    image.Dispose();
            }
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (m_CanInvokeSelecetChanged && !IsChangeMessage)
            {
                // Base is not called, so SelectedIndexChanged subscribers are not notified from
                // here; the body only re-sets the flag to true.
                CanInvokeSelecetChanged = false;
                CanInvokeSelecetChanged = true;
            }
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            //如果是由右键单击转成左键单击消息,则MouseUp和MouseDown中的e.Button=Left
            base.OnMouseUp(e);
            // Runs for every mouse-up, including rewritten right clicks, so the context menu acts
            // on the row that was just clicked.
            m_DataSource.TaskTypeManager.SelectTaskChanged(this);
        }
        /// <summary>
        /// For a rewritten right click the selection is cleared while the flag is still set, so
        /// that change is ignored; the flag is then cleared before the index is restored, so the
        /// restore counts as a normal change.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (IsChangeMessage)
            {
                int nSelectedIndex = SelectedIndex;
                SelectedIndex = -1;
                IsChangeMessage = false;
                SelectedIndex = nSelectedIndex;
            }
        }

        #endregion

        #region 私有方法
        /// <summary>
        /// Maps a y position to an item index, offsetting by scroll. With 30-pixel rows, 10 items
        /// and the last row's top at 150, the offset is 10 − (150/30 + 1) = 4, so y = 45 gives
        /// index 5. Positions outside the rows return -1.
        /// </summary>
        private int GetMouseMoveTaskIndex(System.Drawing.Point p)
        {
            int y1 = 0;
            int _nRBegin = 0;
            if (Items.Count > 0)
            {
                y1 = GetItemRectangle(Items.Count - 1).Top;
                _nRBegin = Items.Count - (y1 / (ItemHeight * 2) + 1);
            }
            if (p.Y > ItemHeight * 2 * Items.Count || p.Y <= 0 || p.Y / (ItemHeight * 2) >= Items.Count)
                return -1;
            return p.Y / (ItemHeight * 2) + _nRBegin;
        }
        #endregion

        #region ITaskShower 成员
        /// <summary>
        /// Explicit members let the manager position and size the list through ITaskShower.
        /// </summary>
        int ITaskShower.Top
        {
            set
            {
                this.Top = value;
            }
        }

        int ITaskShower.Height
        {
            get
            {
                return this.Height;
            }
            set
            {
                this.Height = value;
            }
        }

        #endregion

    }
}
