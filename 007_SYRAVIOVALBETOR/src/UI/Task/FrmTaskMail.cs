/*
 * A dialog that configures a mail-monitoring task: the user enters POP3 and SMTP hosts and ports,
 * a login and a sender name, tests them, and saves them into the task's condition string.
 * UpdateData writes six separately encrypted comma-joined fields, the last being
 * "pop3port|smtpport". FrmTaskMail_Load and GetMailContent split the same layout back apart. The
 * isValidate flag is set by a successful test or by loading a stored task, and cleared by edits to
 * most fields; CheckData refuses to save while it is false. ValidateMailbox checks a login over
 * raw POP3, and GetMailContent fetches messages, stores new ones with their attachments, and can
 * empty the mailbox.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.GeneralBase;
using System.Data;
using System.Net.Sockets;
using System.Text;
using System.IO;
using SYRAVIO.VALBETOR.UI.Mail;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.Setting;
using OpenPOP.POP3;
using OpenPOP.MIMEParser;

namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// Relies on FrmTaskBase for m_Task, m_IGetInfo, txtName and the CheckInputText/CheckInputInt
	/// helpers, which show a message id and return false on bad input.
	/// </summary>
	public class FrmTaskMail : FrmTaskBase
	{
		private System.Windows.Forms.GroupBox grpServer;
		private System.Windows.Forms.ComboBox mailAdd;
		private System.Windows.Forms.TextBox txtPoP3;
		private System.Windows.Forms.Label labPop3;
		private System.Windows.Forms.Label labSMTP;
		private System.Windows.Forms.TextBox txtSMTP;
		private System.Windows.Forms.TextBox txtPop3DK;
		private System.Windows.Forms.TextBox txtSmtpDK;
		private System.Windows.Forms.GroupBox grpUserInfo;
		private System.Windows.Forms.Label labMailNameTit;
		private System.Windows.Forms.Label labMailPass;
		private System.Windows.Forms.TextBox txtPass;
		private System.Windows.Forms.Label labMaliName;
		private System.Windows.Forms.TextBox txtSendUser;
		private System.Windows.Forms.Label labSendName;
		private System.Windows.Forms.Label labMailPassTit;
		private System.Windows.Forms.Label labSendNameTit;
		private System.Windows.Forms.Label lblPop3DK;
		private System.Windows.Forms.Label lblMailOtherInfo;
		private PictureBox picTestmail;
		private Label lblMailServer;
		private CheckBox cheDelete;
		private Label lblSMTPDK;
		private TextBox txtUserName;

		/// <summary>
		/// True only after a passing test of the current values or after loading a stored task.
		/// txtSendUser has no TextChanged handler, so editing it does not clear this flag.
		/// </summary>
		private bool isValidate;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Filled by GetMailList in FrmTaskMail_Load. Each entry is a '|'-separated string whose
		/// fields 1 to 4 are read as POP3 host, SMTP host, POP3 port and SMTP port.
		/// </summary>
		private ArrayList m_MailServers = new ArrayList();

		public FrmTaskMail() {
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		public FrmTaskMail(IDialogInfoOption IDlgInfo,EntityTask task):base(IDlgInfo,task) {
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.cheDelete = new System.Windows.Forms.CheckBox();
            this.grpServer = new System.Windows.Forms.GroupBox();
            this.lblMailServer = new System.Windows.Forms.Label();
            this.lblMailOtherInfo = new System.Windows.Forms.Label();
            this.mailAdd = new System.Windows.Forms.ComboBox();
            this.txtPoP3 = new System.Windows.Forms.TextBox();
            this.labPop3 = new System.Windows.Forms.Label();
            this.labSMTP = new System.Windows.Forms.Label();
            this.txtSMTP = new System.Windows.Forms.TextBox();
            this.lblPop3DK = new System.Windows.Forms.Label();
            this.lblSMTPDK = new System.Windows.Forms.Label();
            this.txtPop3DK = new System.Windows.Forms.TextBox();
            this.txtSmtpDK = new System.Windows.Forms.TextBox();
            this.grpUserInfo = new System.Windows.Forms.GroupBox();
            this.picTestmail = new System.Windows.Forms.PictureBox();
            this.labMailNameTit = new System.Windows.Forms.Label();
            this.labMailPass = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.labMaliName = new System.Windows.Forms.Label();
            this.txtSendUser = new System.Windows.Forms.TextBox();
            this.labSendName = new System.Windows.Forms.Label();
            this.labMailPassTit = new System.Windows.Forms.Label();
            this.labSendNameTit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picExcute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSetting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).BeginInit();
            this.grpServer.SuspendLayout();
            this.grpUserInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTestmail)).BeginInit();
            this.SuspendLayout();
            // 
            // txtName
            // 
            this.txtName.Size = new System.Drawing.Size(216, 21);
            this.txtName.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // picExcute
            // 
            this.picExcute.Location = new System.Drawing.Point(160, 384);
            // 
            // picSetting
            // 
            this.picSetting.Location = new System.Drawing.Point(74, 384);
            // 
            // lblKeyword
            // 
            this.lblKeyword.Location = new System.Drawing.Point(160, 40);
            this.lblKeyword.Visible = false;
            // 
            // txtKeyword
            // 
            this.txtKeyword.Location = new System.Drawing.Point(224, 40);
            this.txtKeyword.Visible = false;
            this.txtKeyword.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblStarKeyword
            // 
            this.lblStarKeyword.Location = new System.Drawing.Point(152, 40);
            this.lblStarKeyword.Visible = false;
            // 
            // picCancel
            // 
            this.picCancel.Location = new System.Drawing.Point(332, 384);
            // 
            // picOK
            // 
            this.picOK.Location = new System.Drawing.Point(246, 384);
            // 
            // cheDelete
            // 
            this.cheDelete.Location = new System.Drawing.Point(320, 72);
            this.cheDelete.Name = "cheDelete";
            this.cheDelete.Size = new System.Drawing.Size(120, 24);
            this.cheDelete.TabIndex = 20;
            // 
            // grpServer
            // 
            this.grpServer.Controls.Add(this.lblMailServer);
            this.grpServer.Controls.Add(this.lblMailOtherInfo);
            this.grpServer.Controls.Add(this.mailAdd);
            this.grpServer.Controls.Add(this.txtPoP3);
            this.grpServer.Controls.Add(this.labPop3);
            this.grpServer.Controls.Add(this.labSMTP);
            this.grpServer.Controls.Add(this.txtSMTP);
            this.grpServer.Controls.Add(this.lblPop3DK);
            this.grpServer.Controls.Add(this.lblSMTPDK);
            this.grpServer.Controls.Add(this.txtPop3DK);
            this.grpServer.Controls.Add(this.txtSmtpDK);
            this.grpServer.Location = new System.Drawing.Point(21, 104);
            this.grpServer.Name = "grpServer";
            this.grpServer.Size = new System.Drawing.Size(411, 120);
            this.grpServer.TabIndex = 19;
            this.grpServer.TabStop = false;
            this.grpServer.Text = "邮箱服务器信息";
            // 
            // lblMailServer
            // 
            this.lblMailServer.AutoSize = true;
            this.lblMailServer.Location = new System.Drawing.Point(16, 24);
            this.lblMailServer.Name = "lblMailServer";
            this.lblMailServer.Size = new System.Drawing.Size(0, 12);
            this.lblMailServer.TabIndex = 7;
            // 
            // lblMailOtherInfo
            // 
            this.lblMailOtherInfo.AutoSize = true;
            this.lblMailOtherInfo.ForeColor = System.Drawing.Color.Red;
            this.lblMailOtherInfo.Location = new System.Drawing.Point(248, 24);
            this.lblMailOtherInfo.Name = "lblMailOtherInfo";
            this.lblMailOtherInfo.Size = new System.Drawing.Size(29, 12);
            this.lblMailOtherInfo.TabIndex = 6;
            this.lblMailOtherInfo.Text = "其他";
            // 
            // mailAdd
            // 
            this.mailAdd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mailAdd.Location = new System.Drawing.Point(96, 24);
            this.mailAdd.Name = "mailAdd";
            this.mailAdd.Size = new System.Drawing.Size(144, 20);
            this.mailAdd.TabIndex = 4;
            this.mailAdd.SelectedIndexChanged += new System.EventHandler(this.mailAdd_SelectedIndexChanged);
            // 
            // txtPoP3
            // 
            this.txtPoP3.Location = new System.Drawing.Point(120, 56);
            this.txtPoP3.Name = "txtPoP3";
            this.txtPoP3.Size = new System.Drawing.Size(176, 21);
            this.txtPoP3.TabIndex = 1;
            this.txtPoP3.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.txtPoP3.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // labPop3
            // 
            this.labPop3.AutoSize = true;
            this.labPop3.Location = new System.Drawing.Point(16, 61);
            this.labPop3.Name = "labPop3";
            this.labPop3.Size = new System.Drawing.Size(101, 12);
            this.labPop3.TabIndex = 0;
            this.labPop3.Text = "收邮件地址(POP3)";
            // 
            // labSMTP
            // 
            this.labSMTP.AutoSize = true;
            this.labSMTP.Location = new System.Drawing.Point(16, 93);
            this.labSMTP.Name = "labSMTP";
            this.labSMTP.Size = new System.Drawing.Size(101, 12);
            this.labSMTP.TabIndex = 0;
            this.labSMTP.Text = "发邮件地址(SMTP)";
            // 
            // txtSMTP
            // 
            this.txtSMTP.Location = new System.Drawing.Point(120, 88);
            this.txtSMTP.Name = "txtSMTP";
            this.txtSMTP.Size = new System.Drawing.Size(176, 21);
            this.txtSMTP.TabIndex = 1;
            this.txtSMTP.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.txtSMTP.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // lblPop3DK
            // 
            this.lblPop3DK.AutoSize = true;
            this.lblPop3DK.Location = new System.Drawing.Point(304, 60);
            this.lblPop3DK.Name = "lblPop3DK";
            this.lblPop3DK.Size = new System.Drawing.Size(29, 12);
            this.lblPop3DK.TabIndex = 0;
            this.lblPop3DK.Text = "端口";
            // 
            // lblSMTPDK
            // 
            this.lblSMTPDK.AutoSize = true;
            this.lblSMTPDK.Location = new System.Drawing.Point(304, 96);
            this.lblSMTPDK.Name = "lblSMTPDK";
            this.lblSMTPDK.Size = new System.Drawing.Size(29, 12);
            this.lblSMTPDK.TabIndex = 0;
            this.lblSMTPDK.Text = "端口";
            // 
            // txtPop3DK
            // 
            this.txtPop3DK.Location = new System.Drawing.Point(336, 55);
            this.txtPop3DK.Name = "txtPop3DK";
            this.txtPop3DK.Size = new System.Drawing.Size(48, 21);
            this.txtPop3DK.TabIndex = 1;
            this.txtPop3DK.Text = "110";
            this.txtPop3DK.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.txtPop3DK.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // txtSmtpDK
            // 
            this.txtSmtpDK.Location = new System.Drawing.Point(336, 88);
            this.txtSmtpDK.Name = "txtSmtpDK";
            this.txtSmtpDK.Size = new System.Drawing.Size(48, 21);
            this.txtSmtpDK.TabIndex = 1;
            this.txtSmtpDK.Text = "25";
            this.txtSmtpDK.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.txtSmtpDK.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // grpUserInfo
            // 
            this.grpUserInfo.Controls.Add(this.picTestmail);
            this.grpUserInfo.Controls.Add(this.labMailNameTit);
            this.grpUserInfo.Controls.Add(this.labMailPass);
            this.grpUserInfo.Controls.Add(this.txtUserName);
            this.grpUserInfo.Controls.Add(this.txtPass);
            this.grpUserInfo.Controls.Add(this.labMaliName);
            this.grpUserInfo.Controls.Add(this.txtSendUser);
            this.grpUserInfo.Controls.Add(this.labSendName);
            this.grpUserInfo.Controls.Add(this.labMailPassTit);
            this.grpUserInfo.Location = new System.Drawing.Point(21, 232);
            this.grpUserInfo.Name = "grpUserInfo";
            this.grpUserInfo.Size = new System.Drawing.Size(411, 128);
            this.grpUserInfo.TabIndex = 18;
            this.grpUserInfo.TabStop = false;
            this.grpUserInfo.Text = "用户信息";
            // 
            // picTestmail
            // 
            this.picTestmail.Location = new System.Drawing.Point(256, 94);
            this.picTestmail.Name = "picTestmail";
            this.picTestmail.Size = new System.Drawing.Size(48, 24);
            this.picTestmail.TabIndex = 22;
            this.picTestmail.TabStop = false;
            this.picTestmail.Tag = "btn2TestMail";
            this.picTestmail.Click += new System.EventHandler(this.butTestMail_Click);
            // 
            // labMailNameTit
            // 
            this.labMailNameTit.AutoSize = true;
            this.labMailNameTit.ForeColor = System.Drawing.Color.Red;
            this.labMailNameTit.Location = new System.Drawing.Point(232, 32);
            this.labMailNameTit.Name = "labMailNameTit";
            this.labMailNameTit.Size = new System.Drawing.Size(167, 12);
            this.labMailNameTit.TabIndex = 2;
            this.labMailNameTit.Text = "*(您要监测邮箱的登录用户名)";
            // 
            // labMailPass
            // 
            this.labMailPass.AutoSize = true;
            this.labMailPass.Location = new System.Drawing.Point(16, 64);
            this.labMailPass.Name = "labMailPass";
            this.labMailPass.Size = new System.Drawing.Size(53, 12);
            this.labMailPass.TabIndex = 0;
            this.labMailPass.Text = "邮箱密码";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(80, 27);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(144, 21);
            this.txtUserName.TabIndex = 1;
            this.txtUserName.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.txtUserName.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // txtPass
            // 
            this.txtPass.Location = new System.Drawing.Point(80, 63);
            this.txtPass.Name = "txtPass";
            this.txtPass.PasswordChar = '*';
            this.txtPass.Size = new System.Drawing.Size(144, 21);
            this.txtPass.TabIndex = 1;
            this.txtPass.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.txtPass.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // labMaliName
            // 
            this.labMaliName.AutoSize = true;
            this.labMaliName.Location = new System.Drawing.Point(8, 32);
            this.labMaliName.Name = "labMaliName";
            this.labMaliName.Size = new System.Drawing.Size(65, 12);
            this.labMaliName.TabIndex = 0;
            this.labMaliName.Text = "邮箱用户名";
            // 
            // txtSendUser
            // 
            this.txtSendUser.Location = new System.Drawing.Point(80, 96);
            this.txtSendUser.Name = "txtSendUser";
            this.txtSendUser.Size = new System.Drawing.Size(144, 21);
            this.txtSendUser.TabIndex = 1;
            this.txtSendUser.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // labSendName
            // 
            this.labSendName.AutoSize = true;
            this.labSendName.Location = new System.Drawing.Point(8, 96);
            this.labSendName.Name = "labSendName";
            this.labSendName.Size = new System.Drawing.Size(65, 12);
            this.labSendName.TabIndex = 0;
            this.labSendName.Text = "发件用户名";
            // 
            // labMailPassTit
            // 
            this.labMailPassTit.AutoSize = true;
            this.labMailPassTit.ForeColor = System.Drawing.Color.Red;
            this.labMailPassTit.Location = new System.Drawing.Point(232, 64);
            this.labMailPassTit.Name = "labMailPassTit";
            this.labMailPassTit.Size = new System.Drawing.Size(155, 12);
            this.labMailPassTit.TabIndex = 2;
            this.labMailPassTit.Text = "*(您要监测邮箱的登录密码)";
            // 
            // labSendNameTit
            // 
            this.labSendNameTit.Location = new System.Drawing.Point(0, 0);
            this.labSendNameTit.Name = "labSendNameTit";
            this.labSendNameTit.Size = new System.Drawing.Size(100, 23);
            this.labSendNameTit.TabIndex = 0;
            // 
            // FrmTaskMail
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(450, 424);
            this.Controls.Add(this.grpServer);
            this.Controls.Add(this.grpUserInfo);
            this.Controls.Add(this.cheDelete);
            this.Name = "FrmTaskMail";
            this.Load += new System.EventHandler(this.FrmTaskMail_Load);
            this.TextChanged += new System.EventHandler(this.txtMail_TextChanged);
            this.Controls.SetChildIndex(this.cheDelete, 0);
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
            this.Controls.SetChildIndex(this.grpUserInfo, 0);
            this.Controls.SetChildIndex(this.grpServer, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picExcute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picSetting)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picOK)).EndInit();
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            this.grpUserInfo.ResumeLayout(false);
            this.grpUserInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTestmail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #region 数据对话框格式化

		/// <summary>
		/// The validation flag is checked before the field checks, so an untested setup shows -7010
		/// and stops. After that, &amp;&amp; stops at the first failing check, and each check shows
		/// its own message id.
		/// </summary>
		protected override bool CheckData() {
			if(!isValidate) {
				m_IGetInfo.MessageBox.ShowMessage(-7010);
				return false;
			}
			return base.CheckData() && base.CheckInputText(txtPoP3,-7001) && base.CheckInputInt(txtPop3DK,-7005) && base.CheckInputText(txtSMTP,-7002)
				&& base.CheckInputInt(txtSmtpDK,-7006) && base.CheckInputText(txtUserName,-7003) && base.CheckInputText(txtPass,-7004);
		}

		protected override void UpdateData() {
			
			m_Task.TBName = txtName.Text;

			// Each part is encrypted on its own and then joined with ','. Both readers split on
			// ',' before untie, so this order fixes field indexes 0 to 5.
			string serverAdd = EntityEmail.encrypt(txtPoP3.Text.Trim());
			string serverTo = EntityEmail.encrypt(txtSMTP.Text.Trim());
			string user = EntityEmail.encrypt(txtUserName.Text.Trim());
			string pass = EntityEmail.encrypt(txtPass.Text.Trim());
			string sendUser = EntityEmail.encrypt(txtSendUser.Text.Trim());
			//POP3 端口号和SMTP端口号 的集合
			string popAndSmtpDK = EntityEmail.encrypt(txtPop3DK.Text.Trim() + "|" + txtSmtpDK.Text.Trim());

			// Stored as the text of the bool, and read back with Convert.ToBoolean in the load
			// handler and GetMailContent.
			m_Task.TBAutoDispose = cheDelete.Checked.ToString();
			// Layout: pop3, smtp, user, password, sender, ports; for example, ports 110 and 25
			// give a sixth field that unties to "110|25".
			m_Task.TBCondition = serverAdd + "," + serverTo + "," + user + "," + pass + "," + sendUser + "," + popAndSmtpDK;
			m_Task.Update();
		}
        #endregion

		/// <summary>
		/// Runs the same field checks as CheckData, then tries the POP3 login. Only when that
		/// returns 0 does it build the SMTP object, and isValidate is set only if that construction
		/// does not throw.
		/// </summary>
		private void butTestMail_Click(object sender,System.EventArgs e) {
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			if(base.CheckInputText(txtPoP3,-7001) 
				&& base.CheckInputInt(txtPop3DK,-7005) 
				&& base.CheckInputText(txtSMTP,-7002)
				&& base.CheckInputInt(txtSmtpDK,-7006) 
				&& base.CheckInputText(txtUserName,-7003) 
				&& base.CheckInputText(txtPass,-7004)) {

				// Every code ValidateMailbox can return is matched below, so this starting value
				// is always replaced.
				int msgID = -1;
				//PopServer, UserID, PasswordID
				switch(ValidateMailbox(txtPoP3.Text,txtUserName.Text,txtPass.Text,Convert.ToInt32(txtPop3DK.Text.Trim()))) {
					case 0:
						try {
							KSN_Smtp ksn;
							// With the download setting enabled, AddressPortNo is passed as an
							// extra first argument. Any exception from either constructor maps to
							// -7011.
							if(Schedule.m_AllSetting.m_DownloadSetting.Enable) {
								ksn=new KSN_Smtp(Schedule.m_AllSetting.m_DownloadSetting.AddressPortNo,txtSMTP.Text.Trim(),Convert.ToInt32(txtSmtpDK.Text.Trim()));
							} else {
								ksn=new KSN_Smtp(txtSMTP.Text.Trim(),Convert.ToInt32(txtSmtpDK.Text.Trim()));
							}
							msgID = 7010;
							isValidate = true;
						} 
						catch{
							msgID = -7011;
						}
						break;
					case -1:
						msgID = -7012;
						break;
					case -2:
						msgID = -7013;
						break;
					case -3:
						msgID = -7014;
						break;
					case -4://连接Pop3服务器失败
						msgID = -7015;
						break;
				}
				m_IGetInfo.MessageBox.ShowMessage(msgID);
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Shared by the host, port, user and password boxes and the form's own TextChanged. Any
		/// change forces a new test before CheckData will accept.
		/// </summary>
		private void txtMail_TextChanged(object sender, System.EventArgs e) {
			isValidate = false;
		}
		#endregion
		
		/// <summary>
		/// Index 0 is skipped, so picking the first item keeps the typed values. For example, an
		/// entry "x|pop.host|smtp.host|995|465" fills the four boxes, and each assignment clears
		/// isValidate through txtMail_TextChanged.
		/// </summary>
		private void mailAdd_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(this.mailAdd.SelectedIndex > 0) {
				txtPoP3.Text = m_MailServers[this.mailAdd.SelectedIndex].ToString().Split('|')[1];
				txtSMTP.Text = m_MailServers[this.mailAdd.SelectedIndex].ToString().Split('|')[2];

				txtPop3DK.Text = m_MailServers[this.mailAdd.SelectedIndex].ToString().Split('|')[3];
				txtSmtpDK.Text = m_MailServers[this.mailAdd.SelectedIndex].ToString().Split('|')[4];
			}
		}

		/// <summary>
		/// GetMailList fills m_MailServers together with the list it returns, so combo indexes line
		/// up with m_MailServers entries.
		/// </summary>
		private void FrmTaskMail_Load(object sender, System.EventArgs e) {
			// GetMailList fills m_MailServers alongside the list it returns, so combo indices line up with
			// m_MailServers entries.
			mailAdd.DataSource = Schedule.m_AllSetting.GetMailList(m_MailServers);
			
			// Reverses UpdateData: fields 0 to 4 are untied directly, and field 5 is untied and
			// split on '|' into the two ports.
			if(!m_Task.IsNew) {
				string[] strs = m_Task.TBCondition.Split(',');
				txtPoP3.Text = EntityEmail.untie(strs[0]);
				txtSMTP.Text = EntityEmail.untie(strs[1]);
				txtUserName.Text = EntityEmail.untie(strs[2]);
				txtPass.Text = EntityEmail.untie(strs[3]);
				txtSendUser.Text = EntityEmail.untie(strs[4]);

				txtPop3DK.Text = EntityEmail.untie(strs[5]).Split('|')[0];
				txtSmtpDK.Text = EntityEmail.untie(strs[5]).Split('|')[1];
				cheDelete.Checked = Convert.ToBoolean(m_Task.TBAutoDispose);
				
				// This must come after the assignments above: each one fires txtMail_TextChanged,
				// which would otherwise leave the flag false.
				isValidate = true;
			}
		}
        
		/// <summary>
		/// 验证邮箱能否登录成功
		/// </summary>
		/// <param name="serverAdd">服务器地址</param>
		/// <param name="user">用户</param>
		/// <param name="pass">密码</param>
		/// <returns>0:成功 -1:连接服务器错误 -2:用户无效 -3:密码无效 -4:连接Pop3服务器失败</returns>
		public static int ValidateMailbox(string serverAdd,string user,string pass,int dk) {
			// Each reply must begin with "+OK", because IndexOf must be 0. For example, a greeting
			// "-ERR busy" returns -1, and "-ERR no user" after USER returns -2. A failed connect
			// or any exception during the exchange returns -4.
			int iRetVal=0;
			TcpClient oPOP;

			NetworkStream m_ioStream;
			StreamReader m_oReader;
			string reply,command,userReply,passReply,quitReply;

            string separator="\r\n";
            if(Schedule.m_AllSetting.m_DownloadSetting.Enable) {
                // Only the host part of AddressPortNo is used; "relay:8080" becomes "relay", and
                // port 23 is used regardless.
                try{oPOP=new TcpClient(Schedule.m_AllSetting.m_DownloadSetting.AddressPortNo.Split(':')[0],23);} catch {return -4;}
                try {
                    m_ioStream   = oPOP.GetStream();  
                    m_oReader    = new StreamReader(m_ioStream);
                    reply=m_oReader.ReadLine();
                    // Asks the relay to open serverAdd on port dk; for example, "o pop.host 110"
                    // followed by CRLF.
                    command="o "+serverAdd+" "+dk+separator;
                    Byte[] send = Encoding.ASCII.GetBytes(command.ToCharArray());
                    m_ioStream.Write(send,0,send.Length);
                    // Three lines are read and only the third is checked, so this path needs
                    // exactly two relay lines before the POP3 greeting.
                    reply=m_oReader.ReadLine();reply=m_oReader.ReadLine();reply=m_oReader.ReadLine();
                    // A null line means the stream ended before a greeting arrived.
                    if(reply==null)return -4;
                    if(reply.IndexOf("+OK")!=0){				
                        return -1;
                    }	
                    command="USER "+user+separator;
                    send = Encoding.ASCII.GetBytes(command.ToCharArray());
                    m_ioStream.Write(send,0,send.Length);

                    userReply=m_oReader.ReadLine();
                    // If the server closes here, userReply is null and IndexOf throws; the catch
                    // then turns that into -4.
                    if(userReply.IndexOf("+OK")!=0) {				
                        return -2;
                    }	
                    command="PASS "+pass+separator;
                    send = Encoding.ASCII.GetBytes(command.ToCharArray());
                    m_ioStream.Write(send,0,send.Length);
                    passReply=m_oReader.ReadLine();
                    if(passReply.IndexOf("+OK")!=0) {				
                        return -3;
                    }
                    // The QUIT reply is read but not checked, because the login has already passed
                    // and iRetVal stays 0.
                    command="QUIT"+separator;
                    send = Encoding.ASCII.GetBytes(command.ToCharArray());
                    m_ioStream.Write(send,0,send.Length);
                    quitReply=m_oReader.ReadLine();
                    m_ioStream.Close();
                    m_oReader.Close();
                } catch(Exception) {
                    // The dialog broke off, so the mailbox is not known to be valid.
                    iRetVal=-4;
                }
            } else {
			    // The direct path has the same dialog as above, but without the relay's open
			    // command or its extra lines.
			    try{oPOP=new TcpClient(serverAdd,dk);} catch {return -4;}
			    try {
				    m_ioStream   = oPOP.GetStream();  
				    m_oReader    = new StreamReader(m_ioStream);
                    reply=m_oReader.ReadLine();
                    if(reply==null)return -4;
					if(reply.IndexOf("+OK")!=0){				
						return -1;
					}	
					command="USER "+user+separator;
					Byte[] send = Encoding.ASCII.GetBytes(command.ToCharArray());
					m_ioStream.Write(send,0,send.Length);

					userReply=m_oReader.ReadLine();
					if(userReply.IndexOf("+OK")!=0) {				
						return -2;
					}	
					command="PASS "+pass+separator;
					send = Encoding.ASCII.GetBytes(command.ToCharArray());
					m_ioStream.Write(send,0,send.Length);
					passReply=m_oReader.ReadLine();
					if(passReply.IndexOf("+OK")!=0) {				
						return -3;
					}
					command="QUIT"+separator;
					send = Encoding.ASCII.GetBytes(command.ToCharArray());
					m_ioStream.Write(send,0,send.Length);
					quitReply=m_oReader.ReadLine();
					m_ioStream.Close();
					m_oReader.Close();
			    } catch(Exception) {
					// The dialog broke off, so the mailbox is not known to be valid.
					iRetVal=-4;
				}
			}
			return iRetVal;
		}

		/// <summary>
		/// 得到新的邮件内容，并将该任务生成的S邮件实例写入到数据库中，同时下载邮件的附件
		/// </summary>
		/// <param name="task">当前任务实例</param>
		public static void GetMailContent(EntityTask task, EntityEmail.IMailProgress imp, EntityEmail.DelIsStop dis) {
			// Reads fields 0, 2, 3 and 5 of the layout written by UpdateData.
			string config=task.TBCondition;
			// Field 0 is the POP3 server that was entered in txtPoP3.
			string popServer=EntityEmail.untie(config.Split(',')[0]);
			string username = EntityEmail.untie(config.Split(',')[2]);
            string password = EntityEmail.untie(config.Split(',')[3]);
            string communicationPort="110";
            // A condition without exactly six fields falls back to port 110.
            if(task.TBCondition.Split(',').Length==6)
                communicationPort=EntityEmail.untie(config.Split(',')[5]).Split('|')[0];
            
            POPClient popClient = new POPClient();
            popClient.Disconnect();
			// Connect to the server
            try{ 
                // The relay path passes the credentials to Connect itself; the direct path
                // authenticates separately. Any failure returns silently with no progress calls.
                if(Schedule.m_AllSetting.m_DownloadSetting.Enable) {
                    popClient.Connect(Schedule.m_AllSetting.m_DownloadSetting.AddressPortNo, popServer, Convert.ToInt32(communicationPort), username, password);
                } else {
                    popClient.Connect(popServer, Convert.ToInt32(communicationPort));
                    popClient.Authenticate(username, password);
                }
            } catch(Exception) {
                return;
            }
            int messageCount=popClient.GetMessageCount();
            // Announces messageCount+1 steps, which are matched by one -1 step per message plus
            // one at the end. For example, 3 messages give a first call of 4, then 4 calls of -1.
            imp.TaskProgressChanged(-10,messageCount+1);
			
			//得到当前程序执行路径的sourcefile\sourceMail目录，将附件保存在此目录
			string r_Path=ReadWriteConfig.ApplicationPath+ @"\sourcefile\sourceMail\" + task.TBID;
            //read messages in reverse order
            for(int i=messageCount;i>=1;i--) {
                imp.TaskProgressChanged(-10,-1);
                // Once stopped, the loop keeps running only to report progress and stores nothing.
                if (dis())
                { 
                    //当界面通知程序停止监测时，不进行线程改动的数据库写入操作
                }
                else
                {
                    // Get the message without downloading its attachments
                    OpenPOP.MIMEParser.Message message = popClient.GetMessage(i, false); // Get message
                    // A null message is skipped, but its progress step was already counted.
                    if (message != null)
                    { 
                        EntityEmail mail=new EntityEmail();
                        mail.TBName=message.Subject;//取得主题
                        try {
                            // An unparsable Date header gets a fixed fallback value instead of
                            // aborting the message.
                            mail.TBTime=Convert.ToDateTime(message.Date.Trim());
                        } catch {
                            mail.TBTime=Convert.ToDateTime("2001-1-1");
                        }
                        mail.TBMax=message.ContentLength;
                        // The duplicate check uses the raw subject, or "" when null, before the
                        // "无标题" substitution. An untitled mail is therefore compared under "".
                        if(EntityEmail.IsRepeat(mail.TBName == null? "":mail.TBName,mail.TBTime,mail.TBMax,task.TBID)==0) {
                            //取得发邮件者
                            mail.TBAddresser="\""+message.From+"\"<"+message.FromEmail+">";
                            if (mail.TBName == null) mail.TBName="无标题";
                            // Mail matching both this subject text and this sender text is dropped
                            // and not stored.
                            if(mail.TBName.IndexOf("Undeliverable")!= -1 && mail.TBAddresser.IndexOf("mailer-daemon@mail.vendor.example") != -1)
                            { 
                                
                            } else {
                                //取得收件人信息，如果有多个收件人，只取第一个人
                                if(message.TO.Length>0) mail.TBRecipients=message.TO[0];
                                else mail.TBRecipients="";
                                // With two or more body parts the second wins, with one part the
                                // first is used, and with none the content is "".
                                mail.TBContent=message.MessageBody.Count>0?(string)message.MessageBody[0]:"";
                                mail.TBContent=message.MessageBody.Count>1?(string)message.MessageBody[1]:mail.TBContent;
                                // Content that starts mid-tag is prefixed, so "t-size:12px'>..."
                                // becomes "<font style='font-size:12px'>...".
                                if(mail.TBContent.IndexOf("t-size:12px'>")==0) {
                                    mail.TBContent="<font style='fon"+mail.TBContent;
                                }
                                mail.TBTaskID=task.TBID;
                                mail.TBType=0;
                                mail.TBSearchIndex=task.TBSearchIndex;
                                //下载附件并存储入文件中,目录名取时间
                                for(int j=0;j<message.AttachmentCount;j++) {
                                    Attachment attachment = message.GetAttachment(j);
                                    // The raw attachment name is reduced to a bare, valid file
                                    // name before it is used in a path.
                                    string fileName=GetAttachmentSaveName(message.GetAttachmentFileName(attachment));
                                    if(fileName.ToLower() != "body.htm") {
                                        // One folder per mail time: spaces and colons are removed
                                        // from the time's ToString, so "12:30:05" becomes
                                        // "123005". The format follows the current culture.
                                        string dir=r_Path+@"\"+mail.TBTime.ToString().Replace(" ","").Replace(":","");
                                        string dirFull=Path.GetFullPath(dir+"\\");
                                        // Skips any name whose full path would resolve outside
                                        // dir.
                                        if(!Path.GetFullPath(dir + "\\" + fileName).StartsWith(dirFull, StringComparison.OrdinalIgnoreCase))
                                            continue;
                                        if(!Directory.Exists(dir))
                                            Directory.CreateDirectory(dir);
                                        message.SaveAttachment(attachment, dir + "\\" + fileName);
                                        mail.TBSlave += dir + "\\" + fileName + ",".Replace(r_Path,"");
                                    }
                                }
                                // Drops the last comma left by the appends and removes the
                                // application path, so the stored paths are relative.
                                if (mail.TBSlave != "")
                                    mail.TBSlave = mail.TBSlave.Remove(mail.TBSlave.LastIndexOf(","), 1).Replace(ReadWriteConfig.ApplicationPath, "");
                                // Names the columns to insert; the values come from the fields set
                                // above.
                                mail.AddEntity("TBName,TBAddresser,TBRecipients,TBTime,TBContent,TBTaskID,TBType,TBSlave,TBMax,TBSearchIndex");
                            }
                        }
                    }
                }
			}
			//根据任务的设置从邮箱中删除邮件
            // A stopped run skipped mails without storing them, so it leaves them on the server.
            if(messageCount>0 && Convert.ToBoolean(task.TBAutoDispose) && !dis())
                popClient.DeleteAllMessages();
            // Ends the POP3 session; the final progress step below completes the count announced
            // earlier.
            popClient.QUIT();
            imp.TaskProgressChanged(-10,-1);
		}

		/// <summary>
		/// Returns null for null. Otherwise it keeps only the text after the last '\' or '/' and
		/// replaces each invalid file-name character with '_'. For example, "a/b\\r:1.txt" becomes
		/// "r_1.txt" on Windows.
		/// </summary>
		private static string GetAttachmentSaveName(string name) {
			if(name == null) return null;
			int idx = name.LastIndexOfAny(new char[] { '\\', '/' });
			if(idx >= 0) name = name.Substring(idx + 1);
			foreach(char ch in Path.GetInvalidFileNameChars())
				name = name.Replace(ch, '_');
			return name;
		}
	}
}
