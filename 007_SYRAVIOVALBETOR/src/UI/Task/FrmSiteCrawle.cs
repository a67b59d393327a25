/*
 * Edits a site-crawl task: it extends the base task dialog with an address box, a download level
 * box, and two condition editors built over group boxes. The task constructor reads the download
 * condition, dispose condition and level from the task's condition manager, and for an existing
 * task it also reads the address from its first selected website. CheckData runs the base checks,
 * then the address and level checks. UpdateData writes the condition values back before calling
 * base.UpdateData, which runs m_Task.Update(). It then saves the website under the task name and
 * attaches it to the task.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.Task
{
    public class FrmSiteCrawle : FrmTaskBase
    {
        private GroupBox grpDownloadCondition;
        private System.ComponentModel.Container components = null;
        private GroupBox grpDisposeCondition;
        private Label lblAddress;
        private TextBox txtAddress;
        private PictureBox picTest;
        private Label lblDownloadLevel;
        private TextBox txtLevel;
        private ConTitleCondition m_TitleConditionDownload;
        private ConTitleCondition m_TitleConditionDispose;

        public FrmSiteCrawle() 
        {
            InitializeComponent();
        }
        /// <summary>
        /// The task constructor loads stored values; the parameterless constructor builds only the
        /// designer layout and leaves both condition editors null.
        /// </summary>
        public FrmSiteCrawle(IDialogInfoOption IDlgInfo, EntityTask task)
            : base(IDlgInfo, task)
        {
            InitializeComponent();
            m_TitleConditionDownload = new ConTitleCondition(grpDownloadCondition, "D");
            m_TitleConditionDispose = new ConTitleCondition(grpDisposeCondition, "A");
            m_TitleConditionDownload.ConditionString = m_Task.m_ConditionManager.GetTypeValue("DownloadCondi");
            m_TitleConditionDispose.ConditionString = m_Task.m_ConditionManager.GetTypeValue("DisposeCondi");
            txtLevel.Text = m_Task.m_ConditionManager.GetTypeValue("DownloadLevel");
			// An empty stored level, as on a new task, falls back to "2", matching the designer
			// default.
			if (txtLevel.Text.Length == 0)
				txtLevel.Text = "2"; 
			if (!task.IsNew)
            {
                try
                {
                    txtAddress.Text = task.GetSelectedWebSite().Rows[0]["Url"].ToString();
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void LoadPictures()
        {
            // The base pictures load first, then both condition editors are repositioned.
            base.LoadPictures();
            m_TitleConditionDownload.ResetPosition(20, 36, 3);
            m_TitleConditionDispose.ResetPosition(40, 36, 3);
        }
        protected override bool CheckData()
        {
            // && stops at the first failing check, so the address and level are checked only after
            // the base name and keyword checks pass.
            if (base.CheckData() && CheckInputText(txtAddress, 4301) && CheckInputInt(txtLevel, 4302))
            {
                return true;
            }
            return false;
        }
        protected override void UpdateData()
        {
            m_Task.m_ConditionManager.SetTypeValue("DownloadCondi", m_TitleConditionDownload.ConditionString);
            m_Task.m_ConditionManager.SetTypeValue("DisposeCondi", m_TitleConditionDispose.ConditionString);
            m_Task.m_ConditionManager.SetTypeValue("DownloadLevel", txtLevel.Text.Trim());
            base.UpdateData();
            // SaveWebSite returns one int, wrapped in a one-element array, and the saved website
            // takes the task name as its name.
            m_Task.AddWebSites(new int[] { new EntityWebSite("LWebSite").
                              SaveWebSite(txtName.Text, txtAddress.Text.Trim(), "") });
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.picTest = new System.Windows.Forms.PictureBox();
            this.lblAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.grpDownloadCondition = new System.Windows.Forms.GroupBox();
            this.lblDownloadLevel = new System.Windows.Forms.Label();
            this.txtLevel = new System.Windows.Forms.TextBox();
            this.grpDisposeCondition = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.picExcute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTest)).BeginInit();
            this.grpDisposeCondition.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(80, 72);
            // 
            // picExcute
            // 
            this.picExcute.Location = new System.Drawing.Point(217, 320);
            // 
            // picSetting
            // 
            this.picSetting.Location = new System.Drawing.Point(112, 320);
            // 
            // lblTaskName
            // 
            this.lblTaskName.Location = new System.Drawing.Point(16, 76);
            // 
            // lblKeyword
            // 
            this.lblKeyword.Location = new System.Drawing.Point(328, 72);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(392, 72);
            this.txtKeyword.Size = new System.Drawing.Size(152, 21);
            // 
            // lblStarKeyword
            // 
            this.lblStarKeyword.Location = new System.Drawing.Point(552, 72);
            // 
            // lblStarTitle
            // 
            this.lblStarTitle.Location = new System.Drawing.Point(312, 72);
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(427, 320);
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(322, 320);
            // 
            // picTest
            // 
            this.picTest.Location = new System.Drawing.Point(512, 104);
            this.picTest.Name = "picTest";
            this.picTest.Size = new System.Drawing.Size(48, 32);
            this.picTest.TabIndex = 24;
            this.picTest.TabStop = false;
            this.picTest.Tag = "btn1Test";
            this.picTest.Visible = false;
            // 
            // lblAddress
            // 
            this.lblAddress.AutoSize = true;
            this.lblAddress.ForeColor = System.Drawing.Color.Black;
            this.lblAddress.Location = new System.Drawing.Point(16, 112);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Size = new System.Drawing.Size(65, 12);
            this.lblAddress.TabIndex = 23;
            this.lblAddress.Text = "网页地址：";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(80, 104);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(416, 21);
            this.txtAddress.TabIndex = 22;
            this.txtAddress.Text = "http://";
            // 
            // grpDownloadCondition
            // 
            this.grpDownloadCondition.Location = new System.Drawing.Point(542, 291);
            this.grpDownloadCondition.Name = "grpDownloadCondition";
            this.grpDownloadCondition.Size = new System.Drawing.Size(49, 61);
            this.grpDownloadCondition.TabIndex = 25;
            this.grpDownloadCondition.TabStop = false;
            this.grpDownloadCondition.Visible = false;
            // 
            // lblDownloadLevel
            // 
            this.lblDownloadLevel.AutoSize = true;
            this.lblDownloadLevel.ForeColor = System.Drawing.Color.Black;
            this.lblDownloadLevel.Location = new System.Drawing.Point(40, 18);
            this.lblDownloadLevel.Name = "lblDownloadLevel";
            this.lblDownloadLevel.Size = new System.Drawing.Size(65, 12);
            this.lblDownloadLevel.TabIndex = 25;
            this.lblDownloadLevel.Text = "网页地址：";
            // 
            // txtLevel
            // 
            this.txtLevel.Location = new System.Drawing.Point(114, 16);
            this.txtLevel.Name = "txtLevel";
            this.txtLevel.Size = new System.Drawing.Size(56, 21);
            this.txtLevel.TabIndex = 24;
            this.txtLevel.Text = "2";
            // 
            // grpDisposeCondition
            // 
            this.grpDisposeCondition.Controls.Add(this.lblDownloadLevel);
            this.grpDisposeCondition.Controls.Add(this.txtLevel);
            this.grpDisposeCondition.Location = new System.Drawing.Point(24, 136);
            this.grpDisposeCondition.Name = "grpDisposeCondition";
            this.grpDisposeCondition.Size = new System.Drawing.Size(520, 168);
            this.grpDisposeCondition.TabIndex = 25;
            this.grpDisposeCondition.TabStop = false;
            // 
            // FrmSiteCrawle
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(586, 368);
            this.Controls.Add(this.grpDownloadCondition);
            this.Controls.Add(this.picTest);
            this.Controls.Add(this.lblAddress);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.grpDisposeCondition);
            this.Name = "FrmSiteCrawle";
            this.Controls.SetChildIndex(this.grpDisposeCondition, 0);
            this.Controls.SetChildIndex(this.lblStarTitle, 0);
            this.Controls.SetChildIndex(this.lblStarKeyword, 0);
            this.Controls.SetChildIndex(this.txtKeyword, 0);
            this.Controls.SetChildIndex(this.lblKeyword, 0);
            this.Controls.SetChildIndex(this.picSetting, 0);
            this.Controls.SetChildIndex(this.picExcute, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.lblTaskName, 0);
            this.Controls.SetChildIndex(this.txtAddress, 0);
            this.Controls.SetChildIndex(this.lblAddress, 0);
            this.Controls.SetChildIndex(this.picTest, 0);
            this.Controls.SetChildIndex(this.grpDownloadCondition, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picExcute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTest)).EndInit();
            this.grpDisposeCondition.ResumeLayout(false);
            this.grpDisposeCondition.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
