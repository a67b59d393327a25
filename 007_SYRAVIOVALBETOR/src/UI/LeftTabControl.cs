/*
 * Builds a horizontal strip of five picture boxes inside a parent control, where boxes 1 and 3 act
 * as two clickable tabs and boxes 0, 2 and 4 are fixed-size image pieces. Clicking a tab records
 * it as selected, notifies the owner form, loads a fresh image set for that tab into all five
 * boxes, then lays the strip out again. Each parent resize sizes the fixed pieces to their images
 * and splits the remaining width between the tabs, giving the selected first tab two thirds. Tab
 * captions are drawn on paint, coloured by selected, hovered or normal state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace SYRAVIO.VALBETOR.UI
{
    public class LeftTabControl
    {
        PictureBox[] m_Pics;
        ILeftTabControl m_MainFrm;
        ILeftTabControlSetting m_Setting;
        PictureBox[] m_PicSelects;
        PictureBox m_PicNowSelected;
        public LeftTabControl(ILeftTabControl MainFrm, ILeftTabControlSetting Setting, Control PanParent)
        {
            // Boxes are created before the constructor's first tab click, which needs all five
            // present to load images into them.
            m_Pics = new PictureBox[5];
            for (int i = 0; i < m_Pics.Length; i++)
            {
                m_Pics[i] = new PictureBox();
                m_Pics[i].Top = 0;
                m_Pics[i].Visible = true;
            }
            PanParent.Controls.AddRange(m_Pics);
            m_PicSelects = new PictureBox[2] { m_Pics[1], m_Pics[3] };
            m_MainFrm = MainFrm;
            m_Setting = Setting;
            int nLabelTag = 1;
            foreach (PictureBox pic in m_PicSelects)
            {
                // Produces "LeftTab1" and "LeftTab2", the keys pic_Paint passes to GetPicCaption.
                pic.Tag = "LeftTab" + nLabelTag.ToString();
                nLabelTag++;
                pic.MouseLeave += new EventHandler(picBtn_MouseLeave);
                pic.MouseEnter += new EventHandler(picBtn_MouseEnter);
                pic.Click += new EventHandler(picBtn_Click);
                pic.Paint += new PaintEventHandler(pic_Paint);
                pic.Cursor = Cursors.Hand;
            }
            picBtn_Click(m_PicSelects[0], null);
            PanParent.Height = m_Pics[0].Image.Height;
            foreach (PictureBox pic in m_Pics)
                pic.Height = PanParent.Height;
            PanParent.Resize += new EventHandler(PanParent_Resize);
        }
        private void ChangePictureInPictureBox(PictureBox pic, int nTag)
        {

        }
        private void picBtn_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            // Repainting makes pic_Paint re-test the cursor position and pick the hover or normal
            // caption colour.
            if ((pic != null) && (pic.Enabled))
                pic.Invalidate();
        }

        private void picBtn_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if ((pic != null) && (pic.Enabled))
                pic.Invalidate();
        }

        private void picBtn_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < m_PicSelects.Length; i++)
                if (m_PicSelects[i] == sender)
                {
                    m_PicNowSelected = m_PicSelects[i];
                    // Only the constructor passes null, so the owner hears only about real user
                    // clicks.
                    if (e != null)
                        m_MainFrm.TabChanged(i);
                    for (int j = 0; j < m_Pics.Length; j++)
                    {
                        // Even slots use Image and tab slots use BackgroundImage; the previous
                        // image is kept so it can be disposed once replaced.
                        Image old = j % 2 == 0 ? m_Pics[j].Image : m_Pics[j].BackgroundImage;
                        if (j % 2 == 0)
                            m_Pics[j].Image = Image.FromFile(m_Setting.PicturePath + "LT" + i.ToString() + "_" + j.ToString() + ".jpg");
                        else
                            m_Pics[j].BackgroundImage = Image.FromFile(m_Setting.PicturePath + "LT" + i.ToString() + "_" + j.ToString() + ".jpg");
                        if (old != null)
                            old.Dispose();
                    }
                    // New images can change piece sizes and the selected tab changes the width
                    // split, so the strip is laid out again.
                    PanParent_Resize(m_Pics[0].Parent, null);
                    return;
                }
        }

        private void pic_Paint(object sender, PaintEventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null)
            {
                string strText = m_Setting.GetPicCaption(pic.Tag.ToString());
                SizeF size = e.Graphics.MeasureString(strText, m_Setting.GetFont("LeftTabCaption"));
                string strColor = "LeftTabCaptionNotSelected";
                if (m_PicNowSelected == pic)
                    strColor = "LeftTabCaptionSelected";
                else
                    if (pic.ClientRectangle.Contains(pic.PointToClient(Cursor.Position)))
                        strColor = "LeftTabCaptionMouseIn";
                // Centres the caption, clamping to the left edge when the text is wider than the
                // box.
                float fLeft = (pic.Width - size.Width) / 2;
                if (fLeft < 0) fLeft = 0;
                using (SolidBrush brush = new SolidBrush(m_Setting.GetColor(strColor)))
                    e.Graphics.DrawString(strText, m_Setting.GetFont("LeftTabCaption"), brush, fLeft, (pic.Height - size.Height) / 2);
            }
        }

        private void PanParent_Resize(object sender, EventArgs e)
        {
            m_Pics[0].Size = m_Pics[0].Image.Size;
            m_Pics[2].Size = m_Pics[2].Image.Size;
            m_Pics[4].Size = m_Pics[4].Image.Size;
            // Example: parent 600 wide with pieces 50, 20 and 30 leaves 500; if the first tab is
            // selected it gets 1000/3 = 333 and the second 167, otherwise 166 and 334.
            int nWidth = ((Control)sender).Width - (m_Pics[0].Width + m_Pics[2].Width + m_Pics[4].Width);
            m_Pics[1].Width = nWidth * (m_PicNowSelected == m_PicSelects[0] ? 2 : 1) / 3;
            m_Pics[3].Width = nWidth - m_Pics[1].Width;
            for (int i = 0; i < m_Pics.Length; i++)
                m_Pics[i].Left = i == 0 ? 0 : (m_Pics[i - 1].Left + m_Pics[i - 1].Width);
            // Widths just changed, so captions are re-centred.
            foreach (PictureBox pic in m_PicSelects)
                pic.Invalidate();
        }
    }
}
