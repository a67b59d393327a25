/*
 * Serves as the base dialog for creating or editing a task. Its task constructor fills the name
 * and keyword, shows the keyword's required star when the parent resource searches by rule, loads
 * the title image, and reads the title text position as "x|y". CheckData validates the name,
 * validates the keyword when required, then checks name uniqueness and keyword byte length;
 * UpdateData copies both fields into the task and calls Update. ShowSubItem is the static entry
 * point: it picks a subclass by resource type, shows it modally, and returns whether it closed
 * with OK. The static ExcuteNow flag records whether the Execute button closed it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.Task
{
	public class FrmTaskBase : FrmDlgInfoBase
	{
        private PictureBox pictTitle;
        protected TextBox txtName;
        protected PictureBox picExcute;
        protected PictureBox picSetting;
        protected Label lblTaskName;
        protected Label lblKeyword;
        protected TextBox txtKeyword;
        protected Label lblStarKeyword;
        protected Label lblStarTitle;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        protected EntityTask m_Task;

        /// <summary>
        /// Shared by all task dialogs: ShowSubItem resets it to false before each dialog, and only
        /// the Execute button sets it, so callers can read it after ShowSubItem returns.
        /// </summary>
        public static bool ExcuteNow;

        /// <summary>
        /// Set by ShowSubItem from OtherData and passed on to the auto-setting dialog.
        /// </summary>
        public TreeView m_SrcDataClass;

        /// <summary>
        /// Title text offsets; they stay 0 unless TextPosition splits into exactly two parts.
        /// </summary>
        private int m_TitleFontX, m_TitleFontY;

		public FrmTaskBase()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
        }
        protected FrmTaskBase(IDialogInfoOption IDlgInfo, EntityTask task)
            : this()
        {
            m_Task = task;
            txtKeyword.Text = m_Task.KeywordsText;
            lblStarKeyword.Visible = task.ParentResource.IsSearchByRule;
            m_IGetInfo = IDlgInfo;

            txtName.Text = m_Task.TBName;
            pictTitle.Image = Image.FromFile(m_IGetInfo.PicturePath + "Top.bmp");

            string strTextPosition = m_IGetInfo.GetPicCaption("TextPosition");
            string[] ary = strTextPosition.Split('|');
            if (ary.Length == 2)
            {
                // Convert.ToInt32 throws FormatException if either part is not an integer.
                m_TitleFontX = Convert.ToInt32(ary[0]);
                m_TitleFontY = Convert.ToInt32(ary[1]);
            }
            // Hooked only in the task constructor, because the handler reads m_Task, which the
            // parameterless constructor leaves null.
            this.pictTitle.Paint += new PaintEventHandler(pictTitle_Paint);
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
            this.pictTitle = new System.Windows.Forms.PictureBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblTaskName = new System.Windows.Forms.Label();
            this.picExcute = new System.Windows.Forms.PictureBox();
            this.picSetting = new System.Windows.Forms.PictureBox();
            this.lblKeyword = new System.Windows.Forms.Label();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.lblStarKeyword = new System.Windows.Forms.Label();
            this.lblStarTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(264, 344);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(174, 344);
            this.picOK.Name = "picOK";
            // 
            // pictTitle
            // 
            this.pictTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictTitle.Location = new System.Drawing.Point(0, 0);
            this.pictTitle.Name = "pictTitle";
            this.pictTitle.Size = new System.Drawing.Size(378, 50);
            this.pictTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictTitle.TabIndex = 13;
            this.pictTitle.TabStop = false;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(96, 72);
            this.txtName.MaxLength = 20;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(240, 21);
            this.txtName.TabIndex = 12;
            this.txtName.Text = "";
            this.txtName.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblTaskName
            // 
            this.lblTaskName.AutoSize = true;
            this.lblTaskName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblTaskName.Location = new System.Drawing.Point(32, 76);
            this.lblTaskName.Name = "lblTaskName";
            this.lblTaskName.Size = new System.Drawing.Size(66, 17);
            this.lblTaskName.TabIndex = 11;
            this.lblTaskName.Text = "任务名称：";
            // 
            // picExcute
            // 
            this.picExcute.Location = new System.Drawing.Point(96, 344);
            this.picExcute.Name = "picExcute";
            this.picExcute.Size = new System.Drawing.Size(49, 32);
            this.picExcute.TabIndex = 14;
            this.picExcute.TabStop = false;
            this.picExcute.Tag = "btn1Execute";
            this.picExcute.Click += new System.EventHandler(this.picExcute_Click);
            // 
            // picSetting
            // 
            this.picSetting.Location = new System.Drawing.Point(24, 344);
            this.picSetting.Name = "picSetting";
            this.picSetting.Size = new System.Drawing.Size(49, 32);
            this.picSetting.TabIndex = 14;
            this.picSetting.TabStop = false;
            this.picSetting.Tag = "btn1Setting";
            this.picSetting.Click += new System.EventHandler(this.picSetting_Click);
            // 
            // lblKeyword
            // 
            this.lblKeyword.AutoSize = true;
            this.lblKeyword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblKeyword.Location = new System.Drawing.Point(32, 112);
            this.lblKeyword.Name = "lblKeyword";
            this.lblKeyword.Size = new System.Drawing.Size(54, 17);
            this.lblKeyword.TabIndex = 11;
            this.lblKeyword.Text = "关键词：";
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(96, 112);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(216, 21);
            this.txtKeyword.TabIndex = 12;
            this.txtKeyword.Text = "";
            this.txtKeyword.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblStarKeyword
            // 
            this.lblStarKeyword.AutoSize = true;
            this.lblStarKeyword.ForeColor = System.Drawing.Color.Red;
            this.lblStarKeyword.Location = new System.Drawing.Point(24, 112);
            this.lblStarKeyword.Name = "lblStarKeyword";
            this.lblStarKeyword.Size = new System.Drawing.Size(11, 17);
            this.lblStarKeyword.TabIndex = 15;
            this.lblStarKeyword.Text = "*";
            // 
            // lblStarTitle
            // 
            this.lblStarTitle.AutoSize = true;
            this.lblStarTitle.ForeColor = System.Drawing.Color.Red;
            this.lblStarTitle.Location = new System.Drawing.Point(24, 72);
            this.lblStarTitle.Name = "lblStarTitle";
            this.lblStarTitle.Size = new System.Drawing.Size(11, 17);
            this.lblStarTitle.TabIndex = 16;
            this.lblStarTitle.Text = "*";
            // 
            // FrmTaskBase
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(378, 384);
            this.Controls.Add(this.lblTaskName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.picExcute);
            this.Controls.Add(this.pictTitle);
            this.Controls.Add(this.picSetting);
            this.Controls.Add(this.lblKeyword);
            this.Controls.Add(this.txtKeyword);
            this.Controls.Add(this.lblStarKeyword);
            this.Controls.Add(this.lblStarTitle);
            this.Name = "FrmTaskBase";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrmTaskBase_Paint);
            this.Controls.SetChildIndex(this.lblStarTitle, 0);
            this.Controls.SetChildIndex(this.lblStarKeyword, 0);
            this.Controls.SetChildIndex(this.txtKeyword, 0);
            this.Controls.SetChildIndex(this.lblKeyword, 0);
            this.Controls.SetChildIndex(this.picSetting, 0);
            this.Controls.SetChildIndex(this.pictTitle, 0);
            this.Controls.SetChildIndex(this.picExcute, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.lblTaskName, 0);
            this.ResumeLayout(false);

        }
		#endregion

        #region Override
        bool CheckInputName()
        {
            if (CheckInputText(txtName, 4001))
            {
                string strName = txtName.Text.Trim();
                // The trimmed name passes only if it does not end with '=' and contains none of <
                // > & ; # @ ,.
                if (strName[strName.Length - 1] != '=' &&
                    strName.IndexOfAny(new char[] { '<', '>', '&', ';', '#', '@', ',' }) == -1)
                    return true;
            }
            return false;
        }
        protected override bool CheckData()
        {
            // The keyword is validated only when its red star is visible, that is, when the parent
            // resource searches by rule.
            if (CheckInputName() && (!lblStarKeyword.Visible || CheckInputText(txtKeyword, 4002)))
            {
                if (m_Task.IsNameExistInSource(txtName.Text.Trim()))
                    ShowMessage(4004, txtName);
                else if (Encoding.Default.GetByteCount(txtKeyword.Text) > 40)
                    ShowMessage(4007, txtKeyword);
                else
                    return true;
            }
            return false;
        }
        protected override void UpdateData()
        {
            m_Task.TBName = txtName.Text;
            m_Task.KeywordsText = txtKeyword.Text;
            m_Task.Update();
        }
        protected override void ArrangPicBtnH(int nWidth)
        {
            // Spare width is cut into 7 equal steps: 2 before Setting, 1 in each of the 3 gaps,
            // and 2 left on the right. For example, width 378 with four 49-wide buttons gives
            // (378-196)/7 = 26, so the buttons sit at 52, 127, 202 and 277.
            int nStep = (nWidth - picSetting.Width - picExcute.Width - picOK.Width - picCancel.Width) / 7;
            picSetting.Left = nStep * 2;

            picExcute.Left = picSetting.Left + picSetting.Width + nStep;
            picOK.Left = picExcute.Left + picExcute.Width + nStep;
            picCancel.Left = nStep + picOK.Width + picOK.Left;
        }
        #endregion

        #region Static Method
        public static bool ShowSubItem(IDialogInfoOption IDlgInfo, EntityTask task, object OtherData)
        {
            FrmTaskBase NewSubItem = null;
            ExcuteNow = false;
            // Resource types 2 and 4 share the web pages dialog, and 3 opens the site crawl
            // dialog. Any unlisted type opens the search dialog if the parent searches by rule;
            // otherwise a message box is shown and false is returned without opening a dialog.
            switch (task.ResourceType)
            {
                case 2:
                case 4:
                    NewSubItem = new FrmWebPages(IDlgInfo, task);
                    break;
                case 3:
                    NewSubItem = new FrmSiteCrawle(IDlgInfo, task);
                    break;
                case (int)InfoResourceType.Mail:
                    NewSubItem = new FrmTaskMail(IDlgInfo, task);
                    break;
                default:
                    if (task.ParentResource.IsSearchByRule)
                    {
                        NewSubItem = new FrmSearchBase(IDlgInfo, task);
                    }
                    else
                    {
                        MessageBox.Show("未处理!");
                        return false;
                    }
                    break;
            }
            // The as cast yields null when OtherData is not a TreeView.
            NewSubItem.m_SrcDataClass = OtherData as TreeView;
            // The caption is the parent resource name, "_", then the new-task or modify-task
            // label, chosen by task.IsNew.
            NewSubItem.Text = task.ParentResource.TBName + "_" + (IDlgInfo.GetLableText(task.IsNew ? "NewTask" : "ModTask"));
            return (NewSubItem.ShowDialog() == DialogResult.OK);
        }
        #endregion

        #region Event

        private void picExcute_Click(object sender, EventArgs e)
        {
            ExcuteNow = true;
            // Setting DialogResult closes the modal dialog with OK, so ShowSubItem returns true
            // with ExcuteNow set.
            DialogResult = DialogResult.OK;
        }
        private bool TextIsChinese(string strText)
        {
            foreach (char ch in strText)
            {
                // Any character above '~' (0x7E), meaning anything past printable ASCII, counts as
                // a hit.
                if (ch > '~')
                    return true;
            }
            return false;
        }
        private bool m_bIsFirstPaint = true;
        private void FrmTaskBase_Paint(object sender, PaintEventArgs e)
        {
            // Buttons are arranged once, on the first paint, when the form has its final width.
            if (m_bIsFirstPaint)
            {
                m_bIsFirstPaint = false;
                ArrangPicBtnH(Width);
            }
        }
        #endregion

        private void picSetting_Click(object sender, EventArgs e)
        {
            // The second argument is true for mail resources and for resource type 101.
            FrmAutoSetting frm = new FrmAutoSetting(m_IGetInfo, m_Task.ResourceType == (int)InfoResourceType.Mail || m_Task.ResourceType == 101,m_SrcDataClass);
            frm.AutoExecuteSetting = m_Task.TBAutoSearch;
            frm.AutoSaveSetting = m_Task.TBAutoSave;
            frm.AutoDispose = m_Task.TBAutoDispose;
            // The task's auto settings change only if the settings dialog returns OK; Cancel
            // leaves them as they were.
            if (DialogResult.OK == frm.ShowDialog())
            {
                m_Task.TBAutoSearch = frm.AutoExecuteSetting;
                m_Task.TBAutoSave = frm.AutoSaveSetting;
                m_Task.TBAutoDispose = frm.AutoDispose;
            }
        }
        private void pictTitle_Paint(object sender, PaintEventArgs e)
        {
            // Draws the parent resource name at the offsets read from TextPosition, using the font
            // and colour for "CreateTaskPicTitle".
            e.Graphics.DrawString(m_Task.ParentResource.TBName,
                                  m_IGetInfo.GetFont("CreateTaskPicTitle"),
                                  new SolidBrush(m_IGetInfo.GetColor("CreateTaskPicTitle")),
                                  m_TitleFontX, m_TitleFontY);
        }
    }
}
