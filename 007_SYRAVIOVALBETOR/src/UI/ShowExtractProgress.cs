/*
 * Shows extraction counts and a progress bar in up to four StatusBar panels. StatusText is split
 * on '|'. Part 0 becomes the tooltip, and parts 1, 2 and 3 are the status lines for nothing done,
 * still working and finished. ProgressChanged updates the panel texts, stores a progress fraction
 * and invalidates the status bar. The bar itself is painted in the parent's DrawItem handler from
 * that stored fraction.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SYRAVIO.VALBETOR.UI
{
    public class ShowExtractProgress
    {
        StatusBarPanel PanelStatus;
        StatusBarPanel PanelRemanent;
        StatusBarPanel PanelCompleted;
        StatusBarPanel PanelProgress;
        string RemanentText;
        string CompletedText;
        string[] StatusTexts;
        float m_Progress = 0;

        public ShowExtractProgress(string StatusText,string RemanentText,string CompletedText,string ProgressText,
            StatusBarPanel PanelStatus, StatusBarPanel PanelRemanent, StatusBarPanel PanelCompleted, StatusBarPanel PanelProgress)
        {
            // ProgressChanged indexes up to StatusTexts[3], so StatusText needs at least four
            // '|'-separated parts.
            StatusTexts = StatusText.Split('|');
            this.PanelStatus = PanelStatus;
            this.PanelRemanent = PanelRemanent;
            this.PanelCompleted = PanelCompleted;
            this.RemanentText = RemanentText;
            this.CompletedText = CompletedText;
            this.PanelProgress = PanelProgress;
            if (PanelProgress != null)
            {
                // StatusBar raises DrawItem only for panels whose Style is OwnerDraw, so the
                // progress panel must be set up that way to show a bar.
                PanelProgress.Parent.DrawItem += new StatusBarDrawItemEventHandler(Parent_DrawItem);
                PanelProgress.ToolTipText = ProgressText;
            }
            // Unlike ProgressChanged, these lines assume the status, remaining and completed
            // panels are not null.
            this.PanelStatus.ToolTipText = StatusTexts[0];
            this.PanelRemanent.ToolTipText = RemanentText;
            this.PanelCompleted.ToolTipText = CompletedText;

            ProgressChanged(0, 0);
        }

        public void ProgressChanged(int CountRemanent, int CountCompleted)
        {
            // Fraction = (completed + 1) / (completed + remaining). For example, 3 completed and 5
            // remaining gives 4/8 = 0.5. With remaining at least 1 it never exceeds 1. It is reset
            // to 0 when nothing remains, which empties the bar.
            if (CountRemanent == 0)
                m_Progress = 0;
            else
                m_Progress = (float)(CountCompleted + 1) / (CountCompleted + CountRemanent);

            if (PanelCompleted != null)
                PanelCompleted.Text = CountCompleted.ToString();
            if (PanelRemanent != null)
                PanelRemanent.Text = CountRemanent.ToString();
            if (PanelStatus != null)
            {
                // Nothing remaining and nothing completed shows part 1, nothing remaining with
                // some completed shows part 3, and anything remaining shows part 2.
                if (CountRemanent == 0)
                {
                    if (CountCompleted == 0)
                        PanelStatus.Text = StatusTexts[1];
                    else
                        PanelStatus.Text = StatusTexts[3];
                }
                else
                    PanelStatus.Text = StatusTexts[2];
            }

            if (PanelProgress != null && PanelProgress.Parent != null)
                PanelProgress.Parent.Invalidate();
        }

        void Parent_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
        {
            if (sbdevent.Panel == PanelProgress)
            {
                // One pixel is left at each side and two at the top and bottom. In a 102-pixel
                // panel at 0.5 progress, the bar is 50 pixels wide.
                int BarWidth = (int)(m_Progress * (sbdevent.Bounds.Width - 2));
                using (SolidBrush brush = new SolidBrush(Color.DarkGoldenrod))
                    sbdevent.Graphics.FillRectangle(brush, sbdevent.Bounds.Left + 1
                        , sbdevent.Bounds.Top + 2, BarWidth, sbdevent.Bounds.Height - 4);
            }
        }

    }
}
