/*
 * Dialog that edits a DownloadSetting. The constructor copies the setting into the text boxes,
 * CheckData validates the three numbers and hands the proxy fields to SetInfo, and UpdateData
 * writes the numbers back. The proxy group box is enabled only while the proxy check box is
 * ticked. A separate button clears the temp folder and the download history records after the user
 * confirms.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Message = SYRAVIO.VALBETOR.UI.SystemSetting.Message;

namespace SYRAVIO.VALBETOR.UI
{
	public class FrmSettingDownload : FrmDlgInfoBase
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.TextBox txtAddress;
		private System.Windows.Forms.Label lblSettingProxyPwd;
		private System.Windows.Forms.Label lblSettingProxyUser;
		private System.Windows.Forms.Label lblSettingProxyPort;
		private System.Windows.Forms.Label lblSettingProxyAddress;
		private System.Windows.Forms.CheckBox chkSettingProxy;
		private System.Windows.Forms.TextBox txtTimeOut;
		private System.Windows.Forms.Label lblDownloadTimeout;
		private System.Windows.Forms.TextBox txtThreadCount;
		private System.Windows.Forms.Label lblDownloadThreadCount;
		private System.Windows.Forms.TextBox txtMaxFileLength;
		private System.Windows.Forms.Label lblDownloadMaxFileLength;
		private System.Windows.Forms.PictureBox picDeletePage;

		/// <summary>
		/// Setting being edited; only the two-argument constructor assigns it, so the parameterless
		/// constructor leaves it null.
		/// </summary>
		private Setting.DownloadSetting m_Setting;
		private System.ComponentModel.IContainer components = null;

		public FrmSettingDownload()
		{
			InitializeComponent();
		}
	
		private void chkSettingProxy_CheckedChanged(object sender, System.EventArgs e)
		{
			groupBox1.Enabled=chkSettingProxy.Checked;
		}
	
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
		private void InitializeComponent()
		{
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblSettingProxyPwd = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lblSettingProxyUser = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.lblSettingProxyPort = new System.Windows.Forms.Label();
			this.txtAddress = new System.Windows.Forms.TextBox();
			this.lblSettingProxyAddress = new System.Windows.Forms.Label();
			this.chkSettingProxy = new System.Windows.Forms.CheckBox();
			this.txtTimeOut = new System.Windows.Forms.TextBox();
			this.lblDownloadTimeout = new System.Windows.Forms.Label();
			this.txtThreadCount = new System.Windows.Forms.TextBox();
			this.lblDownloadThreadCount = new System.Windows.Forms.Label();
			this.txtMaxFileLength = new System.Windows.Forms.TextBox();
			this.lblDownloadMaxFileLength = new System.Windows.Forms.Label();
			this.picDeletePage = new System.Windows.Forms.PictureBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// picCancel
			// 
			this.picCancel.Location = new System.Drawing.Point(200, 272);
			this.picCancel.Name = "picCancel";
			// 
			// picOK
			// 
			this.picOK.Location = new System.Drawing.Point(80, 272);
			this.picOK.Name = "picOK";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtPassword,
																					this.lblSettingProxyPwd,
																					this.txtUserName,
																					this.lblSettingProxyUser,
																					this.txtPort,
																					this.lblSettingProxyPort,
																					this.txtAddress,
																					this.lblSettingProxyAddress});
			this.groupBox1.Enabled = false;
			this.groupBox1.Location = new System.Drawing.Point(12, 120);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(328, 144);
			this.groupBox1.TabIndex = 22;
			this.groupBox1.TabStop = false;
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(104, 114);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(112, 21);
			this.txtPassword.TabIndex = 20;
			this.txtPassword.Text = "";
			this.txtPassword.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblSettingProxyPwd
			// 
			this.lblSettingProxyPwd.AutoSize = true;
			this.lblSettingProxyPwd.Location = new System.Drawing.Point(24, 116);
			this.lblSettingProxyPwd.Name = "lblSettingProxyPwd";
			this.lblSettingProxyPwd.Size = new System.Drawing.Size(54, 17);
			this.lblSettingProxyPwd.TabIndex = 19;
			this.lblSettingProxyPwd.Text = "password";
			// 
			// txtUserName
			// 
			this.txtUserName.Location = new System.Drawing.Point(104, 84);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(112, 21);
			this.txtUserName.TabIndex = 18;
			this.txtUserName.Text = "";
			this.txtUserName.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblSettingProxyUser
			// 
			this.lblSettingProxyUser.AutoSize = true;
			this.lblSettingProxyUser.Location = new System.Drawing.Point(24, 86);
			this.lblSettingProxyUser.Name = "lblSettingProxyUser";
			this.lblSettingProxyUser.Size = new System.Drawing.Size(35, 17);
			this.lblSettingProxyUser.TabIndex = 17;
			this.lblSettingProxyUser.Text = "user:";
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(104, 54);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(112, 21);
			this.txtPort.TabIndex = 16;
			this.txtPort.Text = "";
			this.txtPort.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblSettingProxyPort
			// 
			this.lblSettingProxyPort.AutoSize = true;
			this.lblSettingProxyPort.Location = new System.Drawing.Point(24, 56);
			this.lblSettingProxyPort.Name = "lblSettingProxyPort";
			this.lblSettingProxyPort.Size = new System.Drawing.Size(35, 17);
			this.lblSettingProxyPort.TabIndex = 15;
			this.lblSettingProxyPort.Text = "Port:";
			// 
			// txtAddress
			// 
			this.txtAddress.Location = new System.Drawing.Point(104, 24);
			this.txtAddress.Name = "txtAddress";
			this.txtAddress.Size = new System.Drawing.Size(208, 21);
			this.txtAddress.TabIndex = 14;
			this.txtAddress.Text = "";
			this.txtAddress.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblSettingProxyAddress
			// 
			this.lblSettingProxyAddress.AutoSize = true;
			this.lblSettingProxyAddress.Location = new System.Drawing.Point(24, 26);
			this.lblSettingProxyAddress.Name = "lblSettingProxyAddress";
			this.lblSettingProxyAddress.Size = new System.Drawing.Size(54, 17);
			this.lblSettingProxyAddress.TabIndex = 13;
			this.lblSettingProxyAddress.Text = "address:";
			// 
			// chkSettingProxy
			// 
			this.chkSettingProxy.Location = new System.Drawing.Point(20, 96);
			this.chkSettingProxy.Name = "chkSettingProxy";
			this.chkSettingProxy.Size = new System.Drawing.Size(144, 24);
			this.chkSettingProxy.TabIndex = 21;
			this.chkSettingProxy.Text = "use Proxy";
			this.chkSettingProxy.CheckedChanged += new System.EventHandler(this.chkSettingProxy_CheckedChanged);
			// 
			// txtTimeOut
			// 
			this.txtTimeOut.Location = new System.Drawing.Point(88, 40);
			this.txtTimeOut.Name = "txtTimeOut";
			this.txtTimeOut.Size = new System.Drawing.Size(64, 21);
			this.txtTimeOut.TabIndex = 37;
			this.txtTimeOut.Text = "";
			this.txtTimeOut.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblDownloadTimeout
			// 
			this.lblDownloadTimeout.AutoSize = true;
			this.lblDownloadTimeout.Location = new System.Drawing.Point(32, 40);
			this.lblDownloadTimeout.Name = "lblDownloadTimeout";
			this.lblDownloadTimeout.Size = new System.Drawing.Size(42, 17);
			this.lblDownloadTimeout.TabIndex = 36;
			this.lblDownloadTimeout.Text = "label1";
			// 
			// txtThreadCount
			// 
			this.txtThreadCount.Location = new System.Drawing.Point(88, 72);
			this.txtThreadCount.Name = "txtThreadCount";
			this.txtThreadCount.Size = new System.Drawing.Size(64, 21);
			this.txtThreadCount.TabIndex = 35;
			this.txtThreadCount.Text = "";
			this.txtThreadCount.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblDownloadThreadCount
			// 
			this.lblDownloadThreadCount.AutoSize = true;
			this.lblDownloadThreadCount.Location = new System.Drawing.Point(32, 72);
			this.lblDownloadThreadCount.Name = "lblDownloadThreadCount";
			this.lblDownloadThreadCount.Size = new System.Drawing.Size(42, 17);
			this.lblDownloadThreadCount.TabIndex = 34;
			this.lblDownloadThreadCount.Text = "label1";
			// 
			// txtMaxFileLength
			// 
			this.txtMaxFileLength.Location = new System.Drawing.Point(88, 8);
			this.txtMaxFileLength.Name = "txtMaxFileLength";
			this.txtMaxFileLength.Size = new System.Drawing.Size(64, 21);
			this.txtMaxFileLength.TabIndex = 33;
			this.txtMaxFileLength.Text = "";
			this.txtMaxFileLength.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblDownloadMaxFileLength
			// 
			this.lblDownloadMaxFileLength.AutoSize = true;
			this.lblDownloadMaxFileLength.Location = new System.Drawing.Point(32, 8);
			this.lblDownloadMaxFileLength.Name = "lblDownloadMaxFileLength";
			this.lblDownloadMaxFileLength.Size = new System.Drawing.Size(42, 17);
			this.lblDownloadMaxFileLength.TabIndex = 32;
			this.lblDownloadMaxFileLength.Text = "label1";
			// 
			// picDeletePage
			// 
			this.picDeletePage.Location = new System.Drawing.Point(248, 72);
			this.picDeletePage.Name = "picDeletePage";
			this.picDeletePage.Size = new System.Drawing.Size(56, 24);
			this.picDeletePage.TabIndex = 38;
			this.picDeletePage.TabStop = false;
			this.picDeletePage.Tag = "btn2DeletePage";
			this.picDeletePage.Click += new System.EventHandler(this.picDeletePage_Click);
			// 
			// FrmSettingDownload
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(352, 312);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.picDeletePage,
																		  this.txtTimeOut,
																		  this.lblDownloadTimeout,
																		  this.txtThreadCount,
																		  this.lblDownloadThreadCount,
																		  this.txtMaxFileLength,
																		  this.lblDownloadMaxFileLength,
																		  this.groupBox1,
																		  this.chkSettingProxy});
			this.Name = "FrmSettingDownload";
			this.Controls.SetChildIndex(this.picOK, 0);
			this.Controls.SetChildIndex(this.picCancel, 0);
			this.Controls.SetChildIndex(this.chkSettingProxy, 0);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.lblDownloadMaxFileLength, 0);
			this.Controls.SetChildIndex(this.txtMaxFileLength, 0);
			this.Controls.SetChildIndex(this.lblDownloadThreadCount, 0);
			this.Controls.SetChildIndex(this.txtThreadCount, 0);
			this.Controls.SetChildIndex(this.lblDownloadTimeout, 0);
			this.Controls.SetChildIndex(this.txtTimeOut, 0);
			this.Controls.SetChildIndex(this.picDeletePage, 0);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
		public FrmSettingDownload(IDialogInfoOption IDlgInfo,Setting.DownloadSetting Setting):base(IDlgInfo)
		{
			m_Setting=Setting;
	
			InitializeComponent();

			txtMaxFileLength.Text=m_Setting.MaxFileLength.ToString();
			txtThreadCount.Text=m_Setting.DownloadThreadCount.ToString();
			txtTimeOut.Text=m_Setting.TimeOut.ToString();

			// Changing Checked raises chkSettingProxy_CheckedChanged, which enables the proxy
			// group box to match.
			chkSettingProxy.Checked=m_Setting.Enable;

			if (m_Setting.Enable)
			{
				// Expects AddressPortNo in the form address:port; for example, host:8080 gives
				// address host and port 8080.
				string[]strs=m_Setting.AddressPortNo.Split(':');
				txtAddress.Text=strs[0];
				txtPort.Text=strs[1];
				txtUserName.Text=m_Setting.UserName;
				txtPassword.Text=m_Setting.Password;
			}
		}
		protected override void LoadPictures()
		{
			base.LoadPictures();
   
			LocateTwoControl(lblDownloadMaxFileLength,txtMaxFileLength);
			LocateTwoControl(lblDownloadTimeout,txtTimeOut);
			LocateTwoControl(lblDownloadThreadCount,txtThreadCount);
		}
		/// <summary>
		/// Stops at the first input that fails. The thread count check passes an extra bound of 80
		/// that the other two checks do not.
		/// </summary>
		protected override bool CheckData()
		{
			if(!CheckInputInt(txtMaxFileLength,0,(int)Message.string_id.TaskOrCfg_MAX_LENGTH_NOT_INT)
				||!CheckInputInt(txtTimeOut,0,(int)Message.string_id.TaskOrCfg_TIME_OUT_NOT_INT)
				||!CheckInputInt(txtThreadCount,0,80,(int)Message.string_id.TaskOrCfg_DOWN_COUNT_NOT_INT))
				return false;

			// Address and port are joined with a colon, the same form the constructor splits. If
			// SetInfo returns false, an error message is shown and the data is rejected.
			if (!m_Setting.SetInfo(chkSettingProxy.Checked,txtAddress.Text+":"+txtPort.Text,txtUserName.Text,txtPassword.Text))
			{
				m_IGetInfo.MessageBox.ShowMessage((int)Message.string_id.TaskOrCfg_DOWNLOAD_INFO_ERROR);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Does no checking of its own and relies on CheckData having accepted the three numbers;
		/// the thread count is narrowed to a 16-bit value.
		/// </summary>
		protected override  void UpdateData()
		{
			m_Setting.TimeOut=Convert.ToInt32(txtTimeOut.Text);
			m_Setting.MaxFileLength=Convert.ToInt32(txtMaxFileLength.Text);
			m_Setting.DownloadThreadCount=Convert.ToInt16(txtThreadCount.Text);
		}

		private void picDeletePage_Click(object sender, System.EventArgs e)
		{
			// Nothing is deleted unless the user answers yes to the confirmation message.
			if (m_IGetInfo.MessageBox.GetMessageYes((int)Message.string_id.Task_Delete_Page_History))
			{
				//删除下载Temp目录下的文件
				string strVal=Application.StartupPath+"\\tmp";
				// 目录中有文件正被使用时，留下它，仍删除数据库中的记录
				try
				{
					if (System.IO.Directory.Exists(strVal))
						System.IO.Directory.Delete(strVal,true);
				}
				catch (System.IO.IOException)
				{
				}
				//然后删除数据库中的记录
				DataManage.Entity.EntityDownloadHistory.DeleteAllHistory();
			}
		}
	}
}
