/*
 * Creates a row of image buttons for a named group; each is a PictureBox that switches between its
 * normal, hover and disabled images. The factory reads the count, images, command IDs and tooltip
 * captions from the setting, adds the boxes to the parent and lays them out. Each box's Tag is its
 * index into the shared image and command arrays. SetDisable sets Enabled, EnabledChanged swaps
 * the image, and the hover handlers act only on enabled boxes so the disabled image stays in
 * place.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 一组三态图片按钮（平时、鼠标移入、不可用），按钮、图片和命令取自按钮组的设置，
    /// 放在父控件中从左向右排列，父控件的背景为按钮组的背景图片；点击按钮执行其命令
    /// </summary>
    public class PicButtonArray
    {
        /// <summary>
        /// Positions within each button's image array, as filled by GetPicButton3StatusInfo.
        /// </summary>
        private const int cnImageNormal = 0;
        private const int cnImageMouseIn = 1;
        private const int cnImageDisabled = 2;

        private PictureBox[] m_Buttons;
        private Image[][] m_Images;
        private int[] m_CommandIDs;
        private IExecuteCommand m_ExecuteCommand;
        private ToolTip m_ToolTip;

        /// <summary>
        /// Private, so instances come only from CreatePicButton3StatusArray, which fills the arrays
        /// sized here.
        /// </summary>
        private PicButtonArray(int Count, IExecuteCommand ExecuteCommand)
        {
            m_Buttons = new PictureBox[Count];
            m_Images = new Image[Count][];
            m_CommandIDs = new int[Count];
            m_ExecuteCommand = ExecuteCommand;
            m_ToolTip = new ToolTip();
        }

        /// <summary>
        /// 生成按钮组GroupName的三态图片按钮，放入Parent；按钮间隔Space个像素，从左边Space处开始，上下居中
        /// </summary>
        public static PicButtonArray CreatePicButton3StatusArray(string GroupName, Control Parent, IPicButtonArraySetting Setting, IExecuteCommand ExecuteCommand, int Space)
        {
            PicButtonArray btns = new PicButtonArray(Setting.GetButtonCount(GroupName), ExecuteCommand);
            Image imgBackground = Setting.GetBackgroundImage(GroupName);
            if (imgBackground != null)
                Parent.BackgroundImage = imgBackground;
            for (int i = 0; i < btns.m_Buttons.Length; i++)
            {
                string sCaption;
                int nCommandID;
                Setting.GetPicButton3StatusInfo(GroupName, i, out btns.m_Images[i], out btns.m_CommandIDs[i]);
                // Only the caption is used here, as the tooltip text.
                Setting.GetPicTextButtonInfo(GroupName, i, out sCaption, out nCommandID);
                PictureBox pic = new PictureBox();
                // AutoSize sizes each box to its image, and the centering and layout below depend
                // on that size.
                pic.SizeMode = PictureBoxSizeMode.AutoSize;
                pic.BackColor = Color.Transparent;
                pic.Cursor = Cursors.Hand;
                pic.Image = btns.m_Images[i][cnImageNormal];
                pic.Tag = i;
                pic.MouseEnter += new EventHandler(btns.picBtn_MouseEnter);
                pic.MouseLeave += new EventHandler(btns.picBtn_MouseLeave);
                pic.EnabledChanged += new EventHandler(btns.picBtn_EnabledChanged);
                pic.Click += new EventHandler(btns.picBtn_Click);
                btns.m_ToolTip.SetToolTip(pic, sCaption);
                btns.m_Buttons[i] = pic;
            }
            Parent.Controls.AddRange(btns.m_Buttons);
            // The first button's height is used to center all of them; a 30-pixel parent with
            // 20-pixel buttons puts them at top 5.
            int nTop = btns.m_Buttons.Length > 0 ? (Parent.Height - btns.m_Buttons[0].Height) / 2 : 0;
            btns.SetPosition(Space, nTop, Space);
            return btns;
        }

        /// <summary>
        /// 从(Left,Top)开始从左向右排列按钮，按钮间隔Space个像素
        /// </summary>
        public void SetPosition(int Left, int Top, int Space)
        {
            foreach (PictureBox pic in m_Buttons)
            {
                pic.Location = new Point(Left, Top);
                // With Left 4, Space 4 and widths 20 and 24, the buttons land at x 4 and 28, and a
                // third would land at 56.
                Left += pic.Width + Space;
            }
        }

        /// <summary>
        /// 命令编号在DisableCommands（以逗号分隔，如",5001,5002,"）中的按钮不可用，其余的可用
        /// </summary>
        public void SetDisable(string DisableCommands)
        {
            for (int i = 0; i < m_Buttons.Length; i++)
                m_Buttons[i].Enabled = DisableCommands.IndexOf("," + m_CommandIDs[i] + ",") < 0;
        }

        private void picBtn_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            if (pic.Enabled)
                pic.Image = m_Images[(int)pic.Tag][cnImageMouseIn];
        }

        private void picBtn_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            if (pic.Enabled)
                pic.Image = m_Images[(int)pic.Tag][cnImageNormal];
        }

        private void picBtn_EnabledChanged(object sender, EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            // Re-enabling shows the normal image even if the pointer is over the button.
            pic.Image = m_Images[(int)pic.Tag][pic.Enabled ? cnImageNormal : cnImageDisabled];
        }

        private void picBtn_Click(object sender, EventArgs e)
        {
            PictureBox pic = (PictureBox)sender;
            if (pic.Enabled)
                m_ExecuteCommand.ExecuteCommand(m_CommandIDs[(int)pic.Tag]);
        }
    }
}
