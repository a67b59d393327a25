/*
 * Dialog that mails the addresses in a list given by the caller, using a sending task chosen from
 * a mail resource, with a title, a body and one or more file paths. The caller's list fills
 * lstMailAddress, the resource's tasks fill combMailAddress, and two picture buttons add paths to
 * comboBox1 and remove them. CheckData requires a task and at least one path before it checks the
 * title, and UpdateData passes everything to FrmMailSend.SendMail. picNewMail creates and edits a
 * new task through FrmTaskBase, reports it through the callback and reloads the task list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SYRAVIO.VALBETOR;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// Summary description for FrmMultiMailSend.
	/// </summary>
	public class FrmMultiMailSend : FrmDlgInfoBase
	{
        private System.Windows.Forms.Label labTitleMail;
        private System.Windows.Forms.Label labSlaveMail;
        private System.Windows.Forms.ComboBox comboBox1;
        protected internal System.Windows.Forms.PictureBox butAddSlave;
        protected internal PictureBox pictureBox1;
        private TextBox txtTitle;
        private TextBox txtContent;
        private Label labToMailList;
        private Label labFromMailList;
        private ComboBox combMailAddress;
        protected internal PictureBox picNewMail;
        private ListBox lstMailAddress;
        private Label labContentMailJob;

        /// <summary>
        /// Source of the task list; picNewMail also uses it as the parent of a new task.
        /// </summary>
        private EntityResource m_ResourceMail;

        /// <summary>
        /// Callback that is told about a task created from this dialog.
        /// </summary>
        private dgtNewTaskAdded m_funNewTaskAdded;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Public so it can be read after the dialog; it is set only when SendMail returns an empty
        /// string.
        /// </summary>
        public bool bSendSuccess = false;
        public FrmMultiMailSend()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();			
		}

        public FrmMultiMailSend(IDialogInfoOption IDlgInfo,
            EntityResource ResourceMail, dgtNewTaskAdded funNewTaskAdded, object MailList)
            : base(IDlgInfo)
        {
            InitializeComponent();

            this.m_ResourceMail = ResourceMail;
            // No ValueMember is set, so SelectedValue later returns the selected task object
            // itself, and UpdateData depends on that.
            this.combMailAddress.DataSource = this.m_ResourceMail.AllTasks;
            this.combMailAddress.DisplayMember = "TBName";

            m_funNewTaskAdded = funNewTaskAdded;

            this.lstMailAddress.DataSource = MailList;
            this.lstMailAddress.DisplayMember = "Mail";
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
            this.labToMailList = new System.Windows.Forms.Label();
            this.labFromMailList = new System.Windows.Forms.Label();
            this.labTitleMail = new System.Windows.Forms.Label();
            this.labContentMailJob = new System.Windows.Forms.Label();
            this.labSlaveMail = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.txtContent = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.butAddSlave = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.combMailAddress = new System.Windows.Forms.ComboBox();
            this.picNewMail = new System.Windows.Forms.PictureBox();
            this.lstMailAddress = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(264, 480);
            this.picCancel.Name = "picCancel";
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(96, 480);
            this.picOK.Name = "picOK";
            // 
            // labToMailList
            // 
            this.labToMailList.AutoSize = true;
            this.labToMailList.Location = new System.Drawing.Point(16, 24);
            this.labToMailList.Name = "labToMailList";
            this.labToMailList.Size = new System.Drawing.Size(0, 17);
            this.labToMailList.TabIndex = 11;
            // 
            // labFromMailList
            // 
            this.labFromMailList.AutoSize = true;
            this.labFromMailList.Location = new System.Drawing.Point(16, 136);
            this.labFromMailList.Name = "labFromMailList";
            this.labFromMailList.Size = new System.Drawing.Size(0, 17);
            this.labFromMailList.TabIndex = 11;
            // 
            // labTitleMail
            // 
            this.labTitleMail.AutoSize = true;
            this.labTitleMail.Location = new System.Drawing.Point(16, 168);
            this.labTitleMail.Name = "labTitleMail";
            this.labTitleMail.Size = new System.Drawing.Size(0, 17);
            this.labTitleMail.TabIndex = 11;
            // 
            // labContentMailJob
            // 
            this.labContentMailJob.AutoSize = true;
            this.labContentMailJob.Location = new System.Drawing.Point(16, 216);
            this.labContentMailJob.Name = "labContentMailJob";
            this.labContentMailJob.Size = new System.Drawing.Size(0, 17);
            this.labContentMailJob.TabIndex = 11;
            // 
            // labSlaveMail
            // 
            this.labSlaveMail.AutoSize = true;
            this.labSlaveMail.Location = new System.Drawing.Point(24, 392);
            this.labSlaveMail.Name = "labSlaveMail";
            this.labSlaveMail.Size = new System.Drawing.Size(0, 17);
            this.labSlaveMail.TabIndex = 11;
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(80, 168);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(320, 21);
            this.txtTitle.TabIndex = 12;
            this.txtTitle.Text = "应聘";
            this.txtTitle.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // txtContent
            // 
            this.txtContent.Location = new System.Drawing.Point(80, 200);
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.Size = new System.Drawing.Size(320, 176);
            this.txtContent.TabIndex = 12;
            this.txtContent.Text = "";
            this.txtContent.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(80, 392);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(320, 20);
            this.comboBox1.TabIndex = 13;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // butAddSlave
            // 
            this.butAddSlave.Location = new System.Drawing.Point(288, 424);
            this.butAddSlave.Name = "butAddSlave";
            this.butAddSlave.Size = new System.Drawing.Size(40, 24);
            this.butAddSlave.TabIndex = 11;
            this.butAddSlave.TabStop = false;
            this.butAddSlave.Tag = "btn1Add";
            this.butAddSlave.Click += new System.EventHandler(this.butAddSlave_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(352, 424);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(40, 24);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Tag = "btn1Del";
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // combMailAddress
            // 
            this.combMailAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combMailAddress.Location = new System.Drawing.Point(80, 136);
            this.combMailAddress.Name = "combMailAddress";
            this.combMailAddress.Size = new System.Drawing.Size(264, 20);
            this.combMailAddress.TabIndex = 14;
            // 
            // picNewMail
            // 
            this.picNewMail.Location = new System.Drawing.Point(352, 136);
            this.picNewMail.Name = "picNewMail";
            this.picNewMail.Size = new System.Drawing.Size(40, 24);
            this.picNewMail.TabIndex = 15;
            this.picNewMail.TabStop = false;
            this.picNewMail.Tag = "btn1NewMail";
            this.picNewMail.Click += new System.EventHandler(this.picNewMail_Click);
            // 
            // lstMailAddress
            // 
            this.lstMailAddress.ItemHeight = 12;
            this.lstMailAddress.Location = new System.Drawing.Point(80, 16);
            this.lstMailAddress.Name = "lstMailAddress";
            this.lstMailAddress.Size = new System.Drawing.Size(312, 112);
            this.lstMailAddress.TabIndex = 16;
            // 
            // FrmMultiMailSend
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(426, 528);
            this.Controls.Add(this.lstMailAddress);
            this.Controls.Add(this.picNewMail);
            this.Controls.Add(this.combMailAddress);
            this.Controls.Add(this.butAddSlave);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.labToMailList);
            this.Controls.Add(this.labFromMailList);
            this.Controls.Add(this.labTitleMail);
            this.Controls.Add(this.labContentMailJob);
            this.Controls.Add(this.labSlaveMail);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.txtContent);
            this.Controls.Add(this.pictureBox1);
            this.Name = "FrmMultiMailSend";
            this.Text = "";
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.txtContent, 0);
            this.Controls.SetChildIndex(this.txtTitle, 0);
            this.Controls.SetChildIndex(this.labSlaveMail, 0);
            this.Controls.SetChildIndex(this.labContentMailJob, 0);
            this.Controls.SetChildIndex(this.labTitleMail, 0);
            this.Controls.SetChildIndex(this.labFromMailList, 0);
            this.Controls.SetChildIndex(this.labToMailList, 0);
            this.Controls.SetChildIndex(this.comboBox1, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.butAddSlave, 0);
            this.Controls.SetChildIndex(this.combMailAddress, 0);
            this.Controls.SetChildIndex(this.picNewMail, 0);
            this.Controls.SetChildIndex(this.lstMailAddress, 0);
            this.ResumeLayout(false);

		}
        #endregion

        protected override bool CheckData()
        {
            // The checks run in order: a task must exist, at least one file path must have been
            // added, and only then is the title tested. The first failure shows its message for
            // that control and stops.
            if (this.combMailAddress.Items.Count == 0)
            {
                this.ShowMessage(-7020, this.combMailAddress);
                return false;
            }
            else if (this.comboBox1.Items.Count == 0)
            {
                this.ShowMessage(-7021, this.comboBox1);
                return false;
            }
            else
                return this.CheckInputText(this.txtTitle, 4001);

        }

        protected override void UpdateData()
        {

            // The "as" cast yields null if the selected item is not a TaskObject. The addresses
            // and the file paths are each turned into string arrays by the same helper.
            string ret = FrmMailSend.SendMail(this.combMailAddress.SelectedValue as TaskObject,
                this.txtTitle.Text, this.txtContent.Text, FrmMailSend.GetStringArrayFromCombox(this.lstMailAddress),
                FrmMailSend.GetStringArrayFromCombox(this.comboBox1));

            // An empty string from SendMail means success; any other text is shown to the user and
            // bSendSuccess stays false.
            if (ret != "")
                m_IGetInfo.MessageBox.ShowMessage(ret);
            else
                this.bSendSuccess = true;
        }

        private void butAddSlave_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog openFile = new OpenFileDialog();

            if (openFile.ShowDialog() == DialogResult.OK)
            {
                // Selecting the new last item fires SelectedIndexChanged, which enables the remove
                // button.
                comboBox1.Items.Add(openFile.FileName);
                comboBox1.SelectedIndex = comboBox1.Items.Count - 1;
            }
        }

        private void pictureBox1_Click(object sender, System.EventArgs e)
        {
            if (this.comboBox1.SelectedIndex > -1)
            {
                this.comboBox1.Items.RemoveAt(this.comboBox1.SelectedIndex);
                // Moves the selection to the new last item. With three items and index 0 removed,
                // index 1 is selected; removing the only item sets -1, which disables the remove
                // button.
                this.comboBox1.SelectedIndex = this.comboBox1.Items.Count - 1;
            }
        }

        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.pictureBox1.Enabled = (this.comboBox1.SelectedIndex != -1);
        }

        private void picNewMail_Click(object sender, EventArgs e)
        {
            TaskObject objTask = TaskObject.GetNewTask(m_ResourceMail, null);

            // Goes on only when the edit dialog for the new task returns true.
            if (FrmTaskBase.ShowSubItem(this.m_IGetInfo, objTask, null))
            {
                this.m_funNewTaskAdded(FrmTaskBase.ExcuteNow, objTask);

                // Clearing DataSource before assigning it again makes the combo box reload
                // AllTasks, because assigning the same list object would not rebind; DisplayMember
                // is then set again.
                this.combMailAddress.DataSource = null;
                this.combMailAddress.DataSource = this.m_ResourceMail.AllTasks;
                this.combMailAddress.DisplayMember = "TBName";
            }
        }
    }
}
