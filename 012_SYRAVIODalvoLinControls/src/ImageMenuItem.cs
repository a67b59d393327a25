/*
 * Owner-draws a menu item with an icon from an ImageList and its text in the system menu font.
 * OnMeasureItem and OnDrawItem use the same layout: a 4-pixel margin, the icon slot, an 8-pixel
 * gap, then the text. Text therefore lines up across items even when an item draws no icon.
 * Separators keep standard drawing because OwnerDraw is off for "-".
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 带图标的菜单项：图标取自图标列表，自己绘制图标和文字（分隔线“-”照常绘制）
    /// </summary>
    internal class ImageMenuItem : MenuItem
    {
        private const int cnSpace = 4;

        private ImageList m_ImageList;
        private int m_ImageIndex;

        /// <summary>
        /// ImageIndex为-1或超出图标列表时不画图标，文字照样对齐
        /// </summary>
        public ImageMenuItem(string Text, ImageList ImageList, int ImageIndex, EventHandler OnClick)
            : base(Text, OnClick)
        {
            m_ImageList = ImageList;
            m_ImageIndex = ImageIndex;
            this.OwnerDraw = (Text != "-");
        }

        private Size ImageSize
        {
            get
            {
                // Without an ImageList a 16x16 slot is reserved so the text still aligns.
                return m_ImageList == null ? new Size(16, 16) : m_ImageList.ImageSize;
            }
        }

        /// <summary>
        /// Each access builds a new StringFormat; Show underlines &amp; mnemonics, and Center
        /// centers the text vertically.
        /// </summary>
        private static StringFormat TextFormat
        {
            get
            {
                StringFormat format = new StringFormat();
                format.HotkeyPrefix = HotkeyPrefix.Show;
                format.LineAlignment = StringAlignment.Center;
                return format;
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            SizeF size = e.Graphics.MeasureString(this.Text, SystemInformation.MenuFont, PointF.Empty, TextFormat);
            // Height is the taller of icon and text, plus 4. Width is 4 + icon + 8 + text + 16,
            // e.g. a 16-pixel icon and 50-pixel text give 94.
            e.ItemHeight = Math.Max(ImageSize.Height, (int)Math.Ceiling(size.Height)) + cnSpace;
            e.ItemWidth = cnSpace + ImageSize.Width + cnSpace * 2 + (int)Math.Ceiling(size.Width) + cnSpace * 4;
            base.OnMeasureItem(e);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Either the Enabled property or the draw state can make the item disabled, and a
            // disabled item never shows the highlight.
            bool bDisabled = !this.Enabled || (e.State & (DrawItemState.Disabled | DrawItemState.Grayed)) != 0;
            bool bSelected = !bDisabled && (e.State & DrawItemState.Selected) != 0;
            e.Graphics.FillRectangle(bSelected ? SystemBrushes.Highlight : SystemBrushes.Menu, e.Bounds);
            int x = e.Bounds.Left + cnSpace;
            // The icon is centered vertically; with a 16-pixel icon in 20-pixel bounds, y is Top +
            // 2.
            int y = e.Bounds.Top + (e.Bounds.Height - ImageSize.Height) / 2;
            // The range check leaves the icon slot blank for -1 or an index past the list.
            if (m_ImageList != null && m_ImageIndex >= 0 && m_ImageIndex < m_ImageList.Images.Count)
            {
                if (bDisabled)
                    ControlPaint.DrawImageDisabled(e.Graphics, m_ImageList.Images[m_ImageIndex], x, y, SystemColors.Menu);
                else
                    m_ImageList.Draw(e.Graphics, x, y, m_ImageIndex);
            }
            Brush brush = bDisabled ? SystemBrushes.GrayText : (bSelected ? SystemBrushes.HighlightText : SystemBrushes.MenuText);
            // Text starts after the icon slot and gap, matching the width computed in
            // OnMeasureItem.
            int left = x + ImageSize.Width + cnSpace * 2;
            RectangleF rect = new RectangleF(left, e.Bounds.Top, e.Bounds.Right - left, e.Bounds.Height);
            e.Graphics.DrawString(this.Text, SystemInformation.MenuFont, brush, rect, TextFormat);
            base.OnDrawItem(e);
        }
    }
}
