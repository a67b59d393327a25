/*
 * Lays out a caption, an input control and a picture button inside a panel and wires their events.
 * The constructor creates the button, subscribes the Paint, Resize, mouse and KeyDown handlers,
 * sizes the panel to the background image and runs the first layout. After that, Parent_Resize
 * repositions everything on each size change. The caption is painted on the panel and the button
 * text on the picture box. A button click and Enter in the input control run the same command
 * through IExecuteCommand.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 输入栏（地址栏、快速搜索栏）：背景图片上左边是标题，中间是输入控件，右边是图片按钮；
    /// 点击按钮或在输入控件中按回车执行命令
    /// </summary>
    public class InputBar
    {
        private const int cnSpace = 4;
        /// <summary>
        /// Indexes into m_Colors, so the array needs at least three entries.
        /// </summary>
        private const int cnColorCaption = 0;
        private const int cnColorMouseIn = 1;
        private const int cnColorMouseOut = 2;

        private Panel m_Parent;
        private Control m_InputControl;
        private string m_Caption;
        private Color[] m_Colors;
        private Font m_Font;
        private string m_ButtonText;
        private PictureBox m_Button;
        /// <summary>
        /// Selects the mouse-in or mouse-out text colour when the button repaints.
        /// </summary>
        private bool m_bMouseIn;
        private IExecuteCommand m_ExecuteCommand;
        private int m_CommandID;

        /// <param name="Parent">放输入栏的面板，高度改为背景图片的高度</param>
        /// <param name="InputControl">面板中的输入控件</param>
        /// <param name="Colors">标题、鼠标移入时按钮文字、平时按钮文字的颜色</param>
        /// <param name="CommandID">点击按钮或按回车时执行的命令</param>
        public InputBar(Panel Parent, Control InputControl, string Caption, Image BackGround, Image ButtonImage, Color[] Colors, Font Font, string ButtonText, IExecuteCommand ExecuteCommand, int CommandID)
        {
            m_Parent = Parent;
            m_InputControl = InputControl;
            m_Caption = Caption;
            m_Colors = Colors;
            m_Font = Font;
            m_ButtonText = ButtonText;
            m_ExecuteCommand = ExecuteCommand;
            m_CommandID = CommandID;

            m_Button = new PictureBox();
            // AutoSize gives the button the image's size, which Parent_Resize uses for placement.
            m_Button.SizeMode = PictureBoxSizeMode.AutoSize;
            m_Button.BackColor = Color.Transparent;
            m_Button.Cursor = Cursors.Hand;
            m_Button.Image = ButtonImage;
            m_Button.Paint += new PaintEventHandler(btn_Paint);
            m_Button.MouseEnter += new EventHandler(btn_MouseEnter);
            m_Button.MouseLeave += new EventHandler(btn_MouseLeave);
            m_Button.Click += new EventHandler(btn_Click);
            m_Parent.Controls.Add(m_Button);

            m_Parent.BackgroundImage = BackGround;
            m_Parent.Paint += new PaintEventHandler(Parent_Paint);
            m_Parent.Resize += new EventHandler(Parent_Resize);
            m_InputControl.KeyDown += new KeyEventHandler(InputControl_KeyDown);
            if (BackGround != null)
                m_Parent.Height = BackGround.Height;
            // Called once directly so the layout exists before any Resize event.
            Parent_Resize(m_Parent, null);
        }

        private void Parent_Resize(object sender, EventArgs e)
        {
            // The input starts after the caption width, with a 4-pixel margin on each side.
            int nLeft = cnSpace + TextRenderer.MeasureText(m_Caption, m_Font).Width + cnSpace;
            m_Button.Left = m_Parent.ClientSize.Width - m_Button.Width - cnSpace;
            m_Button.Top = (m_Parent.ClientSize.Height - m_Button.Height) / 2;
            // The input fills the space between caption and button and its width is never
            // negative; e.g. panel 300 wide, button 60, caption 40: button left 236, input left
            // 48, width 184.
            m_InputControl.SetBounds(nLeft, (m_Parent.ClientSize.Height - m_InputControl.Height) / 2,
                Math.Max(0, m_Button.Left - cnSpace - nLeft), m_InputControl.Height);
            // Repaints the panel so the caption is centered at the new height.
            m_Parent.Invalidate();
        }

        private void Parent_Paint(object sender, PaintEventArgs e)
        {
            Size size = TextRenderer.MeasureText(m_Caption, m_Font);
            // Measures the caption again to center it vertically.
            TextRenderer.DrawText(e.Graphics, m_Caption, m_Font,
                new Point(cnSpace, (m_Parent.ClientSize.Height - size.Height) / 2), m_Colors[cnColorCaption]);
        }

        private void btn_Paint(object sender, PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, m_ButtonText, m_Font, m_Button.ClientRectangle,
                m_Colors[m_bMouseIn ? cnColorMouseIn : cnColorMouseOut],
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        private void btn_MouseEnter(object sender, EventArgs e)
        {
            m_bMouseIn = true;
            // Invalidate makes btn_Paint redraw the text in the new colour.
            m_Button.Invalidate();
        }

        private void btn_MouseLeave(object sender, EventArgs e)
        {
            m_bMouseIn = false;
            m_Button.Invalidate();
        }

        private void btn_Click(object sender, EventArgs e)
        {
            m_ExecuteCommand.ExecuteCommand(m_CommandID);
        }

        private void InputControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Marks Enter as handled and suppressed so the input control does not process it
                // as well.
                e.Handled = true;
                e.SuppressKeyPress = true;
                m_ExecuteCommand.ExecuteCommand(m_CommandID);
            }
        }
    }
}
