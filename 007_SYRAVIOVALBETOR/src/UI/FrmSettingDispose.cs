/*
 * Edits a TaskSetting in a dialog. The two-argument constructor copies the setting's five numbers
 * and three flags into the boxes, and CheckData validates the typed numbers. UpdateData then
 * parses them back through m_Setting. Its int.Parse and short.Parse calls throw on non-numeric
 * text, so UpdateData depends on CheckData having accepted every box.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SYRAVIO.VALBETOR.Setting;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// FrmSettingDispose 的摘要说明。
	/// </summary>
	public class FrmSettingDispose : FrmDlgInfoBase
	{
		private System.Windows.Forms.CheckBox chkDeleteTitleNull;
		private System.Windows.Forms.CheckBox chkDeleteAbstractNull;
		private System.Windows.Forms.Label lblSettingKeywordSum;
		private System.Windows.Forms.TextBox txtKeywordSum;
		private System.Windows.Forms.TextBox txtAbsMinSize;
		private System.Windows.Forms.Label lblSettingMinSize;
		private System.Windows.Forms.TextBox txtAbsMaxSize;
		private System.Windows.Forms.Label lblSettingMaxSize;
		private System.Windows.Forms.TextBox txtTempTaskKeywordSum;
		private System.Windows.Forms.Label lblTempTaskKeywordSum;
		private System.Windows.Forms.TextBox txtThreadCount;
		private System.Windows.Forms.Label lblDisposeThreadCount;
		private System.Windows.Forms.CheckBox chkAutoShowDisposeResult;


		/// <summary>
		/// Set only by the two-argument constructor, and UpdateData writes into it, so the
		/// parameterless constructor leaves it null.
		/// </summary>
		private TaskSetting m_Setting;

		private System.ComponentModel.IContainer components = null;

		public FrmSettingDispose()
		{
			InitializeComponent();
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
			this.chkDeleteTitleNull = new System.Windows.Forms.CheckBox();
			this.chkDeleteAbstractNull = new System.Windows.Forms.CheckBox();
			this.lblSettingKeywordSum = new System.Windows.Forms.Label();
			this.txtKeywordSum = new System.Windows.Forms.TextBox();
			this.txtAbsMinSize = new System.Windows.Forms.TextBox();
			this.lblSettingMinSize = new System.Windows.Forms.Label();
			this.txtAbsMaxSize = new System.Windows.Forms.TextBox();
			this.lblSettingMaxSize = new System.Windows.Forms.Label();
			this.txtTempTaskKeywordSum = new System.Windows.Forms.TextBox();
			this.lblTempTaskKeywordSum = new System.Windows.Forms.Label();
			this.txtThreadCount = new System.Windows.Forms.TextBox();
			this.lblDisposeThreadCount = new System.Windows.Forms.Label();
			this.chkAutoShowDisposeResult = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// picCancel
			// 
			this.picCancel.Location = new System.Drawing.Point(200, 264);
			this.picCancel.Name = "picCancel";
			// 
			// picOK
			// 
			this.picOK.Location = new System.Drawing.Point(80, 264);
			this.picOK.Name = "picOK";
			// 
			// chkDeleteTitleNull
			// 
			this.chkDeleteTitleNull.Checked = true;
			this.chkDeleteTitleNull.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDeleteTitleNull.Location = new System.Drawing.Point(48, 8);
			this.chkDeleteTitleNull.Name = "chkDeleteTitleNull";
			this.chkDeleteTitleNull.Size = new System.Drawing.Size(192, 24);
			this.chkDeleteTitleNull.TabIndex = 11;
			this.chkDeleteTitleNull.Text = "checkBox1";
			// 
			// chkDeleteAbstractNull
			// 
			this.chkDeleteAbstractNull.Checked = true;
			this.chkDeleteAbstractNull.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDeleteAbstractNull.Location = new System.Drawing.Point(48, 39);
			this.chkDeleteAbstractNull.Name = "chkDeleteAbstractNull";
			this.chkDeleteAbstractNull.Size = new System.Drawing.Size(216, 24);
			this.chkDeleteAbstractNull.TabIndex = 23;
			this.chkDeleteAbstractNull.Text = "checkBox1";
			// 
			// lblSettingKeywordSum
			// 
			this.lblSettingKeywordSum.AutoSize = true;
			this.lblSettingKeywordSum.Location = new System.Drawing.Point(48, 71);
			this.lblSettingKeywordSum.Name = "lblSettingKeywordSum";
			this.lblSettingKeywordSum.Size = new System.Drawing.Size(42, 17);
			this.lblSettingKeywordSum.TabIndex = 24;
			this.lblSettingKeywordSum.Text = "label1";
			// 
			// txtKeywordSum
			// 
			this.txtKeywordSum.Location = new System.Drawing.Point(104, 71);
			this.txtKeywordSum.Name = "txtKeywordSum";
			this.txtKeywordSum.Size = new System.Drawing.Size(64, 21);
			this.txtKeywordSum.TabIndex = 25;
			this.txtKeywordSum.Text = "";
			this.txtKeywordSum.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// txtAbsMinSize
			// 
			this.txtAbsMinSize.Location = new System.Drawing.Point(104, 135);
			this.txtAbsMinSize.Name = "txtAbsMinSize";
			this.txtAbsMinSize.Size = new System.Drawing.Size(64, 21);
			this.txtAbsMinSize.TabIndex = 27;
			this.txtAbsMinSize.Text = "";
			this.txtAbsMinSize.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblSettingMinSize
			// 
			this.lblSettingMinSize.AutoSize = true;
			this.lblSettingMinSize.Location = new System.Drawing.Point(48, 135);
			this.lblSettingMinSize.Name = "lblSettingMinSize";
			this.lblSettingMinSize.Size = new System.Drawing.Size(42, 17);
			this.lblSettingMinSize.TabIndex = 26;
			this.lblSettingMinSize.Text = "label1";
			// 
			// txtAbsMaxSize
			// 
			this.txtAbsMaxSize.Location = new System.Drawing.Point(104, 167);
			this.txtAbsMaxSize.Name = "txtAbsMaxSize";
			this.txtAbsMaxSize.Size = new System.Drawing.Size(64, 21);
			this.txtAbsMaxSize.TabIndex = 29;
			this.txtAbsMaxSize.Text = "";
			this.txtAbsMaxSize.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblSettingMaxSize
			// 
			this.lblSettingMaxSize.AutoSize = true;
			this.lblSettingMaxSize.Location = new System.Drawing.Point(48, 167);
			this.lblSettingMaxSize.Name = "lblSettingMaxSize";
			this.lblSettingMaxSize.Size = new System.Drawing.Size(42, 17);
			this.lblSettingMaxSize.TabIndex = 28;
			this.lblSettingMaxSize.Text = "label2";
			// 
			// txtTempTaskKeywordSum
			// 
			this.txtTempTaskKeywordSum.Location = new System.Drawing.Point(104, 103);
			this.txtTempTaskKeywordSum.Name = "txtTempTaskKeywordSum";
			this.txtTempTaskKeywordSum.Size = new System.Drawing.Size(64, 21);
			this.txtTempTaskKeywordSum.TabIndex = 31;
			this.txtTempTaskKeywordSum.Text = "";
			this.txtTempTaskKeywordSum.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblTempTaskKeywordSum
			// 
			this.lblTempTaskKeywordSum.AutoSize = true;
			this.lblTempTaskKeywordSum.Location = new System.Drawing.Point(48, 103);
			this.lblTempTaskKeywordSum.Name = "lblTempTaskKeywordSum";
			this.lblTempTaskKeywordSum.Size = new System.Drawing.Size(42, 17);
			this.lblTempTaskKeywordSum.TabIndex = 30;
			this.lblTempTaskKeywordSum.Text = "label1";
			// 
			// txtThreadCount
			// 
			this.txtThreadCount.Location = new System.Drawing.Point(104, 199);
			this.txtThreadCount.Name = "txtThreadCount";
			this.txtThreadCount.Size = new System.Drawing.Size(64, 21);
			this.txtThreadCount.TabIndex = 29;
			this.txtThreadCount.Text = "";
			this.txtThreadCount.ImeMode = System.Windows.Forms.ImeMode.On;
			// 
			// lblDisposeThreadCount
			// 
			this.lblDisposeThreadCount.AutoSize = true;
			this.lblDisposeThreadCount.Location = new System.Drawing.Point(48, 199);
			this.lblDisposeThreadCount.Name = "lblDisposeThreadCount";
			this.lblDisposeThreadCount.Size = new System.Drawing.Size(42, 17);
			this.lblDisposeThreadCount.TabIndex = 28;
			this.lblDisposeThreadCount.Text = "label2";
			// 
			// chkAutoShowDisposeResult
			// 
			this.chkAutoShowDisposeResult.Checked = true;
			this.chkAutoShowDisposeResult.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAutoShowDisposeResult.Location = new System.Drawing.Point(48, 232);
			this.chkAutoShowDisposeResult.Name = "chkAutoShowDisposeResult";
			this.chkAutoShowDisposeResult.Size = new System.Drawing.Size(192, 24);
			this.chkAutoShowDisposeResult.TabIndex = 32;
			this.chkAutoShowDisposeResult.Text = "checkBox1";
			// 
			// FrmSettingDispose
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(352, 304);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkAutoShowDisposeResult,
																		  this.txtTempTaskKeywordSum,
																		  this.lblTempTaskKeywordSum,
																		  this.txtAbsMaxSize,
																		  this.lblSettingMaxSize,
																		  this.txtAbsMinSize,
																		  this.lblSettingMinSize,
																		  this.txtKeywordSum,
																		  this.lblSettingKeywordSum,
																		  this.chkDeleteAbstractNull,
																		  this.chkDeleteTitleNull,
																		  this.txtThreadCount,
																		  this.lblDisposeThreadCount});
			this.Name = "FrmSettingDispose";
			this.Controls.SetChildIndex(this.lblDisposeThreadCount, 0);
			this.Controls.SetChildIndex(this.txtThreadCount, 0);
			this.Controls.SetChildIndex(this.chkDeleteTitleNull, 0);
			this.Controls.SetChildIndex(this.picOK, 0);
			this.Controls.SetChildIndex(this.picCancel, 0);
			this.Controls.SetChildIndex(this.chkDeleteAbstractNull, 0);
			this.Controls.SetChildIndex(this.lblSettingKeywordSum, 0);
			this.Controls.SetChildIndex(this.txtKeywordSum, 0);
			this.Controls.SetChildIndex(this.lblSettingMinSize, 0);
			this.Controls.SetChildIndex(this.txtAbsMinSize, 0);
			this.Controls.SetChildIndex(this.lblSettingMaxSize, 0);
			this.Controls.SetChildIndex(this.txtAbsMaxSize, 0);
			this.Controls.SetChildIndex(this.lblTempTaskKeywordSum, 0);
			this.Controls.SetChildIndex(this.txtTempTaskKeywordSum, 0);
			this.Controls.SetChildIndex(this.chkAutoShowDisposeResult, 0);
			this.ResumeLayout(false);

		}
		#endregion

		public FrmSettingDispose(IDialogInfoOption IDlgInfo,TaskSetting Setting) : base(IDlgInfo)
		{
			m_Setting = Setting;
			// The controls are created here, so this must run before the lines below assign them;
			// those lines also override the designer's default of checked for all three boxes.
			InitializeComponent();
			txtTempTaskKeywordSum.Text= Setting.TempTaskKeywordSum.ToString();
			txtThreadCount.Text = Setting.DisposeThreadCount.ToString();
			txtKeywordSum.Text = Setting.KeywordSum.ToString();
			txtAbsMinSize.Text = Setting.AbsMinSize.ToString();
			txtAbsMaxSize.Text = Setting.AbsMaxSize.ToString();
			chkDeleteAbstractNull.Checked = Setting.DeleteAbstractNull;
			chkDeleteTitleNull.Checked = Setting.DeleteTitleNull;
			chkAutoShowDisposeResult.Checked = Setting.AutoShowDisposeResult;
		}
		/// <summary>
		/// 初始化窗体上的控件
		/// </summary>
		protected override void LoadPictures()
		{
			base.LoadPictures();
			LocateTwoControl(lblSettingMinSize,txtAbsMinSize);
			LocateTwoControl(lblSettingMaxSize,txtAbsMaxSize);
			LocateTwoControl(lblSettingKeywordSum,txtKeywordSum);
			LocateTwoControl(lblTempTaskKeywordSum,txtTempTaskKeywordSum);
			LocateTwoControl(lblDisposeThreadCount,txtThreadCount);
		}

		/// <summary>
		/// 这个方法检查数据输入范围的合法性
		/// </summary>
		/// <returns>如果为真表示通过检查，否则为假。</returns>
		protected override bool CheckData()
		{
			// The && chain stops at the first failing box, so the minimum size has passed its own
			// check before int.Parse reads it as the maximum's lower bound. A minimum of 300, for
			// example, makes 300 the bound for the maximum. Only the thread count gets an upper
			// bound, 80, which keeps it within short for UpdateData.
			return 
				CheckInputInt(txtKeywordSum,-1,4501) &&
				CheckInputInt(txtTempTaskKeywordSum,-1,4501) &&
				CheckInputInt(txtAbsMinSize,100,4502) && 
				CheckInputInt(txtThreadCount,0,80,4504) && 
				CheckInputInt(txtAbsMaxSize,int.Parse(txtAbsMinSize.Text),4503);
		}

		protected override void UpdateData()
		{
			m_Setting.AutoShowDisposeResult = chkAutoShowDisposeResult.Checked;
			m_Setting.DeleteAbstractNull = chkDeleteAbstractNull.Checked;
			m_Setting.DeleteTitleNull = chkDeleteTitleNull.Checked;
			m_Setting.AbsMaxSize= int.Parse(txtAbsMaxSize.Text);
			m_Setting.AbsMinSize= int.Parse(txtAbsMinSize.Text);
			m_Setting.KeywordSum = int.Parse(txtKeywordSum.Text);
			m_Setting.TempTaskKeywordSum = int.Parse(txtTempTaskKeywordSum.Text);
			// The thread count is stored as a short, unlike the other numbers.
			m_Setting.DisposeThreadCount = short.Parse(txtThreadCount.Text);
		}
	}
}
