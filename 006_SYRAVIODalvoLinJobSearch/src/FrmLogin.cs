/*
 * Shows a modal login dialog and reports whether a login succeeded, with all credential checks and
 * stored preferences handled by an IFrmLoginSetting implementation. The static Login entry first
 * tries a silent auto-login, and opens the form only if that is off or fails. It fills the form
 * from the settings object and keeps that object in m_ISetting. The OK click validates through it,
 * writes the user's choices back to it, and sets DialogResult.OK only after a successful login.
 * Load wires image-swapping and caption painting onto picture boxes whose Tag starts with "btn".
 * Other handlers toggle proxy fields and form size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace SYRAVIO.DalvoLin.JobSearch
{
    /// <summary>
    /// 登录窗体设置
    /// </summary>
    internal interface IFrmLoginSetting
    {
        bool IsAutoLogin {get; set; }
        string DefaultUserName {get; set; }
        string DefaultPassword {get; set; }
        string UrlRegist { get; }
        string UrlForgetPassword { get; }
        /// <summary>
        /// Returns true on a successful login; the dialog calls it both for the silent auto-login
        /// attempt and for the OK click.
        /// </summary>
        bool Login(string username, string password );
        /// <summary>
        /// Checked before Login on every OK click; a false result stops the attempt without calling
        /// Login.
        /// </summary>
        bool IsActiveAccount(string username);
        bool RemberPassword { get; set; }

    }
    /// <summary>
    /// 登录窗体
    /// </summary>
    internal class FrmLogin : Form
    {
        #region 变量

        private Label lblRegist;
        private Label lblForgetPassword;
        private PictureBox pictureBoxCancel;
        private PictureBox pictureBoxOK;
        private CheckBox checkBoxDefault;
        private Label label1;
        private TextBox textBoxUsername;
        private Label label2;
        private TextBox textBoxPassword;
        private PictureBox pictureBoxLogin;
        private Label labelLogin;
        private CheckBox chkRemberUserName;
        private CheckBox chkRemberPassword;
        private GroupBox groupBox1;
        private CheckBox chkUseActing;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private TextBox txtActingPort;
        private TextBox txtActingIp;
        private TextBox txtActingUsername;
        private TextBox txtActingPassword;
        private Button btnAdvertise;
        private PictureBox pictureBoxSet;
        private PictureBox pictureBoxAD;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Assigned only by the static Login method right after construction, so a form built with
        /// the bare constructor has no settings object.
        /// </summary>
        private IFrmLoginSetting m_ISetting;
        private System.Windows.Forms.Timer timer1;
        #endregion
        public FrmLogin()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 开始登录
        /// </summary>
        /// <param name="ISetting"></param>
        /// <returns></returns>
        internal static bool Login (IFrmLoginSetting ISetting )
        {
            // Short-circuit: the stored credentials are tried only when auto-login is enabled, and
            // a success returns without ever creating the form.
            if (ISetting.IsAutoLogin &&
                ISetting.Login(ISetting.DefaultUserName, ISetting.DefaultPassword))
                return true;
            FrmLogin oLogin = new FrmLogin();
            oLogin.m_ISetting = ISetting;
            oLogin.checkBoxDefault.Checked = ISetting.IsAutoLogin;
            oLogin.textBoxUsername.Text = ISetting.DefaultUserName;
            // Both link labels keep their target address in Tag, which the shared click handler
            // opens.
            oLogin.lblRegist.Tag = ISetting.UrlRegist;
            oLogin.lblForgetPassword.Tag = ISetting.UrlForgetPassword;
            oLogin.chkRemberPassword.Checked = ISetting.RemberPassword;
            // The stored password is prefilled only when remembering is on; otherwise the box
            // starts empty.
            if (oLogin.chkRemberPassword.Checked)
            {
                oLogin.textBoxPassword.Text = ISetting.DefaultPassword;
            }
            else
            {
                oLogin.textBoxPassword.Text = "";
            }


            // Only pictureBoxOK_Click sets DialogResult.OK, after a successful login, so closing
            // or cancelling yields false.
            bool bRet = oLogin.ShowDialog() == DialogResult.OK;
            // A form shown with ShowDialog is hidden, not disposed, when it closes, so it is
            // released here after its result has been read.
            oLogin.Dispose();
            return bRet;
        }

        /// <summary>
        /// 释放所有占用内容
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components owns timer1 and is created in InitializeComponent, so it holds the
                // designer-created components that need disposal.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 窗体控件初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmLogin));
            this.lblRegist = new System.Windows.Forms.Label();
            this.lblForgetPassword = new System.Windows.Forms.Label();
            this.pictureBoxCancel = new System.Windows.Forms.PictureBox();
            this.pictureBoxOK = new System.Windows.Forms.PictureBox();
            this.checkBoxDefault = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.pictureBoxLogin = new System.Windows.Forms.PictureBox();
            this.labelLogin = new System.Windows.Forms.Label();
            this.chkRemberUserName = new System.Windows.Forms.CheckBox();
            this.chkRemberPassword = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkUseActing = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtActingPort = new System.Windows.Forms.TextBox();
            this.txtActingIp = new System.Windows.Forms.TextBox();
            this.txtActingUsername = new System.Windows.Forms.TextBox();
            this.txtActingPassword = new System.Windows.Forms.TextBox();
            this.btnAdvertise = new System.Windows.Forms.Button();
            this.pictureBoxSet = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.pictureBoxAD = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAD)).BeginInit();
            this.SuspendLayout();
            // 
            // lblRegist
            // 
            this.lblRegist.BackColor = System.Drawing.Color.Transparent;
            this.lblRegist.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRegist.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblRegist.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblRegist.Location = new System.Drawing.Point(244, 59);
            this.lblRegist.Name = "lblRegist";
            this.lblRegist.Size = new System.Drawing.Size(56, 16);
            this.lblRegist.TabIndex = 17;
            this.lblRegist.Text = "申请账号";
            this.lblRegist.Click += new System.EventHandler(this.lblRegist_Click);
            // 
            // lblForgetPassword
            // 
            this.lblForgetPassword.BackColor = System.Drawing.Color.Transparent;
            this.lblForgetPassword.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblForgetPassword.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblForgetPassword.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.lblForgetPassword.Location = new System.Drawing.Point(244, 91);
            this.lblForgetPassword.Name = "lblForgetPassword";
            this.lblForgetPassword.Size = new System.Drawing.Size(64, 16);
            this.lblForgetPassword.TabIndex = 16;
            this.lblForgetPassword.Text = "忘记密码?";
            this.lblForgetPassword.Click += new System.EventHandler(this.lblRegist_Click);
            // 
            // pictureBoxCancel
            // 
            this.pictureBoxCancel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pictureBoxCancel.Location = new System.Drawing.Point(226, 120);
            this.pictureBoxCancel.Name = "pictureBoxCancel";
            this.pictureBoxCancel.Size = new System.Drawing.Size(80, 24);
            this.pictureBoxCancel.TabIndex = 15;
            this.pictureBoxCancel.TabStop = false;
            this.pictureBoxCancel.Tag = "btn9";
            this.pictureBoxCancel.Click += new System.EventHandler(this.pictureBoxCancel_Click);
            // 
            // pictureBoxOK
            // 
            this.pictureBoxOK.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pictureBoxOK.InitialImage = null;
            this.pictureBoxOK.Location = new System.Drawing.Point(144, 120);
            this.pictureBoxOK.Name = "pictureBoxOK";
            this.pictureBoxOK.Size = new System.Drawing.Size(76, 24);
            this.pictureBoxOK.TabIndex = 14;
            this.pictureBoxOK.TabStop = false;
            this.pictureBoxOK.Tag = "btn9";
            this.pictureBoxOK.Click += new System.EventHandler(this.pictureBoxOK_Click);
            // 
            // checkBoxDefault
            // 
            this.checkBoxDefault.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxDefault.Location = new System.Drawing.Point(99, 143);
            this.checkBoxDefault.Name = "checkBoxDefault";
            this.checkBoxDefault.Size = new System.Drawing.Size(73, 24);
            this.checkBoxDefault.TabIndex = 13;
            this.checkBoxDefault.Text = "自动登录";
            this.checkBoxDefault.UseVisualStyleBackColor = false;
            this.checkBoxDefault.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(13, 62);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "用户名:";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(76, 59);
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(162, 21);
            this.textBoxUsername.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(13, 91);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 12);
            this.label2.TabIndex = 18;
            this.label2.Text = "密码:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(76, 88);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(162, 21);
            this.textBoxPassword.TabIndex = 19;
            // 
            // pictureBoxLogin
            // 
            this.pictureBoxLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(243)))), ((int)(((byte)(193)))));
            this.pictureBoxLogin.Location = new System.Drawing.Point(375, 12);
            this.pictureBoxLogin.Name = "pictureBoxLogin";
            this.pictureBoxLogin.Size = new System.Drawing.Size(129, 24);
            this.pictureBoxLogin.TabIndex = 20;
            this.pictureBoxLogin.TabStop = false;
            this.pictureBoxLogin.Tag = "";
            // 
            // labelLogin
            // 
            this.labelLogin.AutoSize = true;
            this.labelLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(243)))), ((int)(((byte)(193)))));
            this.labelLogin.Font = new System.Drawing.Font("宋体", 10F);
            this.labelLogin.Location = new System.Drawing.Point(372, 39);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(63, 14);
            this.labelLogin.TabIndex = 21;
            this.labelLogin.Text = "正在登录";
            // 
            // chkRemberUserName
            // 
            this.chkRemberUserName.AutoSize = true;
            this.chkRemberUserName.BackColor = System.Drawing.Color.Transparent;
            this.chkRemberUserName.Checked = true;
            this.chkRemberUserName.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRemberUserName.Location = new System.Drawing.Point(253, 58);
            this.chkRemberUserName.Name = "chkRemberUserName";
            this.chkRemberUserName.Size = new System.Drawing.Size(72, 16);
            this.chkRemberUserName.TabIndex = 22;
            this.chkRemberUserName.Text = "记住账号";
            this.chkRemberUserName.UseVisualStyleBackColor = true;
            this.chkRemberUserName.Visible = false;
            this.chkRemberUserName.CheckedChanged += new System.EventHandler(this.chkDisAct_Show);
            // 
            // chkRemberPassword
            // 
            this.chkRemberPassword.AutoSize = true;
            this.chkRemberPassword.BackColor = System.Drawing.Color.Transparent;
            this.chkRemberPassword.Location = new System.Drawing.Point(60, 120);
            this.chkRemberPassword.Name = "chkRemberPassword";
            this.chkRemberPassword.Size = new System.Drawing.Size(72, 16);
            this.chkRemberPassword.TabIndex = 23;
            this.chkRemberPassword.Text = "记住密码";
            this.chkRemberPassword.UseVisualStyleBackColor = true;
            this.chkRemberPassword.CheckedChanged += new System.EventHandler(this.chkDisAct_Show);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Location = new System.Drawing.Point(-21, 156);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(604, 10);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Visible = false;
            // 
            // chkUseActing
            // 
            this.chkUseActing.AutoSize = true;
            this.chkUseActing.BackColor = System.Drawing.Color.Transparent;
            this.chkUseActing.Location = new System.Drawing.Point(18, 157);
            this.chkUseActing.Name = "chkUseActing";
            this.chkUseActing.Size = new System.Drawing.Size(108, 16);
            this.chkUseActing.TabIndex = 26;
            this.chkUseActing.Text = "使用代理服务器";
            this.chkUseActing.UseVisualStyleBackColor = false;
            this.chkUseActing.CheckedChanged += new System.EventHandler(this.chkUseActing_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(133, 159);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 27;
            this.label3.Text = "代理地址";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(133, 181);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 12);
            this.label4.TabIndex = 28;
            this.label4.Text = "端口号";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(133, 204);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 29;
            this.label5.Text = "用户名";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Location = new System.Drawing.Point(133, 227);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 30;
            this.label6.Text = "密码";
            // 
            // txtActingPort
            // 
            this.txtActingPort.Enabled = false;
            this.txtActingPort.Location = new System.Drawing.Point(189, 178);
            this.txtActingPort.Name = "txtActingPort";
            this.txtActingPort.Size = new System.Drawing.Size(125, 21);
            this.txtActingPort.TabIndex = 31;
            // 
            // txtActingIp
            // 
            this.txtActingIp.Enabled = false;
            this.txtActingIp.Location = new System.Drawing.Point(189, 156);
            this.txtActingIp.Name = "txtActingIp";
            this.txtActingIp.Size = new System.Drawing.Size(125, 21);
            this.txtActingIp.TabIndex = 32;
            // 
            // txtActingUsername
            // 
            this.txtActingUsername.Enabled = false;
            this.txtActingUsername.Location = new System.Drawing.Point(189, 201);
            this.txtActingUsername.Name = "txtActingUsername";
            this.txtActingUsername.Size = new System.Drawing.Size(125, 21);
            this.txtActingUsername.TabIndex = 33;
            // 
            // txtActingPassword
            // 
            this.txtActingPassword.Enabled = false;
            this.txtActingPassword.Location = new System.Drawing.Point(189, 224);
            this.txtActingPassword.Name = "txtActingPassword";
            this.txtActingPassword.Size = new System.Drawing.Size(125, 21);
            this.txtActingPassword.TabIndex = 34;
            // 
            // btnAdvertise
            // 
            this.btnAdvertise.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnAdvertise.BackColor = System.Drawing.Color.Transparent;
            this.btnAdvertise.Location = new System.Drawing.Point(292, 0);
            this.btnAdvertise.Name = "btnAdvertise";
            this.btnAdvertise.Size = new System.Drawing.Size(36, 158);
            this.btnAdvertise.TabIndex = 35;
            this.btnAdvertise.Text = "广告";
            this.btnAdvertise.UseVisualStyleBackColor = false;
            this.btnAdvertise.Visible = false;
            this.btnAdvertise.Click += new System.EventHandler(this.btnAdvertise_Click);
            // 
            // pictureBoxSet
            // 
            this.pictureBoxSet.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.pictureBoxSet.InitialImage = null;
            this.pictureBoxSet.Location = new System.Drawing.Point(12, 134);
            this.pictureBoxSet.Name = "pictureBoxSet";
            this.pictureBoxSet.Size = new System.Drawing.Size(72, 24);
            this.pictureBoxSet.TabIndex = 36;
            this.pictureBoxSet.TabStop = false;
            this.pictureBoxSet.Tag = "btn9";
            this.pictureBoxSet.Visible = false;
            this.pictureBoxSet.Click += new System.EventHandler(this.pictureBoxSet_Click);
            // 
            // pictureBoxAD
            // 
            this.pictureBoxAD.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(243)))), ((int)(((byte)(193)))));
            this.pictureBoxAD.Location = new System.Drawing.Point(375, 91);
            this.pictureBoxAD.Name = "pictureBoxAD";
            this.pictureBoxAD.Size = new System.Drawing.Size(129, 24);
            this.pictureBoxAD.TabIndex = 20;
            this.pictureBoxAD.TabStop = false;
            this.pictureBoxAD.Tag = "";
            // 
            // FrmLogin
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(319, 146);
            this.Controls.Add(this.pictureBoxSet);
            this.Controls.Add(this.btnAdvertise);
            this.Controls.Add(this.txtActingPassword);
            this.Controls.Add(this.txtActingUsername);
            this.Controls.Add(this.txtActingIp);
            this.Controls.Add(this.txtActingPort);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.chkUseActing);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chkRemberPassword);
            this.Controls.Add(this.chkRemberUserName);
            this.Controls.Add(this.checkBoxDefault);
            this.Controls.Add(this.labelLogin);
            this.Controls.Add(this.pictureBoxAD);
            this.Controls.Add(this.pictureBoxLogin);
            this.Controls.Add(this.lblRegist);
            this.Controls.Add(this.lblForgetPassword);
            this.Controls.Add(this.pictureBoxCancel);
            this.Controls.Add(this.pictureBoxOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxUsername);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxPassword);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.Load += new System.EventHandler(this.FrmLogin_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxOK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAD)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #region 控件操作方法
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBoxCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictureBoxOK_Click(object sender, EventArgs e)
        {
            // Shows the progress animation and locks the inputs while the check runs; each failure
            // path below restores both before returning.
            labelLogin.Visible = pictureBoxLogin.Visible = true;
            pictureBoxOK.Enabled = textBoxUsername.Enabled = textBoxPassword.Enabled = false;
            if (m_ISetting != null)
            {
                // An inactive account sends focus back to the user name and keeps the typed
                // password.
                if (!m_ISetting.IsActiveAccount(textBoxUsername.Text))
                {
                    labelLogin.Visible = pictureBoxLogin.Visible = false;
                    pictureBoxOK.Enabled = textBoxUsername.Enabled = textBoxPassword.Enabled = true;
                    textBoxUsername.Focus();
                    return;
                }

                // A rejected login clears only the password box and focuses it for re-entry.
                if (!m_ISetting.Login(textBoxUsername.Text, textBoxPassword.Text))
                {
                    labelLogin.Visible = pictureBoxLogin.Visible = false;
                    pictureBoxOK.Enabled = textBoxUsername.Enabled = textBoxPassword.Enabled = true;
                    textBoxPassword.Text = "";
                    textBoxPassword.Focus();
                    return;
                }

                // These settings are written only after a successful login, so a failed attempt
                // leaves the stored preferences unchanged.
                m_ISetting.IsAutoLogin = checkBoxDefault.Checked;
                m_ISetting.DefaultUserName = textBoxUsername.Text;
                if (checkBoxDefault.Checked)
                {
                    m_ISetting.DefaultPassword = textBoxPassword.Text;
                }
                else
                {
                    m_ISetting.DefaultPassword = "";
                }
                // This assignment runs after the auto-login branch above, so the remember-password
                // box decides the DefaultPassword value that is finally kept.
                m_ISetting.RemberPassword = chkRemberPassword.Checked;
                if (chkRemberPassword.Checked)
                {
                    m_ISetting.DefaultPassword = textBoxPassword.Text;
                }
                else
                {
                    m_ISetting.DefaultPassword = "";
                }

                DialogResult = DialogResult.OK;
            }
        }

        private void ChangePictureInPictureBox(PictureBox pic, int nTag)
        {
            // Builds the file name from the fourth character of the Tag plus the state number; for
            // Tag "btn9" and nTag 1 this loads image\PicBtn91.bmp.
            pic.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "image", "PicBtn" + pic.Tag.ToString().Substring(3, 1) + nTag.ToString() + ".bmp"));
        }

        private void picBtn_MouseEnter(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            // Disabled buttons keep their current image, so a locked OK button does not react to
            // hover while a login is in progress.
            if (pic == null || !pic.Enabled) return;
            ChangePictureInPictureBox(pic, 2);
        }

        private void picBtn_MouseLeave(object sender, EventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic == null || !pic.Enabled) return;
            ChangePictureInPictureBox(pic, 1);
        }

        private void pic_Paint(object sender, PaintEventArgs e)
        {
            PictureBox pic = sender as PictureBox;
            if (pic != null)
            {
                // Picks the caption by sender: the cancel box gets the exit caption, and every
                // other wired button gets the login caption.
                string text = (sender == pictureBoxCancel) ? "退 出" : "登 录";
                SizeF sf = e.Graphics.MeasureString(text, this.Font);
                // Centres the text, for example an 80-pixel-wide box with 30-pixel text starts
                // drawing at x = 25.
                e.Graphics.DrawString(text, this.Font, new SolidBrush(Color.Black), ((float)(pic.Width - sf.Width) / 2), ((float)(pic.Height - sf.Height) / 2));
            }
        }
        private void chkDisAct_Show(object sender, EventArgs e)
        {
            // Any change to either remember box disables the auto-login box for the rest of this
            // dialog's life; nothing re-enables it.
            checkBoxDefault.Enabled = false;
        }


        private void FrmLogin_Load(object sender, EventArgs e)
        {
            this.BackgroundImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Image", "JobLoginBg.bmp"));
            Image img = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Image", "login.gif"));
            pictureBoxLogin.Size = img.Size;
            pictureBoxLogin.Image = img;
            // The animation and its caption stay hidden until an OK click shows them.
            pictureBoxLogin.Visible = labelLogin.Visible = false;

            // Only direct children of the form are visited, so picture boxes nested in other
            // containers are not wired.
            foreach (Control c in Controls)
            {
                PictureBox pic = c as PictureBox;
                if (pic == null) continue;
                // Skips boxes with an empty Tag, such as pictureBoxLogin and pictureBoxAD, so only
                // the "btn" boxes get hover images.
                if (string.IsNullOrEmpty(pic.Tag.ToString())) continue;
                string tag = pic.Tag.ToString();
                if (tag.Substring(0, 3) == "btn")
                {
                    pic.MouseEnter += new EventHandler(picBtn_MouseEnter);
                    pic.MouseLeave += new EventHandler(picBtn_MouseLeave);
                    pic.Paint += new PaintEventHandler(pic_Paint);
                    ChangePictureInPictureBox(pic, 1);
                    // Each button is resized to its loaded normal-state image, overriding the
                    // designer size.
                    pic.Size = pic.Image.Size;
                }

            }
        }

        private void SetUi()
        {
            this.Text = "求才宝登录";
            Height = 178;
            Width = 347;
            this.MinimizeBox = true;

            Point p = new Point();

            label1.Text = "企业登录账号:";
            label1.Height = 12;
            label1.Width = 72;
            p = new Point(5, 78);
            label1.Location = p;
            label1.ForeColor = Color.Gray;
            label2.Text = "登录密码:";
            label2.Height = 12;
            label2.Width = 72;
            p = new Point(5, 102);
            label2.Location = p;
            label2.ForeColor = Color.Gray;

            textBoxUsername.Height = 21;
            textBoxUsername.Width = 115;
            p = new Point(90, 74);
            textBoxUsername.Location = p;

            textBoxPassword.Height = 21;
            textBoxPassword.Width = 115;
            p = new Point(90, 100);
            textBoxPassword.Location = p;

            chkRemberUserName.Text = "记住账号";
            chkRemberUserName.Visible = true;
            chkRemberUserName.Height = 16;
            chkRemberUserName.Width = 72;
            p = new Point(209, 74);
            chkRemberUserName.Location = p;

            chkRemberPassword.Text = "记住密码";
            chkRemberPassword.Visible = true;
            chkRemberPassword.Height = 16;
            chkRemberPassword.Width = 72;
            p = new Point(209, 99);
            chkRemberPassword.Location = p;

            checkBoxDefault.Text = "自动登录";
            checkBoxDefault.Visible = true;
            checkBoxDefault.Height = 24;
            checkBoxDefault.Width = 73;
            p = new Point(209, 120);
            checkBoxDefault.Location = p;

            btnAdvertise.Text = "广告";
            btnAdvertise.Visible = true;
            btnAdvertise.Height = 156;
            btnAdvertise.Width = 29;
            p = new Point(340, 0);
            btnAdvertise.Location = p;

            pictureBoxOK.Height = 17;
            pictureBoxOK.Width = 45;
            p = new Point(282, 125);
            pictureBoxOK.Location = p;
            pictureBoxOK.Visible = true;

            pictureBoxSet.Height = 17;
            pictureBoxSet.Width = 45;
            p = new Point(15, 125);
            pictureBoxSet.Location = p;
            pictureBoxSet.Visible = true;
            pictureBoxCancel.Visible = false;


            groupBox1.Height = 10;
            groupBox1.Width = 604;
            p = new Point(0, 151);
            groupBox1.Location = p;

            lblRegist.Height = 16;
            lblRegist.Width = 56;
            p = new Point(282, 77);
            lblRegist.Location = p;

            lblForgetPassword.Height = 16;
            lblForgetPassword.Width = 64;
            p = new Point(282, 101);
            lblForgetPassword.Location = p;

            textBoxPassword.ForeColor = System.Drawing.Color.Chocolate;
            textBoxUsername.ForeColor = System.Drawing.Color.Chocolate;
            checkBoxDefault.ForeColor = System.Drawing.Color.Chocolate;
            chkRemberPassword.ForeColor = System.Drawing.Color.Chocolate;
            chkRemberUserName.ForeColor = System.Drawing.Color.Chocolate;
            lblForgetPassword.ForeColor = System.Drawing.Color.Chocolate;
            lblRegist.ForeColor = System.Drawing.Color.Chocolate;

            chkUseActing.ForeColor = System.Drawing.Color.DimGray;
            label1.ForeColor = System.Drawing.Color.DimGray;
            label2.ForeColor = System.Drawing.Color.DimGray;
            label3.ForeColor = System.Drawing.Color.DimGray;
            label4.ForeColor = System.Drawing.Color.DimGray;
            label5.ForeColor = System.Drawing.Color.DimGray;
            label6.ForeColor = System.Drawing.Color.DimGray;

            Image img = null;
            img = Image.FromFile(Application.StartupPath + "\\Image\\denglu.jpg");
            pictureBoxOK.Image = img;
            img = Image.FromFile(Application.StartupPath + "\\Image\\shezhi.jpg");
            pictureBoxSet.Image = img;
        }

        private void lblRegist_Click(object sender, EventArgs e)
        {
            // Serves both link labels and opens whatever address the static Login method placed in
            // the clicked label's Tag.
            Process.Start(((Label)sender).Tag.ToString());
        }
        #endregion

        private void btnAdvertise_Click(object sender, EventArgs e)
        {
            //广告事件
            if(this.Width==372 )
            {
                this.Width = 400;
            }
            else if (this.Width == 400)
            {
                this.Width = 372;
            }
        }

        private void pictureBoxSet_Click(object sender, EventArgs e)
        {
            //设置事件
            if (this.Height == 285)
            {
                this.Height = 178;
            }
            else if (this.Height == 178)
            {
                this.Height = 285;
            }
        }

        private void chkUseActing_CheckedChanged(object sender, EventArgs e)
        {
            ChangeEnable(chkUseActing.Checked);
        }
        private void ChangeEnable(bool enable)
        {
            this.txtActingIp.Enabled = enable;
            this.txtActingPassword.Enabled = enable;
            this.txtActingPort.Enabled = enable;
            this.txtActingUsername.Enabled = enable;

            // Unticking the proxy option also clears all four proxy fields.
            if (!enable)
            {
                this.txtActingIp.Text = "";
                this.txtActingPassword.Text = "";
                this.txtActingPort.Text = "";
                this.txtActingUsername.Text = "";
            }
        }
    }
}
