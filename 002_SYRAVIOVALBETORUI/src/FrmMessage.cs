/*
 * A modal message box built on the picture-button dialog. Each static helper creates the form with
 * text, an optional icon and an optional checkbox, then shows it modally and disposes it. The
 * result comes back as a bool, an int code or nothing. The private constructor takes the provider
 * that supplies the background, bitmaps and captions; the public parameterless one leaves it
 * unset.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.UI
{
	public class FrmMessage : FrmDlgInfoBase
	{
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.Label lblStarInfo;
        private System.Windows.Forms.CheckBox lblStarchk;
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FrmMessage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The base constructor runs first and creates picOK and picCancel, so this
        /// InitializeComponent can move them. The texts set here survive Load because both control
        /// names start with "lblStar".
        /// </summary>
        private FrmMessage(IDialogInfoOption IDlgInfo, Image ImageShow, string lblText, string chkText, bool IsYes)
            : base(IDlgInfo)
        {
            InitializeComponent();
            this.lblStarInfo.Text = lblText;
            if (ImageShow == null)
                this.picIcon.Visible = false;
            else
            {
                this.picIcon.Image = ImageShow;
                this.picIcon.Size = ImageShow.Size;
                this.picIcon.BackgroundImage = IDlgInfo.ImgBackground;
            }
            if (chkText == null)
                this.lblStarchk.Visible = false;
            else
                this.lblStarchk.Text = chkText;
            // The tags keep the "btn1" prefix, so the same bitmaps load but the captions become
            // "Yes" and "No". The tags must be set before Load reads them.
            if (IsYes)
            {
                this.picOK.Tag = "btn1Yes";
                this.picCancel.Tag = "btn1No";
            }
        }
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        protected override void ArrangPicBtnH(int nWidth)
        {
            // With Cancel hidden, as in ShowMessage, OK is centered alone at (Width - OK.Width) /
            // 2.
            if (picCancel.Visible)
                base.ArrangPicBtnH(nWidth);
            else
                this.picOK.Left = (this.Width - picOK.Width) / 2;
        }
        #region Windows 窗体设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.lblStarInfo = new System.Windows.Forms.Label();
            this.lblStarchk = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(200, 72);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(80, 72);
            this.picOK.Name = "picOK";
            // 
            // picIcon
            // 
            this.picIcon.Location = new System.Drawing.Point(16, 16);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(25, 25);
            this.picIcon.TabIndex = 11;
            this.picIcon.TabStop = false;
            // 
            // lblStarInfo
            // 
            this.lblStarInfo.Location = new System.Drawing.Point(64, 8);
            this.lblStarInfo.Name = "lblStarInfo";
            this.lblStarInfo.Size = new System.Drawing.Size(256, 40);
            this.lblStarInfo.TabIndex = 12;
            this.lblStarInfo.Text = "label1";
            // 
            // lblStarchk
            // 
            this.lblStarchk.Location = new System.Drawing.Point(64, 48);
            this.lblStarchk.Name = "lblStarchk";
            this.lblStarchk.Size = new System.Drawing.Size(256, 24);
            this.lblStarchk.TabIndex = 13;
            // 
            // FrmMessage
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(330, 104);
            this.Controls.Add(this.lblStarchk);
            this.Controls.Add(this.lblStarInfo);
            this.Controls.Add(this.picIcon);
            this.Name = "FrmMessage";
            this.Controls.SetChildIndex(this.picIcon, 0);
            this.Controls.SetChildIndex(this.lblStarInfo, 0);
            this.Controls.SetChildIndex(this.lblStarchk, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.ResumeLayout(false);
        }
        #endregion
        public static int GetMessageMore(IDialogInfoOption IDlgInfo, Image ImageShow, string lblText, string chkText)
        {
            int nRet = 0;
            FrmMessage dlg = new FrmMessage(IDlgInfo, ImageShow, lblText, chkText, false);
            // Adds 2 for OK and 1 for a checked box: OK with the box checked gives 3, Cancel with
            // it checked gives 1. The box is read even when the dialog is cancelled.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                nRet += 2;
            if (dlg.lblStarchk.Checked)
                nRet++;
            dlg.Dispose();
            dlg = null;
            return nRet;
        }
        public static bool GetMessageYes(IDialogInfoOption IDlgInfo, Image ImageShow, string lblText)
        {
            FrmMessage dlg = new FrmMessage(IDlgInfo, ImageShow, lblText, null, true);
            bool bRet =  dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            dlg.Dispose();
            dlg = null;
            return bRet;
        }
        public static bool GetMessageOK(IDialogInfoOption IDlgInfo, Image ImageShow, string lblText)
        {
            FrmMessage dlg = new FrmMessage(IDlgInfo, ImageShow, lblText, null, false);
            bool bRet = dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK;
            dlg.Dispose();
            dlg = null;
            return bRet;
        }
        public static void ShowMessage(IDialogInfoOption IDlgInfo, Image ImageShow, string lblText)
        {
            FrmMessage dlg = new FrmMessage(IDlgInfo, ImageShow, lblText, null, false);
            // With Cancel hidden, the override centers OK, and Esc in KeyDown falls through to OK.
            dlg.picCancel.Visible = false;
            dlg.ShowDialog();
            dlg.Dispose();
        }

	}
}
