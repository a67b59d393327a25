/*
 * Edits a task's automatic run options in a dialog. An AutoExecuteSetting helper builds the run
 * controls inside grpExecutSetting, a check box turns auto processing on, and the save group
 * collects a keyword-tag flag, a target folder and extra tags. Save options travel as one string,
 * "flag|folderID|tags", and the folder ID lives in m_AutoSaveDirID, set by the browse button or by
 * that string. Auto processing enables the save box, and the save group is usable only while that
 * box is enabled and checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI.SystemSetting;
using SYRAVIO.VALBETOR.UI.DataManagerForm;

namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// FrmAutoSetting 的摘要说明。
	/// </summary>
	public class FrmAutoSetting : FrmDlgInfoBase
	{
		protected System.Windows.Forms.GroupBox grpExecutSetting;
		private System.Windows.Forms.CheckBox chkAutoSave;
		private System.Windows.Forms.CheckBox chkAutoDispose;
		protected System.Windows.Forms.GroupBox grpSave;
		private System.Windows.Forms.TextBox txtSavePath;
		private System.Windows.Forms.Label lblOtherTag;
		private System.Windows.Forms.TextBox txtOtherTag;
		private System.Windows.Forms.Label lblSaveDir;
		private System.Windows.Forms.CheckBox chkKeywordAsTag;
		protected internal System.Windows.Forms.PictureBox picBrowse;
		private System.Windows.Forms.TreeView m_SrcDataClass;

		private AutoExecuteSetting m_AutoExecuteSetting;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// -1 means no save folder has been picked; the AutoSaveSetting setter loads a path for
		/// any stored ID from zero (the root folder) up.
		/// </summary>
		private int m_AutoSaveDirID = -1;
		public FrmAutoSetting()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="IDlgInfo">对话框信息接口</param>
		/// <param name="HideDispose">是否隐藏自动处理和自动存盘设置</param>
		/// <param name="SrcDataClass">选择存盘目录时使用的目录树</param>
		public FrmAutoSetting(IDialogInfoOption IDlgInfo, bool HideDispose, TreeView SrcDataClass)
			:base(IDlgInfo)
		{
			InitializeComponent();

			m_AutoExecuteSetting = new AutoExecuteSetting(IDlgInfo.GetLableText("AutoCaptionString"));
			// The inset is 8 pixels on the left and 12 at the top, with 16 taken off each axis;
			// the designer's 320x120 group gives Rectangle(8, 12, 304, 104).
			m_AutoExecuteSetting.CreateControls(grpExecutSetting.Controls,new Rectangle(8,12,grpExecutSetting.Width - 16,grpExecutSetting.Height-16));
			m_SrcDataClass = SrcDataClass;
			if(HideDispose)
			{
				// Shrinks the form and raises both buttons by the same 110 pixels, so the buttons
				// move from 256 to 146 and stay below the remaining controls.
				grpSave.Visible = chkAutoSave.Visible = chkAutoDispose.Visible = false;
				Height -= 110;
				this.picOK.Top -= 110;
				this.picCancel.Top -= 110;
			}
		}

		/// <summary>
		/// 清除所有正在使用的资源。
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
			this.grpExecutSetting = new System.Windows.Forms.GroupBox();
			this.chkAutoSave = new System.Windows.Forms.CheckBox();
			this.chkAutoDispose = new System.Windows.Forms.CheckBox();
			this.grpSave = new System.Windows.Forms.GroupBox();
			this.picBrowse = new System.Windows.Forms.PictureBox();
			this.chkKeywordAsTag = new System.Windows.Forms.CheckBox();
			this.lblSaveDir = new System.Windows.Forms.Label();
			this.txtSavePath = new System.Windows.Forms.TextBox();
			this.lblOtherTag = new System.Windows.Forms.Label();
			this.txtOtherTag = new System.Windows.Forms.TextBox();
			this.grpSave.SuspendLayout();
			this.SuspendLayout();
			// 
			// picCancel
			// 
			this.picCancel.Location = new System.Drawing.Point(200, 256);
			this.picCancel.Name = "picCancel";
			// 
			// picOK
			// 
			this.picOK.Location = new System.Drawing.Point(80, 256);
			this.picOK.Name = "picOK";
			// 
			// grpExecutSetting
			// 
			this.grpExecutSetting.ForeColor = System.Drawing.Color.Navy;
			this.grpExecutSetting.Location = new System.Drawing.Point(16, 8);
			this.grpExecutSetting.Name = "grpExecutSetting";
			this.grpExecutSetting.Size = new System.Drawing.Size(320, 120);
			this.grpExecutSetting.TabIndex = 20;
			this.grpExecutSetting.TabStop = false;
			this.grpExecutSetting.Text = "运行设置";
			// 
			// chkAutoSave
			// 
			this.chkAutoSave.Enabled = false;
			this.chkAutoSave.Location = new System.Drawing.Point(16, 160);
			this.chkAutoSave.Name = "chkAutoSave";
			this.chkAutoSave.TabIndex = 21;
			this.chkAutoSave.Text = "checkBox1";
			this.chkAutoSave.CheckedChanged += new System.EventHandler(this.chkAutoSave_CheckedChanged);
			// 
			// chkAutoDispose
			// 
			this.chkAutoDispose.Location = new System.Drawing.Point(16, 136);
			this.chkAutoDispose.Name = "chkAutoDispose";
			this.chkAutoDispose.Size = new System.Drawing.Size(80, 24);
			this.chkAutoDispose.TabIndex = 22;
			this.chkAutoDispose.Text = "checkBox1";
			this.chkAutoDispose.CheckedChanged += new System.EventHandler(this.chkAutoDispose_CheckedChanged);
			// 
			// grpSave
			// 
			this.grpSave.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.picBrowse,
																				  this.chkKeywordAsTag,
																				  this.lblSaveDir,
																				  this.txtSavePath,
																				  this.lblOtherTag,
																				  this.txtOtherTag});
			this.grpSave.Enabled = false;
			this.grpSave.ForeColor = System.Drawing.Color.Navy;
			this.grpSave.Location = new System.Drawing.Point(96, 128);
			this.grpSave.Name = "grpSave";
			this.grpSave.Size = new System.Drawing.Size(240, 112);
			this.grpSave.TabIndex = 23;
			this.grpSave.TabStop = false;
			// 
			// picBrowse
			// 
			this.picBrowse.Location = new System.Drawing.Point(168, 48);
			this.picBrowse.Name = "picBrowse";
			this.picBrowse.Size = new System.Drawing.Size(49, 32);
			this.picBrowse.TabIndex = 23;
			this.picBrowse.TabStop = false;
			this.picBrowse.Tag = "btn1Browse";
			this.picBrowse.Click += new System.EventHandler(this.picBrowse_Click);
			// 
			// chkKeywordAsTag
			// 
			this.chkKeywordAsTag.Checked = true;
			this.chkKeywordAsTag.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkKeywordAsTag.Location = new System.Drawing.Point(8, 36);
			this.chkKeywordAsTag.Name = "chkKeywordAsTag";
			this.chkKeywordAsTag.Size = new System.Drawing.Size(160, 24);
			this.chkKeywordAsTag.TabIndex = 22;
			this.chkKeywordAsTag.Text = "checkBox1";
			// 
			// lblSaveDir
			// 
			this.lblSaveDir.AutoSize = true;
			this.lblSaveDir.Location = new System.Drawing.Point(8, 63);
			this.lblSaveDir.Name = "lblSaveDir";
			this.lblSaveDir.Size = new System.Drawing.Size(42, 17);
			this.lblSaveDir.TabIndex = 5;
			this.lblSaveDir.Text = "label1";
			// 
			// txtSavePath
			// 
			this.txtSavePath.Location = new System.Drawing.Point(8, 80);
			this.txtSavePath.Name = "txtSavePath";
			this.txtSavePath.ReadOnly = true;
			this.txtSavePath.Size = new System.Drawing.Size(224, 21);
			this.txtSavePath.TabIndex = 4;
			this.txtSavePath.Text = "";
			this.txtSavePath.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblOtherTag
			// 
			this.lblOtherTag.AutoSize = true;
			this.lblOtherTag.Location = new System.Drawing.Point(8, 16);
			this.lblOtherTag.Name = "lblOtherTag";
			this.lblOtherTag.Size = new System.Drawing.Size(42, 17);
			this.lblOtherTag.TabIndex = 3;
			this.lblOtherTag.Text = "label1";
			// 
			// txtOtherTag
			// 
			this.txtOtherTag.Location = new System.Drawing.Point(64, 14);
			this.txtOtherTag.Name = "txtOtherTag";
			this.txtOtherTag.Size = new System.Drawing.Size(32, 21);
			this.txtOtherTag.TabIndex = 2;
			this.txtOtherTag.Text = "";
			this.txtOtherTag.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// FrmAutoSetting
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(352, 296);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpSave,
																		  this.chkAutoDispose,
																		  this.chkAutoSave,
																		  this.grpExecutSetting});
			this.Name = "FrmAutoSetting";
			this.Controls.SetChildIndex(this.picOK, 0);
			this.Controls.SetChildIndex(this.picCancel, 0);
			this.Controls.SetChildIndex(this.grpExecutSetting, 0);
			this.Controls.SetChildIndex(this.chkAutoSave, 0);
			this.Controls.SetChildIndex(this.chkAutoDispose, 0);
			this.Controls.SetChildIndex(this.grpSave, 0);
			this.grpSave.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		
		/// <summary>
		/// 初始化窗体上的控件
		/// </summary>
		protected override void LoadPictures()
		{
			base.LoadPictures();
			txtOtherTag.Left = lblOtherTag.Left + lblOtherTag.Width;
			txtOtherTag.Width = grpSave.Width - txtOtherTag.Left - 20;
		}

		private void chkAutoSave_CheckedChanged(object sender, System.EventArgs e)
		{
			grpSave.Enabled = chkAutoSave.Enabled && chkAutoSave.Checked;
		}

		private void chkAutoDispose_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking auto processing disables the save box but keeps its check; the save group
			// and AutoSaveSetting then treat saving as off until it is checked again.
			chkAutoSave.Enabled = chkAutoDispose.Checked;
			grpSave.Enabled = chkAutoSave.Enabled && chkAutoSave.Checked;
		}

		private void picBrowse_Click(object sender, System.EventArgs e)
		{
			FrmSelectDir Frm = new FrmSelectDir(m_IGetInfo,100,true,m_SrcDataClass);
			if(Frm.ShowDialog() == DialogResult.OK)
			{
				EntityDirectory Node = (EntityDirectory) Frm.SelectNode.Tag;
				m_AutoSaveDirID = Node.TBID;
				txtSavePath.Text = Node.Path;
			}
			// ShowDialog does not dispose the form on close, so it is released here whether or not
			// a folder was chosen.
			Frm.Dispose();
		}
		public void SetAutoSaveSetting()
		{
			chkAutoDispose.Enabled = false;
		}
		/// <summary>
		/// 获取或设置自动运行控制
		/// </summary>
		public string AutoExecuteSetting
		{
			get
			{
				return m_AutoExecuteSetting.Value;
			}
			set
			{
				m_AutoExecuteSetting.Value = value;
			}
		}
		/// <summary>
		/// 获取或设置自动处理控制
		/// </summary>
		public string AutoDispose
		{
			get
			{
				return chkAutoDispose.Checked ? "1" : "0";
			}
			set
			{
				chkAutoDispose.Checked = value == "1";
			}
		}

		/// <summary>
		/// 获取或设置自动存盘参数
		/// </summary>
		public string AutoSaveSetting
		{
			get
			{
				// Saving counts only when the save box is enabled and checked. With keyword tags
				// on, folder 12 and extra tags " ab ", the result is "1|12|ab".
				if(chkAutoSave.Enabled && chkAutoSave.Checked)
				{
					string Str = chkKeywordAsTag.Checked ? "1" : "0";
					Str += '|';
					Str += m_AutoSaveDirID.ToString();
					Str += '|';
					Str += txtOtherTag.Text.Trim();
					return Str;
				}
				else
					return "";
			}
			set
			{
				string[] StrArrs = value.Split('|');

				// A value without exactly three parts, such as the empty string the getter returns
				// when saving is off, unchecks auto save. Checking the box here does not enable
				// it; only AutoDispose does.
				if(StrArrs.Length == 3)
				{
					chkAutoSave.Checked = true;
					chkKeywordAsTag.Checked = StrArrs[0] == "1";
					m_AutoSaveDirID = Convert.ToInt32(StrArrs[1]);
					// A negative ID leaves the path empty, and CheckData then refuses the form
					// while auto save is on.
					if(m_AutoSaveDirID >= 0)
						txtSavePath.Text = new EntityDirectory(m_AutoSaveDirID).Path;
					else
						txtSavePath.Text = "";
					txtOtherTag.Text = StrArrs[2];
				}
				else
					chkAutoSave.Checked = false;
			}
		}

		/// <summary>
		/// Captions needs at least five '|' parts: part 0 or 4 for auto processing on or off, 1 as
		/// the folder prefix, 2 for keyword tags and 3 as the extra-tag prefix. For "1" and "0|7|x"
		/// the result is part 0, then part 1 with folder 7's path, then part 3 with "x".
		/// </summary>
		public static string GetAutoDisposeDescription(string AutoDispose,string AutoSaveSetting,string Captions)
		{
			string[] Captionss = Captions.Split('|');
			string AutoDesc = ""; 
			if(AutoDispose == "1")
					AutoDesc += Captionss[0];
				else
					AutoDesc += Captionss[4];
			string[] AutoSaveSettings = AutoSaveSetting.Split('|');

			if(AutoSaveSettings.Length == 3)
			{
				int DirID = Convert.ToInt32(AutoSaveSettings[1]);
				// Only positive IDs add a folder, so both the root ID 0 and the unset -1 add
				// nothing.
				if(DirID > 0)
					AutoDesc += Captionss[1] + new EntityDirectory(DirID).Path;//存盘的目录
				if(AutoSaveSettings[0] == "1")
					AutoDesc += Captionss[2];//使用关键词作标签
				if(AutoSaveSettings[2].Length > 0)
					AutoDesc += Captionss[3] + AutoSaveSettings[2];//其它标签
			}
			return AutoDesc;
		}
		/// <summary>
		/// 这个方法检查数据输入范围的合法性
		/// </summary>
		/// <returns>如果为真表示通过检查，否则为假。</returns>
		protected override bool CheckData()
		{
			// This exact helper value is refused, and the message points at the helper's combo
			// box.
			if("I\n0\n0" == m_AutoExecuteSetting.Value)
			{
				ShowMessage(5001,m_AutoExecuteSetting.Combox_IM);//必须选择一种自动执行方式
				return false;
			}
			if(chkAutoSave.Enabled && chkAutoSave.Checked && txtSavePath.Text.Length == 0)
			{
				ShowMessage(5002,txtSavePath);//必须选择存盘的目录
				return false;
			}
			return true;
		}
	}
}
