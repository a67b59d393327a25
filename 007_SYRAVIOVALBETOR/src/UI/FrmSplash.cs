/*
 * Shows a borderless, centered splash form that uses the given image as its background and takes
 * that image's size on load. A progress bar docked at the bottom is advanced in steps, or run to
 * full by a blocking loop.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.UI
{
    /// <summary>
    /// Summary description for Splash.
    /// </summary>
    public class FrmSplash : System.Windows.Forms.Form
    {
        /// <summary>
        /// The range is the ProgressBar default of 0 to 100, because InitializeComponent sets
        /// neither Minimum nor Maximum.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FrmSplash(Image BackgroundImage)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This is set after InitializeComponent, so the designer defaults cannot overwrite it.
            this.BackgroundImage = BackgroundImage;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressBar1.Location = new System.Drawing.Point(0, 300);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(452, 18);
            this.progressBar1.TabIndex = 0;
            // 
            // Splash
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(452, 318);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.Splash_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void Splash_Load(object sender, System.EventArgs e)
        {
            // With a null image the form keeps its designer size of 452 by 318.
            if (this.BackgroundImage != null) this.Size = this.BackgroundImage.Size;
        }
        public void ProgerssToEnd()
        {
            // Starting from 0 this takes 50 steps of 2, about five seconds, and it blocks the
            // calling thread the whole time.
            while (progressBar1.Value < 100)
            {
                AddProgressValue(2);
                System.Threading.Thread.Sleep(100);
            }
        }
        public void AddProgressValue(int nValue)
        {
            // The value is clamped at 100, so 99 plus 2 lands on 100 and not 101, which the bar
            // would reject. A negative nValue that drops below 0 is not clamped.
            if (progressBar1.Value + nValue > 100)
                progressBar1.Value = 100;
            else
                progressBar1.Value += nValue;
            // Forces an immediate repaint, so the bar moves even while ProgerssToEnd keeps the
            // thread in Sleep.
            progressBar1.Refresh();
        }
    }
}
