/*
 * Uploads exported data as XML to a SOAP web service, and provides the dialog where the service
 * address is set and tested. UploadData is the export plug-in: InitialFromServer builds a
 * validation document from stored settings and passes it to ClientServer.Validate, which records
 * the serial, hardware and service URL; ExportData then fetches the directory tree, looks up the
 * selected directory ID and sends the data through ClientServer.TransfersInfo. Before sending,
 * ClientServer replaces each image and attachment file reference with the Base64 of that file's
 * content. FrmSettingDataUpload tests a typed address by building a plug-in object against it,
 * then puts the stored address back. Validate has to succeed first, because the later calls send
 * the serial it stores and use the URL it sets.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SYRAVIO.VALBETOR;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.DalvoLin.ExportData;
using System.Drawing.Printing;
using System.IO;
using System.Xml;
using NewCPMClientServer;
namespace SYRAVIO.DalvoLin.UploadToCMS
{
	public class UploadData : ExportDataBase
	{
	    
		/// <summary>
		/// Set by GetDirID and written into the upload document as the DirID element by ExportData.
		/// </summary>
		protected int   DirID;

		private NewCPMClientServer.ClientServer		m_ClientServer;

		/// <summary>
		/// Created on first use. The same instance keeps the serial and URL from Validate for the
		/// later GetClassInfo and TransfersInfo calls.
		/// </summary>
		private NewCPMClientServer.ClientServer ClientServer
		{
			get
			{
				if (m_ClientServer == null)
					m_ClientServer = new ClientServer();
				return m_ClientServer;
			}
		}
		
		public UploadData()
		{
			// Export counts as possible until a validation or a server call fails.
			m_CanExport = true;
		}

		/// <summary>
		/// 显示设置界面
		/// </summary>
		public override void ShowSettingForm(IExportServer Server,IDialogInfoOption IDlgInfo)
		{
			FrmSettingDataUpload frm = new FrmSettingDataUpload(IDlgInfo,Server);

			if (frm.ShowDialog() == DialogResult.OK)
			{
				// Validation runs again after OK, so m_CanExport and m_Server match the settings
				// as they now stand.
				m_CanExport = InitialFromServer(Server);
				if (m_CanExport)
					m_Server = Server;
			}			
		}

		/// <summary>
		/// 从服务器初始化对象
		/// </summary>
		public override bool InitialFromServer(IExportServer Server)
		{
			m_Server = Server;

			// The user-info setting is placed as XML inside the Upload root, and
			// ClientServer.Validate looks for sn and hardware children there. If either is
			// missing, or the webservice URL is missing, validation fails before any server call.
			string ValidateInfo = "<Upload>"+
				Server.GetExportSetting("@UserInfo",null)+
				"<webservice>"+
				Server.GetExportSetting("ExportDataToServer","ServerUrl")+
				"</webservice></Upload>";
            
			if (ClientServer.Validate(ValidateInfo))
				return true;
			else
			{
				m_CanExport = false;
				return false;
			}
		}


		/// <summary>
		/// 将态数据上传到服务器
		/// </summary>
		public override string ExportData(string Data)
		{

			// InitialFromServer must have run first, since m_Server and m_ClientServer are used
			// here directly. The stored update time asks the server only for changes since the
			// last fetch.
			string UpdateTime = m_Server.GetExportSetting("ExportDataToServer","DirUpdateTime");
			string UpdateInfo = "";
			if (m_ClientServer.GetClassInfo(ref UpdateTime,ref UpdateInfo))
			{
				// An empty UpdateInfo with success means the server reported no change ("2"), so
				// the tree cached under @TreeNode is used instead. A new tree and its time are
				// saved together so that the next request matches the cache.
				if (UpdateInfo != "")
				{
					m_Server.SaveExportSetting("@TreeNode","@TreeNode",UpdateInfo);
					m_Server.SaveExportSetting("ExportDataToServer","DirUpdateTime",UpdateTime);
				}
				else
					UpdateInfo = m_Server.GetExportSetting("@TreeNode","@TreeNode");
			}
			else
			{
				m_CanExport = false;
				return null;
			}

			// The uploaded document is the caller's data prefixed with a DirID element inside one
			// xml root. TransfersInfo later copies the root's inner XML, DirID included, under a
			// new root.
			if (GetDirID(UpdateInfo))
				return Upload("<xml><DirID>" +DirID.ToString() +"</DirID>" + Data + "</xml>");
			else
				return null;
		}

		private bool  GetDirID(string DirInfo)
		{
			// The selected directory is stored under a key that is the whole tree XML. A changed
			// tree therefore yields null here and no upload happens. Convert.ToInt32 throws on
			// non-numeric text.
			string  	SelectedDir = m_Server.GetExportSetting("@SelectDir",DirInfo);
			if(SelectedDir != null)
			{ 
				DirID = System.Convert.ToInt32(SelectedDir);
				return true;
			}
			return false;
		}

		private string Upload(string DataInfo)
		{
			// the client's "" (refused) is the plug-in's null (nothing exported)
			string Result = m_ClientServer.TransfersInfo(DataInfo);
			return Result == "" ? null : Result;
		}

	}

	public class FrmSettingDataUpload : FrmDlgInfoBase
	{
		private SYRAVIO.DalvoLin.ExportData.ExportDataBase  m_ExportData = null;
		private System.Windows.Forms.PictureBox picTestUploadServer;
		private System.Windows.Forms.Label lblUploadServerAddress;
		private System.Windows.Forms.TextBox txtServerAddress;
		
		private string			m_SettingPath;
		private string			m_UserInfo;
		private IExportServer		m_Setting;
		


		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FrmSettingDataUpload()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		/// <summary>
		/// User info and the setting path are read before InitializeComponent, but the address is
		/// set after it, because the text box exists only then. Setting a non-empty Text raises
		/// TextChanged, which enables the test button.
		/// </summary>
		public FrmSettingDataUpload(IDialogInfoOption IDlgInfo,IExportServer Setting):base(IDlgInfo)
		{
			m_Setting = Setting;
			m_UserInfo  = m_Setting.GetExportSetting("@UserInfo",null);
			m_SettingPath = m_Setting.GetExportSetting("@SettingPath",null);

			InitializeComponent();
			txtServerAddress.Text  = m_Setting.GetExportSetting("ExportDataToServer","ServerUrl");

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
			this.txtServerAddress = new System.Windows.Forms.TextBox();
			this.lblUploadServerAddress = new System.Windows.Forms.Label();
			this.picTestUploadServer = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// picCancel
			// 
			this.picCancel.Location = new System.Drawing.Point(200, 112);
			this.picCancel.Name = "picCancel";
			// 
			// picOK
			// 
			this.picOK.Location = new System.Drawing.Point(80, 112);
			this.picOK.Name = "picOK";
			//
			// txtServerAddress
			// 
			this.txtServerAddress.Location = new System.Drawing.Point(32, 48);
			this.txtServerAddress.Name = "txtServerAddress";
			this.txtServerAddress.Size = new System.Drawing.Size(184, 21);
			this.txtServerAddress.TabIndex = 35;
			this.txtServerAddress.Text = "";
			this.txtServerAddress.TextChanged += new System.EventHandler(this.txtServerAddress_TextChanged);
			this.txtServerAddress.ImeMode = ImeMode.On;
			// 
			// lblUploadServerAddress
			// 
			this.lblUploadServerAddress.AutoSize = true;
			this.lblUploadServerAddress.Location = new System.Drawing.Point(32, 24);
			this.lblUploadServerAddress.Name = "lblUploadServerAddress";
			this.lblUploadServerAddress.Size = new System.Drawing.Size(42, 17);
			this.lblUploadServerAddress.TabIndex = 34;
			this.lblUploadServerAddress.Text = "label1";
			// 
			// picTestUploadServer
			// 
			this.picTestUploadServer.Enabled = false;
			this.picTestUploadServer.Location = new System.Drawing.Point(232, 48);
			this.picTestUploadServer.Name = "picTestUploadServer";
			this.picTestUploadServer.Size = new System.Drawing.Size(56, 24);
			this.picTestUploadServer.TabIndex = 38;
			this.picTestUploadServer.TabStop = false;
			this.picTestUploadServer.Tag = "btn3TestUploadServer";
			this.picTestUploadServer.Click += new System.EventHandler(this.picTestUploadServer_Click);
			//
			// FrmSettingDataUpload
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(352, 152);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.picTestUploadServer,
																		  this.txtServerAddress,
																		  this.lblUploadServerAddress});
			this.Name = "FrmSettingDataUpload";
			this.Controls.SetChildIndex(this.picOK, 0);
			this.Controls.SetChildIndex(this.picCancel, 0);
			this.Controls.SetChildIndex(this.lblUploadServerAddress, 0);
			this.Controls.SetChildIndex(this.txtServerAddress, 0);
			this.Controls.SetChildIndex(this.picTestUploadServer, 0);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// A test result for the current text is reused. Otherwise a new test runs here. When the
		/// address cannot be used, the answer to yes/no message 513 decides whether the dialog is
		/// accepted anyway.
		/// </summary>
		protected override bool CheckData()
		{
			if (m_ExportData == null)
				m_ExportData = CreateExportDataObject();

			if (!m_ExportData.CanExport)
				return m_IGetInfo.MessageBox.GetMessageYes(513);    

			return true;
		}

		protected override void UpdateData()
		{
			// This is the only place the typed address is stored for good. The test path restores
			// the old value.
			m_Setting.SaveExportSetting("ExportDataToServer","ServerUrl" ,txtServerAddress.Text);
		}

		private ExportDataBase CreateExportDataObject()
		{
			return CreateExportDataObject(m_Setting,m_SettingPath,txtServerAddress.Text);
		}

		private void picTestUploadServer_Click(object sender, System.EventArgs e)
		{
			// The wait cursor covers the synchronous web-service validation inside
			// CreateExportDataObject. Message 515 is shown on success and 514 otherwise.
			Cursor.Current = Cursors.WaitCursor;
			m_ExportData = this.CreateExportDataObject();
			Cursor.Current = Cursors.Default;
			m_IGetInfo.MessageBox.ShowMessage(m_ExportData.CanExport?515:514);
		}

		public static ExportDataBase CreateExportDataObject(IExportServer Setting,string SettingPath,string ServerUrl)
		{
			// The plug-in class is loaded by DLL path (setting path plus the stored DLL name) and
			// by class name from the ExportDataToServer settings.
			ExportDataBase   ExportData = ExportDataBase.CreateExportDataObject(
				SettingPath+Setting.GetExportSetting("ExportDataToServer","ClientDllName"),
				Setting.GetExportSetting("ExportDataToServer","ClientClassName"));

			// InitialFromServer reads the URL from the settings, so the candidate URL is saved
			// briefly for validation. The previous value is written back afterwards, and the
			// returned object's CanExport tells whether the candidate worked.
			string  OldServerUrl = Setting.GetExportSetting("ExportDataToServer","ServerUrl");
			Setting.SaveExportSetting("ExportDataToServer","ServerUrl",ServerUrl);
			ExportData.InitialFromServer(Setting);

			Setting.SaveExportSetting("ExportDataToServer","ServerUrl",OldServerUrl);
			return ExportData;
		}

		private void txtServerAddress_TextChanged(object sender, System.EventArgs e)
		{
			// Testing needs an address, so the test button is enabled only when the text is not
			// empty. An earlier test was of another address, so OK tests this one again.
			picTestUploadServer.Enabled = (txtServerAddress.Text.Length > 0);     
			m_ExportData = null;
		}		
	}
}

namespace NewCPMClientServer
{
	/// <summary>
	/// Service replies carry returnvalue "1" success, "0" failure or "2" no update. Failures inside
	/// this client are recorded as negative codes.
	/// </summary>
	internal class ReturnInfo
	{
		#region 返回值的定义
		internal const string  UnUpdate		= "2";
		internal const string  Success		= "1";
		internal const string  Fail			= "0";
		internal const string  FileError	= "$FileError$";
		#endregion

		#region ErrorCode的定义
		internal const int SNError				= -1;
		internal const int HardWareError		= -2;
		internal const int WebServiceError		= -3;
		internal const int ReturnValueError		= -4;
		internal const int ServerError			= -5;
		internal const int InfoError			= -6;
		#endregion
		
		#region ErrorString的定义
		/// <summary>
		/// Any code without a case here, 0 included, gives an empty string.
		/// </summary>
		internal static string Explain(int ErrorInfo)
		{

			switch (ErrorInfo)
			{
				case ReturnInfo.SNError :
					return "SN为空";
				case ReturnInfo.HardWareError :
					return "HardWare为空";
				case ReturnInfo.WebServiceError :
					return "WebService为空";
				case ReturnInfo.ReturnValueError :
					return "ReturnValue为空";
				case ReturnInfo.ServerError :
					return "服务器端出错";
				case ReturnInfo.InfoError :
					return "上传信息出错";
			}
			return "";
		}
		#endregion
	}

    /// <summary>
    /// Wraps the SOAP proxy. Validate must be called first, because it sets m_SN and m_WebService,
    /// which the other calls send and connect to.
    /// </summary>
    public class ClientServer
    {
		/// <summary>
		/// 构造函数
		/// </summary>
		public ClientServer()
		{
		}

		private UploadToCMS.NewCPMWebService.CPMService m_CPMService =null;
		private UploadToCMS.NewCPMWebService.CPMService CPMService
		{
			get
			{
				// The proxy is rebuilt whenever the URL has changed since it was created. For
				// example, a second Validate with a different webservice element makes the next
				// call use the new address.
				if(m_CPMService == null || m_CPMService.Url != m_WebService)
					m_CPMService = new UploadToCMS.NewCPMWebService.CPMService(m_WebService);
				return m_CPMService;
			}
		}
    
		#region  变量定义
		/// <summary>
		/// 唯一标识软件
		/// </summary>
		private string m_SN=""; 

		/// <summary>
		/// 硬件环境
		/// </summary>
		private string m_HardWare="";

		/// <summary>
		///WebService地址
		/// </summary>
		private string m_WebService="" ;

		/// <summary>
		/// 记录出错情况
		/// </summary>
		private int   m_ErrorCode =0;
		#endregion
       		

		#region Public Propertis
		/// <summary>
		/// 记录出错情况
		/// </summary>
		public int ErrorCode
		{
			get
			{
				return m_ErrorCode;
			}
		}

		#endregion
    
	  
		#region Public Function

		/// <summary>
		/// 验证用户（不验证节点数据）
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public bool Validate(string  parameter)
		{
			// Each required element is looked up under the first node of the parsed document. A
			// missing one sets its own error code in the order sn, hardware, webservice.
			System.Xml.XmlDocument   xd = new System.Xml.XmlDocument();
			xd.LoadXml(parameter);
			if(xd.FirstChild.SelectSingleNode("sn") == null)
			{
				m_ErrorCode = ReturnInfo.SNError;
				return false;
			}
			m_SN = xd.FirstChild.SelectSingleNode("sn").InnerText;
			if(xd.FirstChild.SelectSingleNode("hardware") == null)
			{
				m_ErrorCode = ReturnInfo.HardWareError;
				return false;
			}
			m_HardWare = xd.FirstChild.SelectSingleNode("hardware").InnerText;
			if(xd.FirstChild.SelectSingleNode("webservice") == null)
			{
				m_ErrorCode = ReturnInfo.WebServiceError;
				return false;
			}
			m_WebService = xd.FirstChild.SelectSingleNode("webservice").InnerText;

			xd = new System.Xml.XmlDocument();
			try
			{
				string 	returninfo =CPMService.Validate(parameter);
				xd.LoadXml(CPMService.Validate(parameter));
				if(xd.FirstChild.SelectSingleNode("returnvalue") == null)
				{
					m_ErrorCode = ReturnInfo.ReturnValueError;
					return false;
				}
				// Any returnvalue other than "1", and any exception from the call or from parsing,
				// ends as ServerError.
				if(xd.FirstChild.SelectSingleNode("returnvalue").InnerText == ReturnInfo.Success)
					return true;

			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
			}

			m_ErrorCode = ReturnInfo.ServerError;
			return false;
		}

		public string TransfersInfo(string parameter)
		{
			System.Xml.XmlDocument   xd = new System.Xml.XmlDocument();
			xd.LoadXml(parameter);

			try
			{
				// Each item is expected to have items, images and appendixs nodes. A missing node
				// throws, and the catch turns that into InfoError with an empty result.
				foreach(System.Xml.XmlNode  txn in  xd.FirstChild.SelectSingleNode("items").ChildNodes)
				{
					if(txn.SelectSingleNode("images").ChildNodes.Count >0 )
					{
						string encoded="";
						for(int i=0;i<txn.SelectSingleNode("images").ChildNodes.Count;i++)
						{
							// The file named in each child's link attribute is replaced by its
							// encoded content. A missing or unreadable file becomes the FileError
							// marker, so the other files are still sent.
							encoded = ReadFile(txn.SelectSingleNode("images").ChildNodes[i]);
							if(encoded!=null)
								txn.SelectSingleNode("images").ChildNodes[i].InnerText = encoded;
							else
								txn.SelectSingleNode("images").ChildNodes[i].InnerText = ReturnInfo.FileError;
						}
					}
					if(txn.SelectSingleNode("appendixs").ChildNodes.Count >0 )
					{
						string encoded="";
						for(int i=0;i<txn.SelectSingleNode("appendixs").ChildNodes.Count;i++)
						{
							encoded = ReadFile(txn.SelectSingleNode("appendixs").ChildNodes[i]);
							if(encoded!=null)
								txn.SelectSingleNode("appendixs").ChildNodes[i].InnerText = encoded;
							else
								txn.SelectSingleNode("appendixs").ChildNodes[i].InnerText = ReturnInfo.FileError;
						}
					}
				}
			}
			catch
			{
				m_ErrorCode = ReturnInfo.InfoError;
				return "";
			}
			// The original root is dropped and its children are re-wrapped after an sn element, so
			// the server can identify the client.
			parameter = "<xml><sn>"+m_SN+"</sn>"+xd.FirstChild.InnerXml+"</xml>";
			xd = new System.Xml.XmlDocument();
			string  returninfo =CPMService.TransfersInfo(parameter);

			xd.LoadXml(returninfo);
			if(xd.FirstChild.SelectSingleNode("returnvalue") == null)
			{
				m_ErrorCode = ReturnInfo.ReturnValueError;
				return "";
			}
			// On success the msg element text is returned. Every failure gives "", which
			// UploadData turns into null.
			if(xd.FirstChild.SelectSingleNode("returnvalue").InnerText ==ReturnInfo.Success )
				return xd.FirstChild.SelectSingleNode("msg").InnerText;
			
			m_ErrorCode = ReturnInfo.ServerError;
			return "";
		}

		/// <summary>
		/// 获得节点数据
		/// </summary>
		public bool GetClassInfo(ref string UpdateTime,ref string UpdateInfo)
		{
			// The stored serial and the caller's last update time form the request.
			string parameter="<xml><sn>"+m_SN+"</sn><updatetime>"+UpdateTime+"</updatetime></xml>";
			System.Xml.XmlDocument   xd = new System.Xml.XmlDocument();
			string returninfo=CPMService.GetClassInfo(parameter);
			xd.LoadXml(returninfo);
			if(xd.FirstChild.SelectSingleNode("returnvalue") != null)
			{
				// "1" fills both ref arguments from the reply, "2" leaves them unchanged and still
				// returns true, "0" sets ServerError, and any other value returns false with the
				// error code untouched.
				switch(xd.FirstChild.SelectSingleNode("returnvalue").InnerText)
				{
					case ReturnInfo.Fail :
						m_ErrorCode = ReturnInfo.ServerError;
						return false;
					case ReturnInfo.Success :
						UpdateInfo = xd.FirstChild.SelectSingleNode("UpdateInfo").OuterXml;
						UpdateTime = xd.FirstChild.SelectSingleNode("updatetime").InnerText;
						return true;
					case ReturnInfo.UnUpdate :
						return true;
				}
				return false;
			}
			else
			{
				m_ErrorCode = ReturnInfo.ReturnValueError;
				return false;
			}

		}

		#endregion

		#region private function
		private string ReadFile(System.Xml.XmlNode xn)
		{
			// Returns null when the link path does not exist. Callers write the FileError marker
			// for null.
			if(!System.IO.File.Exists(xn.Attributes["link"].InnerText))
				return null;
			string result="";
			try
			{

				System.IO.FileStream fi = new System.IO.FileStream(xn.Attributes["link"].InnerText,System.IO.FileMode.Open,System.IO.FileAccess.Read);
				System.IO.BinaryReader br = new System.IO.BinaryReader(fi);
				byte[] bytes=new byte[fi.Length];
				// Reads in blocks of at most 1000 bytes until the whole length is in. For example,
				// a 2500-byte file is read as 1000, 1000 and 500, with i advancing by the count
				// actually read.
				for(long i=0;i<fi.Length;)
				{
					int count = 0;
					if(fi.Length-i > 1000)
						count = br.Read(bytes,(int)i,1000);
					else
						count = br.Read(bytes,(int)i,(int)(fi.Length-i));
					i = i + count;
				}
				fi.Close();
				// The bytes are decoded as UTF-16 text, and that text is re-encoded as UTF-8
				// before Base64, so the sent string comes from this two-step conversion.
				string text = System.Text.Encoding.Unicode.GetString(bytes);
				result = Base64Encode(text);
			}
			catch
			{
				return null;
			}
			return result;

		}
		/// <summary>
		/// 进行Base64编码
		/// </summary>
		/// <param name="str">编码前的字符串</param>
		/// <returns>编码后的字符串</returns>
		private string Base64Encode(string str)
		{
			byte[] Bytes = System.Text.Encoding.UTF8.GetBytes(str);
			return Convert.ToBase64String(Bytes);
		}
		#endregion
    }
}
