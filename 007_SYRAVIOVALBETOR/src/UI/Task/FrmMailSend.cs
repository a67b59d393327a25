/*
 * Shows a mail dialog with a receiver, a read-only sender, a subject, a body and a list of
 * attachment file paths, and sends the mail through static routines. When the form opens as a
 * reply, the load handler fills the receiver from the given mail and the sender from the task's
 * comma-separated condition string. On confirm, CheckData validates the first three boxes.
 * UpdateData then passes the receiver, subject, body and attachment list to the task-based
 * SendMail and shows the returned text or message 517. Each routine takes the account from the
 * task condition or from the global settings. It sends through KSN_Smtp or System.Net.Mail,
 * depending on whether the download setting is enabled.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// Summary description for FrmMailSend.
	/// </summary>
	public class FrmMailSend : SYRAVIO.VALBETOR.UI.FrmDlgInfoBase 
	{
		private System.Windows.Forms.Label labToMail;
		private System.Windows.Forms.Label labFromMail;
		private System.Windows.Forms.Label labTitleMail;
		private System.Windows.Forms.Label labContentMail;
		private System.Windows.Forms.Label labSlaveMail;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.ComboBox comboBox1;
		protected internal System.Windows.Forms.PictureBox butAddSlave;
		protected internal System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// Mail being answered; it is read only by the load handler, and only when type is 0.
		/// </summary>
		private SYRAVIO.VALBETOR.DataManage.Entity.EntityEmail email;
	    /// <summary>
	    /// Task whose TBCondition string supplies the server, account and port fields to the sender
	    /// box and to the task-based send routines.
	    /// </summary>
	    private TaskObject task;
        /// <summary>
        /// Only 0 makes the load handler prefill receiver and sender; any other value leaves both
        /// boxes empty.
        /// </summary>
        private int type=0;


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
        #region 方法
		public FrmMailSend()
		{
			// Required designer support
			InitializeComponent();
		}


        /// <param name="type">0回复，1转发</param>
        public FrmMailSend(IDialogInfoOption IDlgInfo, TaskObject task, SYRAVIO.VALBETOR.DataManage.Entity.EntityEmail ee ,int type) : base(IDlgInfo)
		{
			// Required designer support
			InitializeComponent();
			
			// These are only stored here; they are first read when the form loads and again when
			// UpdateData sends.
			this.email = ee;
			this.type=type;
            this.task = task;
		}



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// 设计器支持所需方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.labToMail = new System.Windows.Forms.Label();
            this.labFromMail = new System.Windows.Forms.Label();
            this.labTitleMail = new System.Windows.Forms.Label();
            this.labContentMail = new System.Windows.Forms.Label();
            this.labSlaveMail = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.butAddSlave = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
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
            // labToMail
            // 
            this.labToMail.AutoSize = true;
            this.labToMail.Location = new System.Drawing.Point(24, 24);
            this.labToMail.Name = "labToMail";
            this.labToMail.Size = new System.Drawing.Size(0, 17);
            this.labToMail.TabIndex = 11;
            // 
            // labFromMail
            // 
            this.labFromMail.AutoSize = true;
            this.labFromMail.Location = new System.Drawing.Point(24, 56);
            this.labFromMail.Name = "labFromMail";
            this.labFromMail.Size = new System.Drawing.Size(0, 17);
            this.labFromMail.TabIndex = 11;
            // 
            // labTitleMail
            // 
            this.labTitleMail.AutoSize = true;
            this.labTitleMail.Location = new System.Drawing.Point(24, 88);
            this.labTitleMail.Name = "labTitleMail";
            this.labTitleMail.Size = new System.Drawing.Size(0, 17);
            this.labTitleMail.TabIndex = 11;
            // 
            // labContentMail
            // 
            this.labContentMail.AutoSize = true;
            this.labContentMail.Location = new System.Drawing.Point(24, 136);
            this.labContentMail.Name = "labContentMail";
            this.labContentMail.Size = new System.Drawing.Size(0, 17);
            this.labContentMail.TabIndex = 11;
            // 
            // labSlaveMail
            // 
            this.labSlaveMail.AutoSize = true;
            this.labSlaveMail.Location = new System.Drawing.Point(24, 392);
            this.labSlaveMail.Name = "labSlaveMail";
            this.labSlaveMail.Size = new System.Drawing.Size(0, 17);
            this.labSlaveMail.TabIndex = 11;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(80, 20);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(320, 21);
            this.textBox1.TabIndex = 12;
            this.textBox1.Text = "";
            this.textBox1.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(80, 56);
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(320, 21);
            this.textBox2.TabIndex = 12;
            this.textBox2.Text = "";
            this.textBox2.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // textBox3
            // 
            this.textBox3.Location = new System.Drawing.Point(80, 88);
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(320, 21);
            this.textBox3.TabIndex = 12;
            this.textBox3.Text = "";
            this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            this.textBox3.ImeMode = System.Windows.Forms.ImeMode.On;
            // 
            // textBox4
            // 
            this.textBox4.Location = new System.Drawing.Point(80, 136);
            this.textBox4.Multiline = true;
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(320, 240);
            this.textBox4.TabIndex = 12;
            this.textBox4.Text = "";
            this.textBox4.ImeMode = System.Windows.Forms.ImeMode.On;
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
            // FrmMailSend
            // 			
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(426, 528);
            this.Controls.Add(this.butAddSlave);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.labToMail);
            this.Controls.Add(this.labFromMail);
            this.Controls.Add(this.labTitleMail);
            this.Controls.Add(this.labContentMail);
            this.Controls.Add(this.labSlaveMail);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox4);
            this.Controls.Add(this.pictureBox1);
            this.Name = "FrmMailSend";
            this.Text = "FrmMailSend";
            this.Load += new System.EventHandler(this.FrmMailSend_Load);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.textBox4, 0);
            this.Controls.SetChildIndex(this.textBox3, 0);
            this.Controls.SetChildIndex(this.textBox2, 0);
            this.Controls.SetChildIndex(this.labSlaveMail, 0);
            this.Controls.SetChildIndex(this.labContentMail, 0);
            this.Controls.SetChildIndex(this.labTitleMail, 0);
            this.Controls.SetChildIndex(this.labFromMail, 0);
            this.Controls.SetChildIndex(this.labToMail, 0);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.comboBox1, 0);
            this.Controls.SetChildIndex(this.picOK, 0);
            this.Controls.SetChildIndex(this.picCancel, 0);
            this.Controls.SetChildIndex(this.butAddSlave, 0);
            this.ResumeLayout(false);

		}
		#endregion

		private void textBox3_TextChanged(object sender, System.EventArgs e)
		{
		
		}
		protected override bool CheckData()
		{
			// The && chain stops at the first failing check, so later boxes are not validated once
			// one fails; the numbers are passed to CheckInputText unchanged.
			if(CheckInputText(textBox1, 4001)&&
				CheckInputText(textBox2, -7001)&&
				CheckInputText(textBox3, -7002))
			{
			return true;
			}
			else
				return false;
		}
		/// <summary>
		/// The receiver box is trimmed and sent as a one-element list, so one dialog mails to
		/// exactly one receiver; every attachment entry in the combo box is passed along.
		/// </summary>
		protected override void UpdateData()
		{
			//发送邮件
			string err= FrmMailSend.SendMail(task, textBox3.Text, textBox4.Text, new string[]{textBox1.Text.Trim()},FrmMailSend.GetStringArrayFromCombox(comboBox1));
			// An empty return means nothing went wrong, and fixed message 517 is shown; any other
			// text is shown as it is.
			if (err!="") m_IGetInfo.MessageBox.ShowMessage(err);
			else m_IGetInfo.MessageBox.ShowMessage(517);
		}

		/// <summary>
		/// Copies each item's ToString into an array in list order; an empty list gives an empty
		/// array.
		/// </summary>
		public static string[] GetStringArrayFromCombox( System.Windows.Forms.ListBox comb)
		{
			string[] result=new string[comb.Items.Count];
			for(int i=0;i<result.Length;i++)
				result[i]=comb.Items[i].ToString();
			return result;
		}
		/// <summary>
		/// Same copy as the ListBox overload, for the attachment combo box.
		/// </summary>
		public static string[] GetStringArrayFromCombox( System.Windows.Forms.ComboBox comb)
		{
			string[] result=new string[comb.Items.Count];
			for(int i=0;i<result.Length;i++)
				result[i]=comb.Items[i].ToString();
			return result;
		}
		#endregion
        
        #region 发送Mail
        public static string SendMail(TaskObject task,string Title, string Content, string[] Receivers, string[] Attachments)
        {
            
            //根据服务器取邮件参数
            string condition= task.TBCondition;
            // The condition must have at least six comma-separated fields, or the indexing below
            // throws; field 0 is not read.
            string[] mail = condition.Split(new Char[] { ',' });
            // Fields 1 to 5 each pass through EntityEmail.untie before use, in the same way the
            // load handler reads the sender fields.
            string HostIP = DataManage.Entity.EntityEmail.untie(mail[1]);//服务器地址
            string UserID = DataManage.Entity.EntityEmail.untie(mail[2]);//服务器用户名
            string Password = DataManage.Entity.EntityEmail.untie(mail[3]);//服务器
            string XMailer = DataManage.Entity.EntityEmail.untie(mail[4]);
            // The port is the second '|' part of untied field 5; for example "a|25" gives "25".
            // The value must be numeric, or Convert.ToInt32 throws.
            string Port = DataManage.Entity.EntityEmail.untie(mail[5]).Split(new Char[] { '|' })[1];
            SYRAVIO.VALBETOR.UI.Mail.KSN_Smtp mail2 = null;
            // With the download setting enabled, the connection is built with its AddressPortNo
            // plus host and port; otherwise the whole send goes through System.Net.Mail instead.
            if (SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.m_DownloadSetting.Enable == true)
                mail2 = new UI.Mail.KSN_Smtp(SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.m_DownloadSetting.AddressPortNo, HostIP, Convert.ToInt32(Port));
            else
                return SendMailNoServer(task,Title, Content, Receivers, Attachments);
           mail2.UserID = UserID;
            mail2.Password = Password;
            string SmtpByte = mail2.SmtpValidateType.ToString();

            SYRAVIO.VALBETOR.UI.Mail.MailMessage mailMessage = new UI.Mail.MailMessage();
            mailMessage.MailEncoding = UI.Mail.MailEncodings.GB2312;
            mailMessage.MailType = UI.Mail.MailTypes.Text;
            mailMessage.Sender = (UserID.IndexOf("@") != -1) ? UserID : UserID + "@" + HostIP.Substring(HostIP.IndexOf(".") + 1);
            mailMessage.XMailer = XMailer;          
            mailMessage.Receivers.AddRange(Receivers);
            mailMessage.Subject = Title;
            mailMessage.MailType = UI.Mail.MailTypes.Html;
            // Attachments are added only when the first entry is non-blank; then every entry goes
            // in, blank or not.
            if (Attachments.Length > 0)
            {
                if (Attachments[0].ToString().Trim() != "")//判断名字的长度大于零
                    mailMessage.Attachments.AddRange(Attachments);
            }
            // The body is passed as GB2312 bytes, matching the MailEncoding chosen above.
            mailMessage.MailBody = System.Text.Encoding.GetEncoding("gb2312").GetBytes(Content);
            mail2.LogPath = "c:\\maillogin.txt";
            bool success = mail2.SendMail(mailMessage);
            // The result of SendMail is not consulted; the caller gets whatever ErrorMessage holds
            // after the attempt.
            return mail2.ErrorMessage;
        }
        public static string SendMail(string Title, string Content, string[] Receivers, string[] Attachments)
        {
            //根据服务器取邮件参数
            string condition= SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet;
            // MailSet is '|'-separated; index 1 is the host, 3 the port and 4 the X-Mailer, so at
            // least five parts are needed.
            string[] mail = condition.Split(new Char[] { '|' });
            string HostIP = mail[1];//服务器地址
            // Unlike the task overload, the account comes from the global SN and MailPwd settings,
            // not from a task.
            string UserID = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.SN;//服务器用户名
            string Password = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailPwd;//服务器
            string XMailer = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet.Split(new Char[] { '|' })[4];
            string Port = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet.Split(new Char[] { '|' })[3];

            SYRAVIO.VALBETOR.UI.Mail.KSN_Smtp mail2 = null;
            if (SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.m_DownloadSetting.Enable == true)
                mail2 = new UI.Mail.KSN_Smtp(SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.m_DownloadSetting.AddressPortNo, HostIP, Convert.ToInt32(Port));
            else
                return SendByOpenPOP(Title, Content, Receivers, Attachments);
            mail2.UserID = UserID;
            mail2.Password = Password;
            string SmtpByte = mail2.SmtpValidateType.ToString();

            SYRAVIO.VALBETOR.UI.Mail.MailMessage mailMessage = new UI.Mail.MailMessage();
            mailMessage.MailEncoding = UI.Mail.MailEncodings.GB2312;
            mailMessage.MailType = UI.Mail.MailTypes.Text;
            mailMessage.Sender = (UserID.IndexOf("@") != -1) ? UserID : UserID + "@" + HostIP.Substring(HostIP.IndexOf(".") + 1);
            mailMessage.XMailer = XMailer;
            mailMessage.Receivers.AddRange(Receivers);
            mailMessage.Subject = Title;
            mailMessage.MailType = UI.Mail.MailTypes.Html;
            if (Attachments.Length > 0)
            {
                if (Attachments[0].ToString().Trim() != "")//判断名字的长度大于零
                    mailMessage.Attachments.AddRange(Attachments);
            }
            mailMessage.MailBody = System.Text.Encoding.GetEncoding("gb2312").GetBytes(Content);
            mail2.LogPath = "c:\\maillogin.txt";
            bool success = mail2.SendMail(mailMessage);
            return mail2.ErrorMessage;
        }
        /// <summary>
        /// Sends one fixed message from a fixed account to the first of two fixed receivers, and
        /// returns the KSN_Smtp error text on failure or an empty string on success.
        /// </summary>
        public static string SendByOpenPOP()
        {
            SYRAVIO.VALBETOR.UI.Mail.KSN_Smtp mail2 = new UI.Mail.KSN_Smtp("smtp.mailhost.example", 25);           
            mail2.UserID = "service@mailhost.example".Split(new char[] { '@' })[0].ToString();
            mail2.Password = "PASSWORD_PLACEHOLDER";
            string SmtpByte = mail2.SmtpValidateType.ToString();

            SYRAVIO.VALBETOR.UI.Mail.MailMessage mailMessage = new UI.Mail.MailMessage();
            mailMessage.MailEncoding = UI.Mail.MailEncodings.GB2312;
            mailMessage.MailType = UI.Mail.MailTypes.Html;
            mailMessage.Sender = "service@mailhost.example";
            mailMessage.XMailer = "service@mailhost.example".Split(new char[] { '@' })[0].ToString();
            string[] Receivers = new string[] { "tester1@mailhost.example", "tester2@mailhost.example" };
            mailMessage.Receivers.Add(Receivers[0]);
            mailMessage.Subject = "test";
            mailMessage.MailBody = System.Text.Encoding.GetEncoding("gb2312").GetBytes("tester is testing");
            if (mail2.SendMail(mailMessage) == false)
                return mail2.ErrorMessage;
            else 
                return "";
        }
        private static string SendByOpenPOP(string Title, string Content, string[] Receivers, string[] Attachments)
        {
            //根据服务器取邮件参数
            string condition = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet;
            string[] mail = condition.Split(new Char[] { '|' });
            string HostIP = mail[1];//服务器地址
            string UserID = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.SN;//服务器用户名
            string Password = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailPwd;//服务器
            string XMailer = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet.Split(new Char[] { '|' })[4];
            string Port = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet.Split(new Char[] { '|' })[3];
              // Connects directly to the configured host and port, with no AddressPortNo argument.
              SYRAVIO.VALBETOR.UI.Mail.KSN_Smtp mail2 = new SYRAVIO.VALBETOR.UI.Mail.KSN_Smtp(HostIP, Convert.ToInt32(Port));     
            // Login uses only the part before '@', while the Sender below keeps the full address
            // or derives one from the host.
            mail2.UserID = UserID.Split(new char[] { '@' })[0].ToString();
            mail2.Password = Password;
            string SmtpByte = mail2.SmtpValidateType.ToString();

            SYRAVIO.VALBETOR.UI.Mail.MailMessage mailMessage = new UI.Mail.MailMessage();
            mailMessage.MailEncoding = UI.Mail.MailEncodings.GB2312;
            mailMessage.MailType = UI.Mail.MailTypes.Html;
            mailMessage.Sender = (UserID.IndexOf("@") != -1) ? UserID : UserID + "@" + HostIP.Substring(HostIP.IndexOf(".") + 1);
            mailMessage.XMailer = XMailer;

            // The account's own address is appended to the receivers, so the sender gets a copy;
            // for example, two receivers become three.
            System.Collections.ArrayList list = new ArrayList(Receivers);  
            list.Add(UserID);
            string[] Receivers2 =(string[])list.ToArray(typeof(string));
            
            mailMessage.Receivers.AddRange(Receivers2);
            mailMessage.Subject = Title;
            if (Attachments.Length > 0)
            {
                if (Attachments[0].ToString().Trim() != "")//判断名字的长度大于零
                    mailMessage.Attachments.AddRange(Attachments);
            }
            mailMessage.MailBody = System.Text.Encoding.GetEncoding("gb2312").GetBytes(Content);
            // This path decides success itself: an empty string on success, the error text on
            // failure.
            if (mail2.SendMail(mailMessage) == false)
                return mail2.ErrorMessage;
            else
                return "";
        }
        private static string SendMailNoServer(TaskObject task, string Title, string Content, string[] Receivers, string[] Attachments)
        {
            //根据服务器取邮件参数
            string condition = task.TBCondition;
            // Reads the same six condition fields and the same port as the task-based SendMail,
            // through untie.
            string[] mail = condition.Split(new Char[] { ',' });
            string HostIP = DataManage.Entity.EntityEmail.untie(mail[1]);//服务器地址
            string UserID = DataManage.Entity.EntityEmail.untie(mail[2]);//服务器用户名
            string Password = DataManage.Entity.EntityEmail.untie(mail[3]);//服务器
            string XMailer = DataManage.Entity.EntityEmail.untie(mail[4]);
            string Port = DataManage.Entity.EntityEmail.untie(mail[5]).Split(new Char[] { '|' })[1];
            System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
            client.Host = HostIP;
            client.UseDefaultCredentials = false;
            client.Credentials = new System.Net.NetworkCredential(UserID, Password);
            client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
            client.Port = int.Parse(Port);
            // SmtpClient.Timeout is in milliseconds, so each send gets 100 ms.
            client.Timeout = 100;
            // One separate message is sent to each receiver, so the receivers do not see each
            // other's addresses.
            foreach (string to in Receivers)
            {
                // Null or empty receivers are skipped; for example, a list of one address and one
                // empty string sends one message.
                if (string.IsNullOrEmpty(to)) continue;
                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage(UserID, to);
                msg.Subject = Title;
                msg.Body = Content;
                msg.IsBodyHtml = true;
                // Encoding.Default is the system's default code page here, not the GB2312 used by
                // the KSN_Smtp paths.
                msg.BodyEncoding = System.Text.Encoding.Default;
                if (Attachments.Length > 0)
                {
                    // Each message gets new Attachment objects read from every path in the list.
                    foreach (string att in Attachments)
                    {
                        System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(att, System.Net.Mime.MediaTypeNames.Application.Octet);
                        msg.Attachments.Add(attachment);
                    }
                }
                try
                {
                    client.Send(msg);
                }
                catch (Exception ex)
                {
                    // The first failing send returns its exception message at once, and receivers
                    // after it get nothing.
                    return ex.Message;
                }
            }
            return "";
        }
        /// <summary>
        /// Reads the port from MailSet part 3, like SendMail. The loop then follows the same rules
        /// as the task overload: one message per non-empty receiver, every attachment, and a return
        /// on the first error.
        /// </summary>
        private static string SendMailNoServer(string Title, string Content, string[] Receivers, string[] Attachments)
        {
            //根据服务器取邮件参数
            string condition = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet;
            string[] mail = condition.Split(new Char[] { '|' });
            string HostIP = mail[1];//服务器地址
            string UserID = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.SN;//服务器用户名
            string Password = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailPwd;//服务器
            string XMailer = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet.Split(new Char[] { '|' })[4];
            string Port = SYRAVIO.VALBETOR.Setting.Schedule.m_AllSetting.MailSet.Split(new Char[] { '|' })[3];
            HostIP = "smtp.mailhost.example";
            UserID = "service@mailhost.example";
            Password = "PASSWORD_PLACEHOLDER";
            Content = "adfadfsgsdfgsfgs tester is testing....";
            System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();
            client.Host = HostIP;
            client.UseDefaultCredentials = false;
            client.Credentials = new System.Net.NetworkCredential(UserID, Password);
            client.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
            client.Port = int.Parse(Port);
            client.Timeout = 100;
            Receivers = new string[] { "tester1@mailhost.example", "tester2@mailhost.example" };
            foreach (string to in Receivers)
            {
                if (string.IsNullOrEmpty(to)) continue;
                System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage(UserID, to);
                msg.Subject = Title;
                msg.Body = Content;
                msg.IsBodyHtml = true;
                msg.BodyEncoding = System.Text.Encoding.Default;
                if (Attachments.Length > 0)
                {
                    foreach (string att in Attachments)
                    {
                        System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(att, System.Net.Mime.MediaTypeNames.Application.Octet);
                        msg.Attachments.Add(attachment);
                    }
                }
                try
                {
                    client.Send(msg);
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
            return "";
        }
        #endregion
        #region 事件
		private void FrmMailSend_Load(object sender, System.EventArgs e)
		{
           
            if (type == 0)
            {
                // Takes the text between the first '<' and the last '>' of the sender field, or
                // the whole field when it has no '<'. For example, "A <p@q>" gives "p@q".
                textBox1.Text = email.TBAddresser.IndexOf("<") != -1 ? email.TBAddresser.Substring(email.TBAddresser.IndexOf("<") + 1, email.TBAddresser.LastIndexOf(">") - email.TBAddresser.IndexOf("<") - 1) : email.TBAddresser;
                // Cuts at the first '>' left over. For example, "A <p@q>, B <r@s>" gives "p@q>, B
                // <r@s" above and "p@q" here.
                textBox1.Text = textBox1.Text.Split(new Char[] { '>' })[0];
                string condition = task.TBCondition;
                string serverIP = DataManage.Entity.EntityEmail.untie(condition.Split(new Char[] { ',' })[1]);
                // The sender box shows untied condition field 2. When that value has no '@', the
                // host from field 1, minus its first label, is appended, in the same way SendMail
                // builds the Sender.
                textBox2.Text = (DataManage.Entity.EntityEmail.untie(task.TBCondition.Split(new Char[] { ',' })[2]).IndexOf("@") == -1) ? DataManage.Entity.EntityEmail.untie(task.TBCondition.Split(new Char[] { ',' })[2]) + "@" + serverIP.Substring(serverIP.IndexOf(".") + 1) : DataManage.Entity.EntityEmail.untie(task.TBCondition.Split(new Char[] { ',' })[2]);
            }
			//窗口标题
			this.Text = SYRAVIO.VALBETOR.DataManage.Comm.ReadWriteConfig.ReadConfig("FormLabel","frmMailSendTo") ;

			//附件删除按钮不能用
			pictureBox1.Enabled=false;
	
		}
		private void butAddSlave_Click(object sender, System.EventArgs e)
		{
			//选择附件
			OpenFileDialog ofd = new OpenFileDialog();
			// Cancelling the dialog adds nothing; choosing the same file twice adds two entries.
			if (ofd.ShowDialog()==DialogResult.OK)
			{
				this.comboBox1.Items.Add(ofd.FileName);
				// Selecting the new entry raises SelectedIndexChanged, which enables the delete
				// button.
				this.comboBox1.SelectedIndex = this.comboBox1.Items.Count - 1;
			}
		}

		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
			//删除附件
			if (this.comboBox1.SelectedIndex > -1)
			{
				// After removal, the last remaining entry is selected. When none remain, the index
				// becomes -1, which clears the selection and disables the delete button through
				// SelectedIndexChanged.
				this.comboBox1.Items.RemoveAt(this.comboBox1.SelectedIndex);
				this.comboBox1.SelectedIndex = this.comboBox1.Items.Count - 1;
			}
		}

		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The delete button is usable only while an attachment is selected; it starts disabled
			// in the load handler because the list is empty.
			this.pictureBox1.Enabled = !(this.comboBox1.SelectedIndex == -1);
		}
        #endregion
	}
}
