/*
 * Adds one checked menu item per caption under a parent menu item. Clicking an item toggles the
 * visibility of the control at the same index, and shows that control's parent first if the parent
 * is hidden.
 */
using System;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.UI
{
    /// <summary>
    /// SettingFrmView 的摘要说明。
    /// 在设置菜单自动添加标签页面，这样找的时候比较容易
    /// 给菜单中的每个标签都写代码，不容易
    /// </summary>
    public class SettingFrmView
    {
        private class MyMenuItem : MenuItem
        {
            private Control m_LinkControl;

            public MyMenuItem(string Text, Control LinkControl)
                : base(Text)
            {
                m_LinkControl = LinkControl;
                // Items start checked, and the linked control's visibility is not touched until
                // the first click.
                this.Checked = true;

                this.Click += new EventHandler(MyMenuItem_Click);
            }
            private void MyMenuItem_Click(object sender, EventArgs e)
            {
                this.Checked = !this.Checked;

                // Checking an item also shows a hidden parent. Unchecking hides only the control
                // and leaves the parent visible.
                if (Checked && !m_LinkControl.Parent.Visible)
                    m_LinkControl.Parent.Visible = Checked;

                m_LinkControl.Visible = Checked;
            }
        }


        private Control[] m_Controls;
        private string[] m_Captions;

        public SettingFrmView(Control[] Controls, string[] Captions)
        {
            m_Captions = Captions;
            m_Controls = Controls;
        }

        public void ShowInMenu(MenuItem parentItem)
        {
            // The captions set the count, so Controls needs at least as many entries; a shorter
            // array throws IndexOutOfRangeException.
            for (int i = 0; i < m_Captions.Length; i++)
                parentItem.MenuItems.Add(new MyMenuItem(m_Captions[i], m_Controls[i]));
        }

    }
}
