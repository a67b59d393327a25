/*
 * Shows a tab's caption buttons as text inside a PictureBox and handles painting and mouse input
 * for them. LoadButtons gets the captions and command IDs of the current left tab from the
 * setting. SetPosition turns them into wrapped rectangles and resizes the box. Paint, MouseMove
 * and MouseUp then find a button by its index in those rectangles. The caption, ID and rectangle
 * arrays share one index and are rebuilt together. The disabled list is a comma-wrapped string,
 * checked at paint, hover and click time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 左侧的文字按钮列表：在图片框中从左向右（排满换行）画出当前左侧标签页的按钮文字，
    /// 图片框的高度随行数变化；点击可用的按钮执行其命令。
    /// 字体为“LeftLabelButton”，颜色为“LeftLabelButton”（平时）、“LeftLabelButtonMouseIn”、“LeftLabelButtonDisabled”
    /// </summary>
    public class LabelButtonList
    {
        /// <summary>
        /// Gap in pixels used for the outer margin and between buttons; half of it is added to the
        /// row height and to the row gap.
        /// </summary>
        private const int cnSpace = 6;

        private PictureBox m_Picture;
        private ILabelButtonListSetting m_Setting;
        private IExecuteCommand m_ExecuteCommand;
        /// <summary>
        /// A lone comma means no command is disabled. The list is expected to start and end with a
        /// comma so that each ID is matched whole.
        /// </summary>
        private string m_DisableCommands = ",";
        private string[] m_Captions = new string[0];
        private int[] m_CommandIDs = new int[0];
        private Rectangle[] m_Rects = new Rectangle[0];
        /// <summary>
        /// Index of the hovered button, or -1 for none. Picture_MouseMove compares against it so it
        /// only repaints when the hover changes.
        /// </summary>
        private int m_MouseIn = -1;

        public LabelButtonList(PictureBox Picture, ILabelButtonListSetting Setting, IExecuteCommand ExecuteCommand)
        {
            m_Picture = Picture;
            m_Setting = Setting;
            m_ExecuteCommand = ExecuteCommand;
            m_Picture.Paint += new PaintEventHandler(Picture_Paint);
            m_Picture.MouseMove += new MouseEventHandler(Picture_MouseMove);
            m_Picture.MouseLeave += new EventHandler(Picture_MouseLeave);
            m_Picture.MouseUp += new MouseEventHandler(Picture_MouseUp);
            m_Picture.Resize += new EventHandler(Picture_Resize);
            // Runs after the handlers are attached, so the Invalidate at the end of the layout
            // already has a Paint handler to draw with.
            LoadButtons();
        }

        /// <summary>
        /// 重新读取当前标签页的按钮；命令编号在DisableCommands（以逗号分隔，如",201,202,"）中的按钮不可用
        /// </summary>
        public void SetDisable(string DisableCommands)
        {
            m_DisableCommands = DisableCommands;
            LoadButtons();
        }

        private void LoadButtons()
        {
            // Captions and IDs are fetched by position within the tab selected at load time.
            // SetDisable is the only public way to reload after the tab changes.
            int nTabIndex = m_Setting.LeftTabIndex;
            int nCount = m_Setting.GetLeftLabelCount(nTabIndex);
            m_Captions = new string[nCount];
            m_CommandIDs = new int[nCount];
            for (int i = 0; i < nCount; i++)
                m_Setting.GetLeftLabelButtonInfo(nTabIndex, i, out m_Captions[i], out m_CommandIDs[i]);
            // The old hover index could point past the new arrays, so it is cleared.
            m_MouseIn = -1;
            SetPosition();
        }

        /// <summary>
        /// 排列按钮，图片框的高度改为排满所有按钮的高度
        /// </summary>
        private void SetPosition()
        {
            Font font = m_Setting.GetFont("LeftLabelButton");
            m_Rects = new Rectangle[m_Captions.Length];
            int x = cnSpace, y = cnSpace;
            int nHeight = font.Height + cnSpace / 2;
            for (int i = 0; i < m_Captions.Length; i++)
            {
                int nWidth = TextRenderer.MeasureText(m_Captions[i], font).Width;
                // The x > cnSpace test keeps the first button of a row in place even if it is
                // wider than the box, so a row is never empty. With a 100-pixel client width and
                // captions 40 and 50 wide, the first sits at x=6 and x becomes 52. Since 52+50 >
                // 94, the second moves to the next row.
                if (x > cnSpace && x + nWidth > m_Picture.ClientSize.Width - cnSpace)
                {
                    x = cnSpace;
                    // With a Font.Height of 12, the row height is 15 and each new row starts 18
                    // pixels lower.
                    y += nHeight + cnSpace / 2;
                }
                m_Rects[i] = new Rectangle(x, y, nWidth, nHeight);
                x += nWidth + cnSpace;
            }
            // The height covers the last row plus a bottom margin. The layout depends only on
            // width, so a Resize raised by this change repeats the same layout and yields the same
            // height.
            m_Picture.Height = y + nHeight + cnSpace;
            m_Picture.Invalidate();
        }

        private bool IsDisabled(int Index)
        {
            // The commas on both sides stop ID 20 from matching inside ",201,".
            return m_DisableCommands.IndexOf("," + m_CommandIDs[Index] + ",") >= 0;
        }

        private int GetButtonAt(Point pt)
        {
            for (int i = 0; i < m_Rects.Length; i++)
                if (m_Rects[i].Contains(pt))
                    return i;
            return -1;
        }

        private void Picture_Resize(object sender, EventArgs e)
        {
            SetPosition();
        }

        private void Picture_Paint(object sender, PaintEventArgs e)
        {
            Font font = m_Setting.GetFont("LeftLabelButton");
            for (int i = 0; i < m_Rects.Length; i++)
            {
                string sColor = "LeftLabelButton";
                // Disabled is checked before hover, so a disabled button never shows the hover
                // colour.
                if (IsDisabled(i))
                    sColor = "LeftLabelButtonDisabled";
                else if (i == m_MouseIn)
                    sColor = "LeftLabelButtonMouseIn";
                TextRenderer.DrawText(e.Graphics, m_Captions[i], font, m_Rects[i], m_Setting.GetColor(sColor),
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }

        private void Picture_MouseMove(object sender, MouseEventArgs e)
        {
            int nIndex = GetButtonAt(new Point(e.X, e.Y));
            if (nIndex == m_MouseIn)
                return;
            m_MouseIn = nIndex;
            // The hand cursor appears only over an enabled button.
            m_Picture.Cursor = (nIndex >= 0 && !IsDisabled(nIndex)) ? Cursors.Hand : Cursors.Default;
            m_Picture.Invalidate();
        }

        private void Picture_MouseLeave(object sender, EventArgs e)
        {
            m_MouseIn = -1;
            m_Picture.Cursor = Cursors.Default;
            m_Picture.Invalidate();
        }

        private void Picture_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a left-button release runs a command, and the release point must still be on an
            // enabled button.
            if (e.Button != MouseButtons.Left)
                return;
            int nIndex = GetButtonAt(new Point(e.X, e.Y));
            if (nIndex >= 0 && !IsDisabled(nIndex))
                m_ExecuteCommand.ExecuteCommand(m_CommandIDs[nIndex]);
        }
    }
}
