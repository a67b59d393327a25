/*
 * Dialog that edits a DataShowSetting: two auto-refresh options, each with a numeric box, plus a
 * page-size box and two window checkboxes. The constructor copies the setting into the controls,
 * CheckData tests the numbers, and UpdateData writes the controls back into the same
 * DataShowSetting object the caller passed in. Each refresh checkbox turns its own label and text
 * box on or off through its CheckedChanged handler.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.VALBETOR;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// Summary description for FrmSettingDataShow.
	/// </summary>
	public class FrmSettingDataShow : FrmDlgInfoBase
	{
		private System.Windows.Forms.CheckBox chkAutoRefreshSecond;
		private System.Windows.Forms.CheckBox chkAutoRefreshDataCount;
		private System.Windows.Forms.Label lblSettingRefreshSecond;
		private System.Windows.Forms.Label lblSettingRefreshDataCount;
		private System.Windows.Forms.TextBox txtRefreshSecond;
		private System.Windows.Forms.Label lblSettingDataCountPerPage;
		private System.Windows.Forms.CheckBox chkWindowIsMin;
		private System.Windows.Forms.CheckBox chkTaskWindowIsShow;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The object is edited in place, and only UpdateData changes it.
		/// </summary>
		private DataShowSetting m_Setting;
		private System.Windows.Forms.TextBox txtRefreshDataCount;
        private TextBox txtDataCountPerPage;

		/// <summary>
		/// Parameterless form used by the designer; it leaves m_Setting null.
		/// </summary>
		public FrmSettingDataShow()
		{
			/// <summary>
			/// Required for Windows Form Designer support
			/// </summary>
			InitializeComponent();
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
            this.chkAutoRefreshSecond = new System.Windows.Forms.CheckBox();
            this.chkAutoRefreshDataCount = new System.Windows.Forms.CheckBox();
            this.lblSettingRefreshSecond = new System.Windows.Forms.Label();
            this.txtRefreshSecond = new System.Windows.Forms.TextBox();
            this.txtDataCountPerPage = new System.Windows.Forms.TextBox();
            this.lblSettingDataCountPerPage = new System.Windows.Forms.Label();
            this.txtRefreshDataCount = new System.Windows.Forms.TextBox();
            this.lblSettingRefreshDataCount = new System.Windows.Forms.Label();
            this.chkWindowIsMin = new System.Windows.Forms.CheckBox();
            this.chkTaskWindowIsShow = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).BeginInit();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(200, 272);
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(80, 272);
            // 
            // chkAutoRefreshSecond
            // 
            this.chkAutoRefreshSecond.Checked = true;
            this.chkAutoRefreshSecond.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoRefreshSecond.Location = new System.Drawing.Point(48, 8);
            this.chkAutoRefreshSecond.Name = "chkAutoRefreshSecond";
            this.chkAutoRefreshSecond.Size = new System.Drawing.Size(192, 24);
            this.chkAutoRefreshSecond.TabIndex = 11;
            this.chkAutoRefreshSecond.Text = "checkBox1";
            this.chkAutoRefreshSecond.CheckedChanged += new System.EventHandler(this.chkAutoRefreshSecond_CheckedChanged);
            // 
            // chkAutoRefreshDataCount
            // 
            this.chkAutoRefreshDataCount.Checked = true;
            this.chkAutoRefreshDataCount.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoRefreshDataCount.Location = new System.Drawing.Point(48, 72);
            this.chkAutoRefreshDataCount.Name = "chkAutoRefreshDataCount";
            this.chkAutoRefreshDataCount.Size = new System.Drawing.Size(216, 24);
            this.chkAutoRefreshDataCount.TabIndex = 23;
            this.chkAutoRefreshDataCount.Text = "checkBox1";
            this.chkAutoRefreshDataCount.CheckedChanged += new System.EventHandler(this.chkAutoRefreshDataCount_CheckedChanged);
            // 
            // lblSettingRefreshSecond
            // 
            this.lblSettingRefreshSecond.AutoSize = true;
            this.lblSettingRefreshSecond.Location = new System.Drawing.Point(64, 32);
            this.lblSettingRefreshSecond.Name = "lblSettingRefreshSecond";
            this.lblSettingRefreshSecond.Size = new System.Drawing.Size(41, 12);
            this.lblSettingRefreshSecond.TabIndex = 24;
            this.lblSettingRefreshSecond.Text = "label1";
            // 
            // txtRefreshSecond
            // 
            this.txtRefreshSecond.Location = new System.Drawing.Point(120, 32);
            this.txtRefreshSecond.Name = "txtRefreshSecond";
            this.txtRefreshSecond.Size = new System.Drawing.Size(64, 21);
            this.txtRefreshSecond.TabIndex = 25;
            this.txtRefreshSecond.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // txtDataCountPerPage
            // 
            this.txtDataCountPerPage.Location = new System.Drawing.Point(120, 235);
            this.txtDataCountPerPage.Name = "txtDataCountPerPage";
            this.txtDataCountPerPage.Size = new System.Drawing.Size(64, 21);
            this.txtDataCountPerPage.TabIndex = 27;
            this.txtDataCountPerPage.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblSettingDataCountPerPage
            // 
            this.lblSettingDataCountPerPage.AutoSize = true;
            this.lblSettingDataCountPerPage.Location = new System.Drawing.Point(64, 235);
            this.lblSettingDataCountPerPage.Name = "lblSettingDataCountPerPage";
            this.lblSettingDataCountPerPage.Size = new System.Drawing.Size(41, 12);
            this.lblSettingDataCountPerPage.TabIndex = 26;
            this.lblSettingDataCountPerPage.Text = "label1";
            // 
            // txtRefreshDataCount
            // 
            this.txtRefreshDataCount.Location = new System.Drawing.Point(120, 104);
            this.txtRefreshDataCount.Name = "txtRefreshDataCount";
            this.txtRefreshDataCount.Size = new System.Drawing.Size(64, 21);
            this.txtRefreshDataCount.TabIndex = 31;
            this.txtRefreshDataCount.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblSettingRefreshDataCount
            // 
            this.lblSettingRefreshDataCount.AutoSize = true;
            this.lblSettingRefreshDataCount.Location = new System.Drawing.Point(64, 104);
            this.lblSettingRefreshDataCount.Name = "lblSettingRefreshDataCount";
            this.lblSettingRefreshDataCount.Size = new System.Drawing.Size(41, 12);
            this.lblSettingRefreshDataCount.TabIndex = 30;
            this.lblSettingRefreshDataCount.Text = "label1";
            // 
            // chkWindowIsMin
            // 
            this.chkWindowIsMin.Checked = true;
            this.chkWindowIsMin.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkWindowIsMin.Location = new System.Drawing.Point(48, 144);
            this.chkWindowIsMin.Name = "chkWindowIsMin";
            this.chkWindowIsMin.Size = new System.Drawing.Size(216, 24);
            this.chkWindowIsMin.TabIndex = 32;
            this.chkWindowIsMin.Text = "checkBox1";
            // 
            // chkTaskWindowIsShow
            // 
            this.chkTaskWindowIsShow.Checked = true;
            this.chkTaskWindowIsShow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTaskWindowIsShow.Location = new System.Drawing.Point(48, 186);
            this.chkTaskWindowIsShow.Name = "chkTaskWindowIsShow";
            this.chkTaskWindowIsShow.Size = new System.Drawing.Size(216, 24);
            this.chkTaskWindowIsShow.TabIndex = 32;
            this.chkTaskWindowIsShow.Text = "checkBox1";
            // 
            // FrmSettingDataShow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(352, 312);
            this.Controls.Add(this.chkTaskWindowIsShow);
            this.Controls.Add(this.chkWindowIsMin);
            this.Controls.Add(this.txtRefreshDataCount);
            this.Controls.Add(this.lblSettingRefreshDataCount);
            this.Controls.Add(this.txtDataCountPerPage);
            this.Controls.Add(this.lblSettingDataCountPerPage);
            this.Controls.Add(this.txtRefreshSecond);
            this.Controls.Add(this.lblSettingRefreshSecond);
            this.Controls.Add(this.chkAutoRefreshDataCount);
            this.Controls.Add(this.chkAutoRefreshSecond);
            this.Name = "FrmSettingDataShow";
            this.Load += new System.EventHandler(this.FrmSettingDataShow_Load);
            this.Controls.SetChildIndex(this.chkAutoRefreshSecond, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.chkAutoRefreshDataCount, 0);
            this.Controls.SetChildIndex(this.lblSettingRefreshSecond, 0);
            this.Controls.SetChildIndex(this.txtRefreshSecond, 0);
            this.Controls.SetChildIndex(this.lblSettingDataCountPerPage, 0);
            this.Controls.SetChildIndex(this.txtDataCountPerPage, 0);
            this.Controls.SetChildIndex(this.lblSettingRefreshDataCount, 0);
            this.Controls.SetChildIndex(this.txtRefreshDataCount, 0);
            this.Controls.SetChildIndex(this.chkWindowIsMin, 0);
            this.Controls.SetChildIndex(this.chkTaskWindowIsShow, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        public FrmSettingDataShow(IDialogInfoOption IDlgInfo, DataShowSetting Setting)
            : base(IDlgInfo)
        {
            this.m_Setting = Setting;

            // Must come before the assignments below, because it creates the controls; it also
            // ticks every checkbox and wires the CheckedChanged handlers.
            InitializeComponent();

            // The designer ticks both refresh boxes, so assigning false here fires CheckedChanged
            // and disables the matching label and text box. Assigning true changes nothing and
            // leaves them enabled, as they were created.
            this.chkAutoRefreshSecond.Checked = Setting.AutoRefreshSecond;
            this.chkAutoRefreshDataCount.Checked = Setting.AutoRefreshDataCount;
            this.chkWindowIsMin.Checked = Setting.WindowIsMin;
            this.chkTaskWindowIsShow.Checked = Setting.TaskWindowIsShow;

            this.txtRefreshSecond.Text = Setting.WaittoRefreshSeconds.ToString();
            this.txtRefreshDataCount.Text = Setting.WaittoRefreshDataCount.ToString();
            this.txtDataCountPerPage.Text = Setting.DataCountPerPage.ToString();
        }

        protected override void LoadPictures()
        {
            base.LoadPictures();


            // Runs after base.LoadPictures, with one call for each label and text box pair.
            base.LocateTwoControl(this.lblSettingRefreshSecond, this.txtRefreshSecond);
            base.LocateTwoControl(this.lblSettingRefreshDataCount, this.txtRefreshDataCount);
            base.LocateTwoControl(this.lblSettingDataCountPerPage, this.txtDataCountPerPage);
        }

        /// <summary>
        /// A refresh box is checked only while its checkbox is ticked, as only then is it saved.
        /// The page size check depends on the seconds checkbox's Enabled, which the shown code
        /// never changes, so it always runs.
        /// </summary>
        protected override bool CheckData()
        {
            return ((!chkAutoRefreshSecond.Checked) || base.CheckInputInt(this.txtRefreshSecond, 0, 4701))
                && ((!chkAutoRefreshDataCount.Checked) || base.CheckInputInt(this.txtRefreshDataCount, 0, 4701))
                && ((!chkAutoRefreshSecond.Enabled) || this.CheckInputInt(this.txtDataCountPerPage, 0, 4702));
        }

        protected override void UpdateData()
        {
            m_Setting.AutoRefreshSecond = this.chkAutoRefreshSecond.Checked;
            // While the box is unticked, the stored wait value is kept as it was and the disabled
            // text box is not read.
            if (this.chkAutoRefreshSecond.Checked)
                m_Setting.WaittoRefreshSeconds = Convert.ToInt32(this.txtRefreshSecond.Text);
            m_Setting.AutoRefreshDataCount = this.chkAutoRefreshDataCount.Checked;
            if (this.chkAutoRefreshDataCount.Checked)
                m_Setting.WaittoRefreshDataCount = Convert.ToInt32(this.txtRefreshDataCount.Text);
            // Parsed with no guard, like the two wait values above: text that is not an integer
            // throws FormatException here, so these lines depend on the same boxes having passed
            // CheckInputInt in CheckData.
            m_Setting.DataCountPerPage = Convert.ToInt32(this.txtDataCountPerPage.Text);
            m_Setting.WindowIsMin = this.chkWindowIsMin.Checked;
            m_Setting.TaskWindowIsShow = this.chkTaskWindowIsShow.Checked;
        }

        private void chkAutoRefreshSecond_CheckedChanged(object sender, System.EventArgs e)
        {
            // Chained assignment: the checkbox state goes to the text box's Enabled and then to
            // the label's.
            this.lblSettingRefreshSecond.Enabled = this.txtRefreshSecond.Enabled
                = this.chkAutoRefreshSecond.Checked;
        }

        private void chkAutoRefreshDataCount_CheckedChanged(object sender, System.EventArgs e)
        {
            this.lblSettingRefreshDataCount.Enabled
                = this.txtRefreshDataCount.Enabled
                = this.chkAutoRefreshDataCount.Checked;
        }

        private void FrmSettingDataShow_Load(object sender, EventArgs e)
        {

        }




    }
}
