/*
 * A base modal dialog that draws its OK and Cancel buttons as bitmap picture boxes and takes its
 * look from an IDialogInfoOption provider. On Load, if a provider is set, it loads the title,
 * label texts and button bitmaps, hooks the hover, enable and paint handlers, and arranges the
 * buttons. Every control also gets a key handler. Setting DialogResult closes the form, and the
 * Closing handler runs CheckData and then UpdateData for OK only, so subclasses validate and save
 * by overriding that pair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.UI
{
    public class FrmDlgInfoBase : System.Windows.Forms.Form
    {
        protected internal System.Windows.Forms.PictureBox picCancel;
        protected internal System.Windows.Forms.PictureBox picOK;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Null after the parameterless constructor; Load then skips all bitmap and text loading,
        /// and OnPaint draws no background.
        /// </summary>
        protected IDialogInfoOption  m_IGetInfo = null;
        /// <summary>
        /// Bit flags read by the Resize handler: 0x1 centers the buttons horizontally, 0x2
        /// vertically.
        /// </summary>
        protected int m_nTag = 0;
        protected EventHandler m_evtPicBtn_MouseEnter;
        protected EventHandler m_evtPicBtn_MouseLeave;
        protected EventHandler m_evtPic_EnabledChanged;
        protected PaintEventHandler m_evtPic_Paint;
        protected bool CanGetInfo { get { return m_IGetInfo != null; } }
        public FrmDlgInfoBase()
        {
            InitializeComponent();
            m_evtPicBtn_MouseEnter = new EventHandler(picBtn_MouseEnter);
            m_evtPicBtn_MouseLeave = new EventHandler(picBtn_MouseLeave);
            m_evtPic_EnabledChanged = new EventHandler(pic_EnabledChanged);
            m_evtPic_Paint = new PaintEventHandler(pic_Paint);
        }
        /// <summary>
        /// Chains to the parameterless constructor so the controls exist, then turns on horizontal
        /// centering only.
        /// </summary>
        public FrmDlgInfoBase(IDialogInfoOption IGetInfo) :this()
        {
            m_IGetInfo = IGetInfo; 
            IsBtnCenterH = true;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();

            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.picCancel = new System.Windows.Forms.PictureBox();
            this.picOK = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(200, 216);
            this.picCancel.Name = "picCancel";
            this.picCancel.Size = new System.Drawing.Size(49, 32);
            this.picCancel.TabIndex = 10;
            this.picCancel.TabStop = false;
            this.picCancel.Tag = "btn1Cancel";
            this.picCancel.Click += new EventHandler(this.picBtn_Click);
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(80, 216);
            this.picOK.Name = "picOK";
            this.picOK.Size = new System.Drawing.Size(49, 32);
            this.picOK.TabIndex = 9;
            this.picOK.TabStop = false;
            this.picOK.Tag = "btn1OK";
            this.picOK.Click += new EventHandler(this.picBtn_Click);
            // 
            // FrmDlgInfoBase
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(352, 285);
            this.Controls.Add(this.picCancel);
            this.Controls.Add(this.picOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDlgInfoBase";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form1";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmDlgInfoBase_KeyDown);
            this.Resize += new EventHandler(this.FrmDlgInfoBase_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmDlgInfoBase_Closing);
            this.Load +=new EventHandler(this.FrmDlgInfoBase_Load);
            this.ResumeLayout(false);
        }
        #endregion

        private void FrmDlgInfoBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only an OK result is validated: a failed CheckData cancels the close, so the dialog
            // stays open unsaved. Cancel closes without either call.
            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
                if (this.CheckData())
                    this.UpdateData();
                else
                    e.Cancel = true; 
        }
        protected virtual bool CheckData() { return true; }
        protected virtual void UpdateData(){}
        /// <summary>
        /// Needs m_IGetInfo set; after the message, focus moves to con so the user lands on the
        /// field at fault.
        /// </summary>
        protected void ShowMessage(int MsgID, Control con)
        {
            m_IGetInfo.MessageBox.ShowMessage(MsgID);
            if (con != null)
                con.Select();
        }
        protected bool IsBtnCenterH
        {
          get{return (m_nTag & 0x1) != 0;}
          set{if(value)m_nTag |= 0x1; else m_nTag &= 0xFFFE;}
        }
        protected bool IsBtnCenterV
        {
          get{return (m_nTag & 0x2) != 0;}
          set{if(value)m_nTag |= 0x2; else m_nTag &= 0xFFFD;} 
        }
        private void FrmDlgInfoBase_Resize(object sender, System.EventArgs e)
        {
            if (IsBtnCenterH)
                ArrangPicBtnH(this.Width);
            if (IsBtnCenterV)
                ArrangPicBtnV(this.Height);
        }
        /// <summary>
        /// Splits the width left after both buttons into five equal gaps: two before OK, one
        /// between the buttons, two after Cancel. Example: width 358 and two 49-wide buttons give
        /// gaps of 52, so OK.Left is 104 and Cancel.Left is 205. It uses the outer Width, not
        /// ClientSize.
        /// </summary>
        protected virtual void ArrangPicBtnH(int nWidth)
        {
            int nOffset = (nWidth - picOK.Width - picCancel.Width) / 5;
            this.picOK.Left = nOffset * 2;
            this.picCancel.Left = nOffset * 3 + picOK.Width;
        }
        protected virtual void ArrangPicBtnV(int nHeight)
        {
            // Same five-gap split on the height after reserving 48 pixels.
            int nOffset = (nHeight - picOK.Height - picCancel.Height - 48) / 5;
            this.picOK.Top = nOffset * 2;
            this.picCancel.Top = nOffset * 3 + picOK.Height;
        }
        protected virtual void LoadPictures()
        {
            // The form's Name is the key for its title; an empty result keeps the designer text.
            string strTitle = m_IGetInfo.GetLableText(this.Name);
            if (strTitle.Length > 0) this.Text = strTitle;

            // SetPictureSize sizes each button to its bitmap, so the centering call after it uses
            // the real button sizes.
            this.SetControlBackgroundImage(this.Controls);
            this.SetPictureSize(this.Controls);
            this.FrmDlgInfoBase_Resize(null,null);
        }

        protected void LocateTwoControl(Control conL, Control conR)
        {
            conR.Top  = conL.Top;
            conR.Left = conL.Left + conL.Width;
        }
        private void FrmDlgInfoBase_Load(object sender, System.EventArgs e)
        {
            if (CanGetInfo)
                LoadPictures();
            SetKeyPressEventHandle(this.Controls);
        }
        /// <summary>
        /// Recurses so that keys pressed in nested children also reach Form_KeyPress.
        /// </summary>
        private void SetKeyPressEventHandle(Control.ControlCollection Controls)
        {
            foreach (Control con in Controls)
            {
                con.KeyPress +=new KeyPressEventHandler(Form_KeyPress);
                SetKeyPressEventHandle(con.Controls);
            }
        }
        private void SetControlBackgroundImage(Control.ControlCollection Controls)
        {
            foreach (Control con in Controls)
            {
                // These control types get a transparent back color so the tiled background shows
                // through them.
                if (con is System.Windows.Forms.Label || con is  System.Windows.Forms.RadioButton
                    || con is System.Windows.Forms.CheckBox || con is System.Windows.Forms.GroupBox 
                    || con is System.Windows.Forms.TabControl  || con is System.Windows.Forms.TabPage )
                {
                    con.BackColor = System.Drawing.Color.Transparent;
                    // Names starting with "lblStar" keep their current text. Any other name,
                    // including one shorter than seven characters, gets its text from the
                    // provider.
                    if (con.Name.Length < 7 || con.Name.Substring(0, 7) != "lblStar")
                        con.Text = m_IGetInfo.GetLableText(con.Name);
                }

                SetControlBackgroundImage(con.Controls);
            }
        }

        protected void SetPictureSize(Control.ControlCollection Controls)
        {
            foreach (Control con in Controls)
            {
                PictureBox pic = con as PictureBox;
                // Only tags starting with "btn" mark buttons, and the tag must be at least three
                // characters long for the Substring call.
                if (pic != null && pic.Tag != null)
                {
                    string strTag = pic.Tag.ToString();
                    if (strTag.Substring(0, 3) == "btn")
                    {
                        pic.MouseEnter += m_evtPicBtn_MouseEnter;
                        pic.MouseLeave += m_evtPicBtn_MouseLeave;
                        pic.EnabledChanged += m_evtPic_EnabledChanged;
                        pic.Paint += m_evtPic_Paint;

                        this.ChangePictureInPictureBox(pic, 1);
                        pic.Size = pic.Image.Size;
                    }
                }
                SetPictureSize(con.Controls);
            }
        }
        private void ChangePictureInPictureBox(PictureBox pic, int nTag)
        {
            Image old = pic.Image;
            // The file name is built from the tag's fourth character and a state number: 1 normal,
            // 2 hover, 3 disabled. Example: tag "btn1OK" in state 2 loads PicturePath +
            // "PicBtn12.bmp".
            pic.Image = Image.FromFile(m_IGetInfo.PicturePath
                + "PicBtn" + pic.Tag.ToString().Substring(3, 1) + nTag.ToString() + ".bmp");
            if (old != null)
                old.Dispose();
        }
        protected void Form_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // A modal form closes when DialogResult is set, so Enter goes through OK validation in
            // Closing and Esc (27) closes as Cancel.
            if (e.KeyChar == '\r')
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            else if (e.KeyChar == 27)
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }
        protected virtual void picBtn_Click(object sender, System.EventArgs e)
        {
            // Any sender other than picOK yields Cancel, and the KeyDown shortcuts also route
            // through here.
            this.DialogResult = sender == picOK ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel;
        }
        private void picBtn_MouseEnter(object sender, System.EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null && pic.Enabled)
                this.ChangePictureInPictureBox(pic, 2);
        }
        private void picBtn_MouseLeave(object sender, System.EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null && pic.Enabled)
                this.ChangePictureInPictureBox(pic, 1);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (this.CanGetInfo)
            {
                // Tiles the background in rows of the image's height, each stretched wider than
                // the form. Drawing runs one tile past Height: height 285 with a 100-high image
                // draws rows at 0, 100, 200 and 300.
                for (int i = 0; i < Height + m_IGetInfo.ImgBackground.Height; i+=m_IGetInfo.ImgBackground.Height)
                    e.Graphics.DrawImage(m_IGetInfo.ImgBackground, 0, i,
                        Width + m_IGetInfo.ImgBackground.Width+200, m_IGetInfo.ImgBackground.Height);
            }
        }
        protected bool CheckInputText(TextBox txtInput, int HintID)
        {
            if (txtInput.Text.Trim().Length == 0)
            {
                this.ShowMessage(HintID, txtInput);
                return false;
            }
            return true;
        }
        protected bool CheckInputInt(TextBox txtInput, int HintID)
        {
            // Empty text, unparsable text and values outside the Int32 range all show the hint.
            if (txtInput.Text.Length > 0)
            {
                try
                {
                    int i = System.Convert.ToInt32(txtInput.Text);
                    return true;
                }
                catch {}
            }
            this.ShowMessage(HintID, txtInput);
            return false;
        }
        /// <summary>
        /// MinValue is exclusive. Parsed values at or below it show the hint, like unparsable text.
        /// </summary>
        protected bool CheckInputInt(TextBox txtInput, int MinValue, int HintID)
        {
            if (txtInput.Text.Length > 0)
            {
                try
                {
                    int i = System.Convert.ToInt32(txtInput.Text);
                    if (i > MinValue)
                        return true;
                }
                catch { }
            }
            this.ShowMessage(HintID, txtInput);
            return false;
        }
        /// <summary>
        /// Both bounds are exclusive. Parsed values out of range show the hint, like unparsable text.
        /// </summary>
        protected bool CheckInputInt(TextBox txtInput, int MinValue, int MaxValue, int HintID)
        {
            if (txtInput.Text.Length > 0)
            {
                try
                {
                    int i = System.Convert.ToInt32(txtInput.Text);
                    if (i > MinValue && i < MaxValue)
                        return true;
                }
                catch { }
            }
            this.ShowMessage(HintID, txtInput);
            return false;
        }

        private void pic_EnabledChanged(object sender, System.EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null)
                ChangePictureInPictureBox(pic, pic.Enabled ? 1 : 3);
        }
        private void pic_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null)
            {
                // The caption key is the tag after its fourth character: "btn1OK" gives "OK". The
                // text is centered by its measured size.
                string strCaption = m_IGetInfo.GetPicCaption(pic.Tag.ToString().Substring(4));
                SizeF sz = e.Graphics.MeasureString(strCaption, m_IGetInfo.GetFont("PicButtonText"));
                using (SolidBrush brush = new SolidBrush(m_IGetInfo.GetColor("PicButtonText")))
                    e.Graphics.DrawString(strCaption, m_IGetInfo.GetFont("PicButtonText"), brush,
                        (pic.Width - sz.Width) / 2, (pic.Height - sz.Height) / 2);
            }
        }

        private void FrmDlgInfoBase_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Esc presses Cancel when Cancel is visible and enabled. Otherwise Space, Enter or Esc
            // press OK, so with Cancel hidden, Esc confirms.
            if (e.KeyValue == 27 && this.picCancel.Visible && this.picCancel.Enabled)//Esc
                this.picBtn_Click(this.picCancel, null);
            else if (e.KeyValue == 32 || e.KeyValue == 13 || e.KeyValue == 27)//空格，Enter 或者 Esc
                if (this.picOK.Visible && this.picOK.Enabled)
                    this.picBtn_Click(this.picOK, null);
        }
    }
}
