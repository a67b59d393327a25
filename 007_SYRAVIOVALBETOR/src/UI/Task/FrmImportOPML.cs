/*
 * Dialog that fills a checkable list of sites from an OPML path, which can be typed, pasted from
 * the clipboard or picked in a file dialog. Parse stays disabled until the path is non-blank.
 * Parsing hands the path to ParseOPMLFile and shows the returned name and address pairs, replacing
 * earlier rows. Select-all and select-none set every row's check. ArrangPicBtnH lays out two rows
 * of picture buttons across the client width.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// FrmImportOPML 导入/修改用OPML列表对话框
	/// </summary>
	public class FrmImportOPML : FrmDlgInfoBase
	{
		#region 标签页: 导入OPML
		private System.Windows.Forms.TextBox txtPath;
		public System.Windows.Forms.ListView listViewSite;
		private System.Windows.Forms.ColumnHeader columnName;
		private System.Windows.Forms.ColumnHeader columnAddress;
		private System.Windows.Forms.Label lblImportOPML;
		private PictureBox picFromCopy;
		private PictureBox picBrowseFile;
		private PictureBox picParse;
		private PictureBox picSel;
		private PictureBox picRemove;
		#endregion
		/// <summary>
		/// 必须的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region 构造与折构函数
		/// <summary>
		/// 默认构造函数
		/// </summary>
		public FrmImportOPML()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="IDlgInfo">消息取得对像</param>
		/// <param name="NameCaption">站名题头</param>
		/// <param name="AddressCaption">网址题头</param>
		public FrmImportOPML(IDialogInfoOption IDlgInfo, string NameCaption, string AddressCaption):base(IDlgInfo)
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			// Replaces the empty column titles set by InitializeComponent, so this must run after
			// it.
			columnName.Text = NameCaption;
			columnAddress.Text = AddressCaption ;
		}
		#endregion

		#region 基类参数方法扩展(LoadPictures)
		/// <summary>
		/// 载入按扭资源文件
		/// </summary>
		protected override void LoadPictures()
		{
			base.LoadPictures ();
			// Parse starts disabled after the base class loads the pictures; txtPath_TextChanged
			// turns it on once a path is entered.
			picParse.Enabled=false;
		}
		#endregion

		

		/// <summary>
		/// 清理所有正在使用的资源。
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.lblImportOPML = new System.Windows.Forms.Label();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.picFromCopy = new System.Windows.Forms.PictureBox();
			this.picBrowseFile = new System.Windows.Forms.PictureBox();
			this.picParse = new System.Windows.Forms.PictureBox();
			this.listViewSite = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnAddress = new System.Windows.Forms.ColumnHeader();
			this.picSel = new System.Windows.Forms.PictureBox();
			this.picRemove = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// picCancel
			// 
			this.picCancel.Location = new System.Drawing.Point(200, 328);
			this.picCancel.Name = "picCancel";
			// 
			// picOK
			// 
			this.picOK.Location = new System.Drawing.Point(80, 328);
			this.picOK.Name = "picOK";
			// 
			// lblImportOPML
			// 
			this.lblImportOPML.Location = new System.Drawing.Point(24, 8);
			this.lblImportOPML.Name = "lblImportOPML";
			this.lblImportOPML.Size = new System.Drawing.Size(392, 32);
			this.lblImportOPML.TabIndex = 14;
			this.lblImportOPML.Text = "lblTaskName";
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(16, 48);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(400, 21);
			this.txtPath.TabIndex = 15;
			this.txtPath.Text = "";
			this.txtPath.TextChanged += new System.EventHandler(this.txtPath_TextChanged);
			this.txtPath.ImeMode=System.Windows.Forms.ImeMode.On;
			// 
			// picFromCopy
			// 
			this.picFromCopy.Location = new System.Drawing.Point(64, 80);
			this.picFromCopy.Name = "picFromCopy";
			this.picFromCopy.Size = new System.Drawing.Size(48, 32);
			this.picFromCopy.TabIndex = 22;
			this.picFromCopy.TabStop = false;
			this.picFromCopy.Tag = "btn3FromCopy";
			this.picFromCopy.Click += new System.EventHandler(this.pic_Click);
			// 
			// picBrowseFile
			// 
			this.picBrowseFile.Location = new System.Drawing.Point(160, 80);
			this.picBrowseFile.Name = "picBrowseFile";
			this.picBrowseFile.Size = new System.Drawing.Size(48, 32);
			this.picBrowseFile.TabIndex = 24;
			this.picBrowseFile.TabStop = false;
			this.picBrowseFile.Tag = "btn3BrowseFile";
			this.picBrowseFile.Click += new System.EventHandler(this.pic_Click);
			// 
			// picParse
			// 
			this.picParse.Location = new System.Drawing.Point(256, 80);
			this.picParse.Name = "picParse";
			this.picParse.Size = new System.Drawing.Size(48, 32);
			this.picParse.TabIndex = 23;
			this.picParse.TabStop = false;
			this.picParse.Tag = "btn2Parse";
			this.picParse.Click += new System.EventHandler(this.pic_Click);
			// 
			// listViewSite
			// 
			this.listViewSite.CheckBoxes = true;
			this.listViewSite.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this.columnName,
																						   this.columnAddress});
			this.listViewSite.FullRowSelect = true;
			this.listViewSite.Location = new System.Drawing.Point(8, 120);
			this.listViewSite.Name = "listViewSite";
			this.listViewSite.Size = new System.Drawing.Size(416, 192);
			this.listViewSite.TabIndex = 25;
			this.listViewSite.View = System.Windows.Forms.View.Details;
			// 
			// columnName
			// 
			this.columnName.Text = "";
			this.columnName.Width = 134;
			// 
			// columnAddress
			// 
			this.columnAddress.Text = "";
			this.columnAddress.Width = 264;
			// 
			// picSel
			// 
			this.picSel.Location = new System.Drawing.Point(280, 328);
			this.picSel.Name = "picSel";
			this.picSel.Size = new System.Drawing.Size(48, 32);
			this.picSel.TabIndex = 27;
			this.picSel.TabStop = false;
			this.picSel.Tag = "btn1SelectAll";
			this.picSel.Click += new System.EventHandler(this.pic_Click);
			// 
			// picRemove
			// 
			this.picRemove.Location = new System.Drawing.Point(376, 328);
			this.picRemove.Name = "picRemove";
			this.picRemove.Size = new System.Drawing.Size(48, 32);
			this.picRemove.TabIndex = 26;
			this.picRemove.TabStop = false;
			this.picRemove.Tag = "btn1RemoveAll";
			this.picRemove.Click += new System.EventHandler(this.pic_Click);
			// 
			// FrmImportOPML
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(434, 376);
			this.Controls.Add(this.picSel);
			this.Controls.Add(this.picRemove);
			this.Controls.Add(this.listViewSite);
			this.Controls.Add(this.picFromCopy);
			this.Controls.Add(this.picBrowseFile);
			this.Controls.Add(this.picParse);
			this.Controls.Add(this.txtPath);
			this.Controls.Add(this.lblImportOPML);
			this.Name = "FrmImportOPML";
			this.Controls.SetChildIndex(this.picOK, 0);
			this.Controls.SetChildIndex(this.picCancel, 0);
			this.Controls.SetChildIndex(this.lblImportOPML, 0);
			this.Controls.SetChildIndex(this.txtPath, 0);
			this.Controls.SetChildIndex(this.picParse, 0);
			this.Controls.SetChildIndex(this.picBrowseFile, 0);
			this.Controls.SetChildIndex(this.picFromCopy, 0);
			this.Controls.SetChildIndex(this.listViewSite, 0);
			this.Controls.SetChildIndex(this.picRemove, 0);
			this.Controls.SetChildIndex(this.picSel, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#region 基类参数扩展方法 - ArrangPicBtnH(int nWidth)
		/// <summary>
		/// 排列左下角按扭
		/// </summary>
		/// <param name="nWidth">client width</param>
		protected override void ArrangPicBtnH(int nWidth)
		{
			// The first row's three buttons split the leftover width into 6 spans: the first
			// button sits 2 spans in, with one span between buttons. At width 434 with 48-pixel
			// buttons, nSpan=48 and the lefts are 96, 192 and 288.
			int nSpan = (nWidth-picBrowseFile.Width-picFromCopy.Width-picParse.Width)/6;//第一行按扭

			picFromCopy.Left= nSpan*2;
			picBrowseFile.Left= picFromCopy.Left+picFromCopy.Width+nSpan;
			picParse.Left= picBrowseFile.Left+picBrowseFile.Width+nSpan;

			// The second row uses 7 spans for four buttons: (434-192)/7 truncates to 34, giving
			// lefts 68, 150, 232 and 314.
			nSpan = (nWidth-picRemove.Width-picSel.Width-picOK.Width-picCancel.Width)/7;//第二行按扭

			picSel.Left=nSpan*2;
			picRemove.Left=picSel.Left+picSel.Width+nSpan;
			picOK.Left = picRemove.Left+picRemove.Width+nSpan;
			picCancel.Left = picOK.Left + picOK.Width + nSpan;
		}
		#endregion

		#region 按扭单击事件
		private void pic_Click(object sender, System.EventArgs e)
		{
			if (sender == picBrowseFile)	//浏览目标文件夹
			{
				System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

				openFileDialog1.Filter = "OPML files (*.opml)|*.opml|All files (*.*)|*.*";
				openFileDialog1.FilterIndex = 1 ;
				if(openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					txtPath.Text = openFileDialog1.FileName ;
			}
			else if(sender == picFromCopy) //从剪贴板获取
			{
	
				IDataObject iData = Clipboard.GetDataObject();
	
				if(iData != null)
				{      
					
					// Only text is taken; other clipboard content shows message 4011, and an empty
					// clipboard shows 4010.
					if(iData.GetDataPresent(DataFormats.Text)) //文本需要特别处理
						txtPath.Text = iData.GetData(DataFormats.Text).ToString();
					else
						ShowMessage(4011, this.txtPath);
				}
				else
					ShowMessage(4010, this.txtPath);
			}
			else if(sender == picParse) //解析OPML
			{
				ArrayList oList = new ArrayList();
				// A negative count means parsing failed. Otherwise the loop below expects oList to
				// hold a name followed by an address for each site, with the pair count equal to
				// CountOfPage, since the array is sized by that count.
				int CountOfPage = TaskObject.SDManager.ParseOPMLFile(txtPath.Text.Trim(), oList);
				if(CountOfPage>-1)
				{
					// Clearing first makes each parse replace the list rather than append to it.
					listViewSite.Items.Clear();
					ListViewItem[] itemList = new ListViewItem[CountOfPage];

					for(int i=0;i<oList.Count;i+=2)
						itemList[i/2] = new ListViewItem(new string[]{oList[i].ToString(), oList[i+1].ToString()});
					
					listViewSite.Items.AddRange(itemList);
					// Message 4102 gets the parsed count substituted for COUNT.
					m_IGetInfo.MessageBox.ShowMessage(4102,"COUNT", CountOfPage.ToString());
				}
				else
					m_IGetInfo.MessageBox.ShowMessage(-4102);
			}
			else if(sender == picSel) //全选
			{
				foreach(object oItem in listViewSite.Items)
				{
					ListViewItem item = (ListViewItem)oItem;
					item.Checked = true;
				}
			}
			else if(sender == picRemove) //全不选
			{
				foreach(object oItem in listViewSite.Items)
				{
					ListViewItem item = (ListViewItem)oItem;
					item.Checked = false;
				}
			}
		}
		#endregion

		#region 文本框变化事件
		//头文本变化
		private void txtPath_TextChanged(object sender, System.EventArgs e)
		{
			// A path of only spaces leaves Parse disabled.
			picParse.Enabled=txtPath.Text.Trim().Length>0;
		}
		#endregion
	}
}
