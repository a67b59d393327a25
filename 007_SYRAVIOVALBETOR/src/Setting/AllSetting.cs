// SYRAVIO.CPT.Setting.AllSetting
using SYRAVIO.VALBETOR.DataManage.Comm;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.SDManager;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.ShowTask;
using SYRAVIO.VALBETOR.UI.Task;
using SYRAVIO.GeneralBase;
using SYRAVIO.DalvoLin.Base;
using SYRAVIO.DalvoLin.ConnectAppServer;
using SYRAVIO.DalvoLin.DalvoLinControls;
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace SYRAVIO.VALBETOR.Setting
{
	using ConnectAppServer = SYRAVIO.DalvoLin.ConnectAppServer.ConnectAppServer;
	/// <summary>
	/// Loads three INI files under the setting path: User.ini holds per-user values that are read
	/// and written, Program.ini holds labels, menus and message text, and Product.ini holds colors,
	/// fonts, image indexes and button groups. It also serves images from the Image folder, temp
	/// download files and server validation state to the UI through the interfaces it implements.
	/// </summary>
	public class AllSetting : IPicButtonArraySetting, IHistoryComboBox, IConTaskTypeManagerSetting, IDialogInfoOption, ILeftTabControlSetting, IThreadTaskSetting, IWebBrowserSetting, IConnectAppServer
	{
		/// <summary>
		/// Key names for the PageUrls group and the first top-button command ID. GetPageUrl and
		/// GetLeftTabPageUrl build the same keys from literals, so tab 2 reads key "LeftTab2".
		/// </summary>
		public class Index
		{
			public const string PageUrlLeftTab = "LeftTab";

			public const string PageUrlWaiting = "Waiting";

			public const string PageUrlHelp = "Help";

			public const string PageUrlFeedBack = "FeedBack";

			public const string PageUrlAbout = "About";

			public const string PageUrlWelcome = "Welcome";

			public const int CommandTopButtonBegin = 2100;
		}

		/// <summary>
		/// Callbacks into the main window. Promopt receives one of the cnPromopt codes from the
		/// validation paths. DisposeCMSEvent runs after the other-info XML has loaded and the mail
		/// info has been applied.
		/// </summary>
		public interface IMainForm
		{
			void Promopt(int Tag);

			void DisposeCMSEvent();
		}

		/// <summary>
		/// Routes every read to the IReadSetting it was given. The subclasses add typed lookups on
		/// top of ReadString.
		/// </summary>
		private class FixSetting
		{
			protected IReadSetting m_SettingReader;

			public FixSetting(IReadSetting SettingReader)
			{
				m_SettingReader = SettingReader;
			}

			public string ReadString(string Group, string Tag)
			{
				return m_SettingReader.ReadString(Group, Tag);
			}
		}

		private class ProgramSetting : FixSetting
		{
			public IReadSetting SettingReader => m_SettingReader;

			public ProgramSetting(IReadSetting SettingReader)
				: base(SettingReader)
			{
			}

			/// <summary>
			/// Uses the ID's decimal text as the key, so ID 12 reads key "12". Unlike the string
			/// overload, it leaves backslash-n escapes as they are.
			/// </summary>
			public string GetStringInfo(string GroupName, int ID)
			{
				return m_SettingReader.ReadString(GroupName, ID.ToString());
			}

			/// <summary>
			/// Turns each literal backslash-n pair in the stored text into a real newline, so one
			/// INI line can hold multi-line message text.
			/// </summary>
			public string GetStringInfo(string GroupName, string Key)
			{
				return m_SettingReader.ReadString(GroupName, Key).Replace("\\n", "\n");
			}
		}

		private class ProductSetting : FixSetting
		{
			/// <summary>
			/// Cache shared by GetColor and GetFont. Keys carry a "Color." or "Font." prefix, so
			/// the same Tag used in both groups does not collide. Nothing clears it, so INI changes
			/// made after the first lookup of a key are not seen.
			/// </summary>
			private Hashtable m_Collection;

			/// <summary>
			/// Built fresh on each access and not cached. Each stored integer goes to
			/// Color.FromArgb, so the INI holds the ARGB value as a signed decimal number.
			/// </summary>
			public Color[] AddressBarColors => new Color[3]
			{
				Color.FromArgb(GetIntInfo("Color", "AddressBarCaption")),
				Color.FromArgb(GetIntInfo("Color", "AddressBarTextMouseIn")),
				Color.FromArgb(GetIntInfo("Color", "AddressBarTextMouseOut"))
			};

			public ProductSetting(IReadSetting SettingReader)
				: base(SettingReader)
			{
				m_Collection = new Hashtable();
			}

			public int GetImageIndex(string Key)
			{
				return GetIntInfo("ImageIndex", Key);
			}

			/// <summary>
			/// The first lookup reads Color/Tag, converts it to an int and caches the Color. Later
			/// lookups return the cached value without reading the file.
			/// </summary>
			public Color GetColor(string Tag)
			{
				string key = "Color." + Tag;
				if (m_Collection.ContainsKey(key))
				{
					return (Color)m_Collection[key];
				}
				Trace.WriteLine("Color." + Tag);
				Color color = Color.FromArgb(GetIntInfo("Color", Tag));
				m_Collection.Add(key, color);
				return color;
			}

			public Font GetFont(string Tag)
			{
				string key = "Font." + Tag;
				// The type pattern covers both a missing key (null) and the cache hit in one test.
				// The font comes from three keys in the Font group: Tag "Title" reads NameTitle,
				// SizeTitle and StyleTitle, and the style int is cast to FontStyle flags.
				if (!(m_Collection[key] is Font font))
				{
					Trace.WriteLine("Font." + Tag);
					font = new Font(ReadString("Font", "Name" + Tag), GetIntInfo("Font", "Size" + Tag), (FontStyle)GetIntInfo("Font", "Style" + Tag));
					m_Collection.Add(key, font);
				}
				return font;
			}

			public int GetButtonGroupInfo(string Key)
			{
				return GetIntInfo("ButtonGroup", Key);
			}

			/// <summary>
			/// Convert.ToInt32 returns 0 for a null string and throws FormatException for text that
			/// is not a number.
			/// </summary>
			private int GetIntInfo(string GroupName, string Key)
			{
				return Convert.ToInt32(ReadString(GroupName, Key));
			}
		}

		/// <summary>
		/// Codes passed to IMainForm.Promopt. The validation paths pass the literals -101, -102 and
		/// -103, which equal these values.
		/// </summary>
		public const int cnPromoptIllegal = -101;

		public const int cnPromoptUpdate = -102;

		public const int cnPromoptNetError = -103;

		public const int cnPromoptFillResume = -104;

		private string m_SettingPath;

		/// <summary>
		/// Kept in memory only; this class never writes it to an INI file.
		/// </summary>
		private string strPassword;

		/// <summary>
		/// The constructor creates these settings objects only after it has assigned
		/// SettingBase.m_ReadWrite and ReadWriteConfig.ApplicationPath.
		/// </summary>
		public DownloadSetting m_DownloadSetting;

		public TaskSetting m_TaskSetting;

		public DataShowSetting m_DataShowSetting;

		private string m_PicturePath;

		private ProgramSetting m_ProgramSetting;

		private ReadWriteIniFile m_UserSetting;

		private ProductSetting m_ProductSetting;

		private Image m_imgBg;

		private ShowMessageWraper m_ShowMessageWraper;

		private string m_TmpFilePath;

		private string m_WelcomePageUrl;

		private string m_FeedBackPageUrl;

		private string m_WaitingPageUrl;

		private string m_AboutPageUrl;

		private string m_HelpPageUrl;

		private Image m_imgTaskBg;

		private Image m_imgTaskBgSelected;

		/// <summary>
		/// Created on first use by IsActiveAccount, ValidateAsync or Validate. QueryNewResource
		/// uses it without creating it, so one of those must run first.
		/// </summary>
		private ConnectAppServer CommServer;

		/// <summary>
		/// Notice flags set from the server's NoteDate in Validate. One call sets at most one of
		/// them, and nothing here resets them to false.
		/// </summary>
		private bool _IsSendNote = false;

		private bool _IsNoteHint = false;

		private bool _NoteHint = true;

		private bool _IsNotePast = false;

		private IMainForm _MainForm;

		private string _MailPwd;

		private string _MailSet;

		private TaskObject m_TaskMail;

		/// <summary>
		/// Server other-info XML. It stays null until an OtherInfo operation completes, and until
		/// then QueryOtherInfo returns null.
		/// </summary>
		private XmlDocument OtherInfo;

		/// <summary>
		/// Filled by InitResourceInfo. PageInspectResource and UpdateMailInfo loop over it, so
		/// InitResourceInfo must run before them.
		/// </summary>
		private EntityResource[] m_Resources;

		public string SettingPath => m_SettingPath;

		public string SN => m_UserSetting.ReadString("SystemInfo", "SN");

		public string Password
		{
			get
			{
				return strPassword;
			}
			set
			{
				strPassword = value;
			}
		}

		/// <summary>
		/// SN is read from User.ini on every access, so once Validate stores a new SN, the next
		/// UserInfo contains it.
		/// </summary>
		public string UserInfo => "<sn>" + SN + "</sn><hardware>DalvoLin.Job</hardware>";

		public ReadWriteIniFile UserSetting => m_UserSetting;

		public string PicturePath => m_PicturePath;

		public int AbsMinSize => m_TaskSetting.AbsMinSize;

		public string AbsDictFilePath => m_SettingPath;

		public short ThreadCountDownload => m_DownloadSetting.DownloadThreadCount;

		public double AbsRadio => 0.2;

		public int AbsMutWordNum => 2;

		public int AbsMaxSize => m_TaskSetting.AbsMaxSize;

		public string DownloadProxyInfo => m_DownloadSetting.Value;

		public short ThreadCountDispose => m_TaskSetting.DisposeThreadCount;

		public int DownloadTimeOut => m_DownloadSetting.TimeOut;

		/// <summary>
		/// MaxFileLength is multiplied by 1024, so a stored 500 gives a limit of 512000.
		/// </summary>
		public int DownloadMaxFileLength => m_DownloadSetting.MaxFileLength * 1024;

		public Image ImgBackground => m_imgBg;

		public ShowMessageWraper MessageBox => m_ShowMessageWraper;

		public string TmpFilePath => m_TmpFilePath;

		/// <summary>
		/// Falls back to a fixed caption when the key reads as null or empty.
		/// </summary>
		public string ApplicationCaption
		{
			get
			{
				string caption = m_ProgramSetting.ReadString("FormLabel", "ApplicationCaption");
				if (caption == null || caption.Length == 0)
				{
					return "DalvoLin";
				}
				return caption;
			}
		}

		public string QuickSearchSetting => m_ProgramSetting.GetStringInfo("SystemSet", "QuickSearchSetting");

		public string WelcomePageUrl => m_WelcomePageUrl;

		public string FeedBackPageUrl => m_FeedBackPageUrl;

		public string WaitingPageUrl => m_WaitingPageUrl;

		public string AboutPageUrl => m_AboutPageUrl;

		public string HelpPageUrl => m_HelpPageUrl;

		public Image BackImage => m_imgTaskBg;

		public Image BackImageSelected => m_imgTaskBgSelected;

		public IReadSetting IReadModePageSetting => m_ProgramSetting.SettingReader;

		public bool IsSendNote => _IsSendNote;

		public bool IsNoteHint => _IsNoteHint;

		public bool NoteHint
		{
			get
			{
				return _NoteHint;
			}
			set
			{
				_NoteHint = value;
			}
		}

		public bool IsNotePast => _IsNotePast;

		public string MailPwd
		{
			get
			{
				return _MailPwd;
			}
			set
			{
				_MailPwd = value;
			}
		}

		public string MailSet
		{
			get
			{
				return _MailSet;
			}
			set
			{
				_MailSet = value;
			}
		}

		/// <summary>
		/// Passes the stored text through unchanged when it parses as a date. Otherwise it sends
		/// the current local time string, so a missing or malformed value goes to the server as the
		/// present moment.
		/// </summary>
		private string ResourceTime
		{
			get
			{
				string text = m_UserSetting.ReadString("SystemInfo", "ResourceTime");
				DateTime result;
				if (DateTime.TryParse(text, out result))
				{
					return text;
				}
				return DateTime.Now.ToString();
			}
		}

		public TaskObject TaskMail => m_TaskMail;

		string IConnectAppServer.ProxySetting => m_DownloadSetting.Value;

		/// <summary>
		/// Returns -1 when the stored value is missing or not an integer.
		/// </summary>
		int IConnectAppServer.ApplicationID
		{
			get
			{
				int result;
				if (int.TryParse(m_UserSetting.ReadString("SystemInfo", "ApplicationID"), out result))
				{
					return result;
				}
				return -1;
			}
		}

		public EntityResource[] Resources => m_Resources;

		/// <summary>
		/// Returns the resource whose TBID equals InspectResourceID, or null when none matches. A
		/// non-numeric stored ID makes Convert.ToInt32 throw.
		/// </summary>
		public EntityResource PageInspectResource
		{
			get
			{
				int resourceID = Convert.ToInt32(m_UserSetting.ReadString("UserSetting", "InspectResourceID"));
				foreach (EntityResource entityResource in m_Resources)
				{
					if (entityResource.TBID == resourceID)
					{
						return entityResource;
					}
				}
				return null;
			}
		}

		public Color[] AddressBarColors => m_ProductSetting.AddressBarColors;

		/// <summary>
		/// Paths are joined by plain concatenation, so SettingPath must end with a separator; for
		/// example "/app/" gives "/app/User.ini" and "/app/Image/".
		/// </summary>
		public AllSetting(string SettingPath, IMainForm MainForm)
		{
			_MainForm = MainForm;
			ReadWriteConfig.ApplicationPath = SettingPath;
			m_SettingPath = SettingPath;
			m_PicturePath = SettingPath + "Image/";
			m_UserSetting = new ReadWriteIniFile(SettingPath + "User.ini");
			m_ProgramSetting = new ProgramSetting(new ReadWriteIniFile(SettingPath + "Program.ini"));
			m_ProductSetting = new ProductSetting(new ReadWriteIniFile(SettingPath + "Product.ini"));
			SettingBase.m_ReadWrite = m_UserSetting;
			m_DownloadSetting = new DownloadSetting();
			m_TaskSetting = new TaskSetting();
			m_DataShowSetting = new DataShowSetting();
			// LoadPicture returns null for a missing file, so either message icon can be null
			// here.
			m_ShowMessageWraper = new ShowMessageWraper(this, m_ProgramSetting.GetStringInfo, LoadPicture("MsgQues.jpg"), LoadPicture("MsgInfo.jpg"));
			m_imgBg = LoadPicture("Nbg.bmp");
			// Each page URL falls back to a file under Help when its PageUrls key is empty.
			m_WelcomePageUrl = GetPageUrl("Welcome");
			if (m_WelcomePageUrl.Length == 0)
			{
				m_WelcomePageUrl = m_SettingPath + "Help\\welcome.html";
			}
			m_WaitingPageUrl = GetPageUrl("Waiting");
			if (m_WaitingPageUrl.Length == 0)
			{
				m_WaitingPageUrl = m_SettingPath + "Help\\waiting.html";
			}
			m_AboutPageUrl = GetPageUrl("About");
			if (m_AboutPageUrl.Length == 0)
			{
				m_AboutPageUrl = m_SettingPath + "Help\\About.html";
			}
			m_HelpPageUrl = GetPageUrl("Help");
			if (m_HelpPageUrl.Length == 0)
			{
				m_HelpPageUrl = m_SettingPath + "Help\\Help.html";
			}
			m_FeedBackPageUrl = GetPageUrl("FeedBack");
			if (m_FeedBackPageUrl.Length == 0)
			{
				m_FeedBackPageUrl = m_SettingPath + "Help\\FeedBack.html";
			}
			m_TmpFilePath = m_SettingPath + "Tmp\\";
			// These two images use Image.FromFile directly, not LoadPicture, so a missing
			// TypeBG.jpg or TypeBGSel.jpg throws out of the constructor.
			m_imgTaskBg = Image.FromFile(m_PicturePath + "TypeBG.jpg");
			m_imgTaskBgSelected = Image.FromFile(m_PicturePath + "TypeBGSel.jpg");
		}

		public string GetLableText(string Tag)
		{
			return m_ProgramSetting.ReadString("FormLabel", Tag);
		}

		public void WriteUserSetting(string GroupName, string Key, string Value)
		{
			m_UserSetting.WriteString(GroupName, Key, Value);
		}

		public string ReadUserSetting(string GroupName, string Key)
		{
			return m_UserSetting.ReadString(GroupName, Key);
		}

		public string GetPageUrl(string PageType)
		{
			// A leading '@' in a stored URL stands for SettingPath, so "@Help\x.html" resolves
			// under the install folder; an '@' elsewhere stays.
			string Url = m_UserSetting.ReadString("PageUrls", PageType);
			return Url.StartsWith("@") ? m_SettingPath + Url.Substring(1) : Url;
		}

		public string GetLeftTabPageUrl(int TabIndex)
		{
			return GetPageUrl("LeftTab" + TabIndex);
		}

		/// <summary>
		/// Returns null instead of throwing when the file does not exist.
		/// </summary>
		private Image LoadPictureFromFile(string FileName)
		{
			if (File.Exists(FileName))
			{
				return Image.FromFile(FileName);
			}
			return null;
		}

		public Image LoadPicture(string Name)
		{
			return LoadPictureFromFile(m_PicturePath + Name);
		}

		/// <summary>
		/// Files are numbered from 0: Count 3 with "Go_" and ".bmp" loads Go_0.bmp, Go_1.bmp and
		/// Go_2.bmp. A missing file leaves a null slot, and the array length still equals Count.
		/// </summary>
		public Image[] LoadPictures(int Count, string PreTag, string EndTag)
		{
			Image[] images = new Image[Count];
			for (int i = 0; i < images.Length; i++)
			{
				images[i] = LoadPictureFromFile(m_PicturePath + PreTag + i + EndTag);
			}
			return images;
		}

		/// <summary>
		/// Adds numbered images in order and stops at the first missing number, so with x0, x1 and
		/// x3 present only two are added. Images are appended after whatever the list already
		/// holds.
		/// </summary>
		public void LoadPictureToImageList(System.Windows.Forms.ImageList ImageList, string PreTag, string EndTag)
		{
			int index = 0;
			while (true)
			{
				string fileName = m_PicturePath + PreTag + index + EndTag;
				if (!File.Exists(fileName))
				{
					break;
				}
				ImageList.Images.Add(Image.FromFile(fileName));
				index++;
			}
		}

		/// <summary>
		/// m_ary receives the raw MailFirst entry and then the raw entries MailAdd0 to
		/// MailAdd(n-1). The returned list receives MailFirst and the text before the first '|' of
		/// each entry. m_ary[i + 1] is the entry just appended only when m_ary arrives empty. With
		/// MailCount 2, three addresses come back.
		/// </summary>
		public ArrayList GetMailList(ArrayList m_ary)
		{
			ArrayList addresses = new ArrayList();
			int mailCount = Convert.ToInt32(m_ProductSetting.ReadString("MailAdd", "MailCount"));
			addresses.Add(m_ProductSetting.ReadString("MailAdd", "MailFirst"));
			m_ary.Add(addresses[0].ToString());
			for (int i = 0; i < mailCount; i++)
			{
				m_ary.Add(m_ProductSetting.ReadString("MailAdd", "MailAdd" + i));
				addresses.Add(m_ary[i + 1].ToString().Split('|')[0]);
			}
			return addresses;
		}

		public int GetImageIndex(string Key)
		{
			return m_ProductSetting.GetImageIndex(Key);
		}

		public Color GetColor(string Tag)
		{
			Trace.WriteLine("Color:" + Tag);
			return m_ProductSetting.GetColor(Tag);
		}

		public string GetPicCaption(string Tag)
		{
			return m_ProductSetting.ReadString("PictureCaption", Tag);
		}

		public Font GetFont(string Tag)
		{
			Trace.WriteLine("Font:" + Tag);
			return m_ProductSetting.GetFont(Tag);
		}

		public void GetLeftLabelButtonInfo(int TabIndex, int lblIndex, out string Caption, out int CommandID)
		{
			// The stored value is "caption,commandId" under a key such as "0Caption3" for tab 0,
			// label 3. A value without a comma, or with a non-numeric second part, throws. A
			// caption that itself contains a comma is cut at that comma.
			string[] parts = m_ProgramSetting.ReadString("LeftTabButton", TabIndex + "Caption" + lblIndex).Split(',');
			Caption = parts[0];
			CommandID = Convert.ToInt32(parts[1]);
		}

		public int GetLeftLabelCount(int TabIndex)
		{
			return Convert.ToInt32(m_ProgramSetting.ReadString("LeftTabButton", TabIndex + "Count"));
		}

		public int GetButtonCount(string GroupName)
		{
			return m_ProductSetting.GetButtonGroupInfo(GroupName + "Count");
		}

		public void GetPicButton3StatusInfo(string GroupName, int btnIndex, out Image[] Images, out int CommandID)
		{
			// Loads the three state images GroupName + index + "_0.bmp" to "_2.bmp"; group Top,
			// button 1 gives Top1_0.bmp to Top1_2.bmp.
			Images = LoadPictures(3, GroupName + btnIndex + "_", ".bmp");
			CommandID = m_ProductSetting.GetButtonGroupInfo(GroupName + "Command" + btnIndex);
		}

		public void GetPicTextButtonInfo(string GroupName, int btnIndex, out string Caption, out int CommandID)
		{
			Caption = m_ProductSetting.ReadString("ButtonGroup", GroupName + "Caption" + btnIndex);
			CommandID = m_ProductSetting.GetButtonGroupInfo(GroupName + "Command" + btnIndex);
		}

		Image IPicButtonArraySetting.GetBackgroundImage(string Tag)
		{
			// Background file name is Tag + "Bg.jpg" in the Image folder. A missing file yields
			// null.
			return LoadPictureFromFile(m_PicturePath + Tag + "Bg.jpg");
		}

		public void SetServerInfomation(int Type, string Info)
		{
			// Type 1 updates the welcome URL both in memory and in User.ini. Any other type is
			// stored under ServerInfo, keyed by its number.
			if (Type == 1)
			{
				m_WelcomePageUrl = Info;
				m_UserSetting.WriteString("PageUrls", "Welcome", Info);
			}
			else
			{
				m_UserSetting.WriteString("ServerInfo", Type.ToString(), Info);
			}
		}

		public string GetMenuInfo(int ID)
		{
			return m_ProgramSetting.GetStringInfo("MenuItems", ID);
		}

		/// <summary>
		/// Reads Url0, Url1 and so on until the first empty value, joins them with newlines, drops
		/// the leading newline and splits again. With no entries the result is a one-element array
		/// holding an empty string, not an empty array.
		/// </summary>
		public string[] GetComboxHistory()
		{
			string history = "";
			int index = 0;
			while (true)
			{
				string url = ReadUserSetting("BrowseUrl", "Url" + index);
				if (url.Length == 0)
				{
					break;
				}
				history = history + "\n" + url;
				index++;
			}
			if (history.Length > 0)
			{
				history = history.Substring(1);
			}
			return history.Split('\n');
		}

		public void SetComboxHistory(string[] Value)
		{
			for (int i = 0; i < Value.Length; i++)
			{
				WriteUserSetting("BrowseUrl", "Url" + i, Value[i]);
			}
			// An empty entry right after the last one makes GetComboxHistory stop there. Older
			// entries beyond it remain in the file but are no longer read.
			WriteUserSetting("BrowseUrl", "Url" + Value.Length, "");
		}

		private void CheckDir(string DirName)
		{
			if (!Directory.Exists(DirName))
			{
				Directory.CreateDirectory(DirName);
			}
		}

		/// <summary>
		/// Groups temp files into folders of 1000 IDs by integer division, so ID 2345 maps to
		/// Tmp\2\2345.htm and IDs 0 to 999 share folder 0.
		/// </summary>
		private string GetTmpFileName(int ID, bool bCreateDir)
		{
			int folderNo = ID / 1000;
			string dir = TmpFilePath + folderNo + "\\";
			if (bCreateDir)
			{
				CheckDir(TmpFilePath);
				CheckDir(dir);
			}
			return dir + ID + ".htm";
		}

		/// <summary>
		/// An unknown encoding name falls back to Encoding.Default. On success it returns the path
		/// relative to SettingPath, cut by that path's length; this works because TmpFilePath
		/// begins with SettingPath. Any write failure returns an empty string.
		/// </summary>
		public string SaveDownloadFile(int ID, string sEncoding, ref string Content)
		{
			string tmpFileName = GetTmpFileName(ID, true);
			Encoding encoding;
			try
			{
				encoding = Encoding.GetEncoding(sEncoding);
			}
			catch
			{
				encoding = Encoding.Default;
			}
			try
			{
				using (StreamWriter streamWriter = new StreamWriter(tmpFileName, false, encoding))
				{
					streamWriter.Write(Content);
					return tmpFileName.Substring(m_SettingPath.Length);
				}
			}
			catch
			{
				Trace.WriteLine("write file error!");
			}
			return "";
		}

		/// <summary>
		/// On success it returns the file text and sets a relative DownloadedFileName. When the
		/// file is missing or the read fails, both the return value and DownloadedFileName are
		/// null.
		/// </summary>
		public string ReadDownloadFile(int ID, string sEncoding, out string DownloadedFileName)
		{
			DownloadedFileName = GetTmpFileName(ID, false);
			if (File.Exists(DownloadedFileName))
			{
				Encoding encoding;
				try
				{
					encoding = Encoding.GetEncoding(sEncoding);
				}
				catch
				{
					encoding = Encoding.Default;
				}
				try
				{
					using (StreamReader streamReader = new StreamReader(DownloadedFileName, encoding))
					{
						// The name is shortened before ReadToEnd, so the out parameter is already
						// relative when the text is returned.
						DownloadedFileName = DownloadedFileName.Substring(m_SettingPath.Length);
						return streamReader.ReadToEnd();
					}
				}
				catch
				{
				}
			}
			DownloadedFileName = null;
			return null;
		}

		public string GetStringInfo(string GroupName, string Key)
		{
			return m_ProgramSetting.ReadString(GroupName, Key);
		}

		public string GetUserStringInfo(string GroupName, string Key)
		{
			return m_UserSetting.ReadString(GroupName, Key);
		}

		public void SetUserStringInfo(string GroupName, string Key, string Value)
		{
			m_UserSetting.WriteString(GroupName, Key, Value);
		}

		public bool IsActiveAccount(string username)
		{
			if (CommServer == null)
			{
				CommServer = new ConnectAppServer(this);
			}
			// Status "0" means active and is the only case that returns true. "1" shows message
			// 522. "-1" and any other value show the account-not-found message.
			string activateStatus = CommServer.GetActivateStatus(username);
			switch (activateStatus)
			{
			case "1":
				MessageBox.ShowMessage(522);
				break;
			case "0":
				return true;
			case "-1":
			default:
				MessageBox.ShowMessage("此邮件帐号不存在，请确认！");
				break;
			}
			return false;
		}

		public void ValidateAsync()
		{
			if (CommServer == null)
			{
				CommServer = new ConnectAppServer(this);
			}
			CommServer.ValidateAsync(ResourceTime);
		}

		public bool Validate(string User, string Pass)
		{
			if (CommServer == null)
			{
				CommServer = new ConnectAppServer(this);
			}
			int CurrentConfigVersion;
			// Success requires the server reply to parse as an integer. A positive value triggers
			// the update prompt.
			bool result = int.TryParse(CommServer.Validate(ResourceTime, User, Pass), out CurrentConfigVersion);
			if (result)
			{
				// On success the SN is saved to User.ini before the notice flags, mail settings
				// and other-info request are handled.
				WriteUserSetting("SystemInfo", "SN", CommServer.XMlFromServer.SN);
				string noteDate = CommServer.XMlFromServer.NoteDate;
				switch (noteDate)
				{
				case "SendNote":
					_IsSendNote = true;
					break;
				case "NoteHint":
					_IsNoteHint = true;
					break;
				case "NotePast":
					_IsNotePast = true;
					break;
				}
				_MailPwd = CommServer.XMlFromServer.MailPwd;
				_MailSet = CommServer.XMlFromServer.MailSet;
				if (CurrentConfigVersion > 0)
				{
					_MainForm.Promopt(-102);
				}
				CommServer.GetOtherInfo(User, Pass);
			}
			else if (CommServer.NetConnectError)
			{
				// On failure a network error shows message 3010; any other failure shows 3007.
				MessageBox.ShowMessage(3010);
			}
			else
			{
				MessageBox.ShowMessage(3007);
			}
			return result;
		}

		public void QueryNewResource()
		{
			CommServer.GetResource(ResourceTime);
			if (CommServer.IsSuccess)
			{
				// Writes the count first, then writes UpdateFile{n} down to UpdateFile1 while the
				// array index counts up. With three results, UpdateFile3 holds element 0 and
				// UpdateFile1 holds element 2.
				m_UserSetting.WriteString("SystemInfo", "UpdateFileCount", CommServer.ResultsFromServer.Length.ToString());
				int num = CommServer.ResultsFromServer.Length;
				while (num > 0)
				{
					m_UserSetting.WriteString("SystemInfo", "UpdateFile" + num, CommServer.ResultsFromServer[CommServer.ResultsFromServer.Length - num]);
					num--;
				}
			}
		}

		/// <summary>
		/// NewUpdateFile is a comma list of name$folder entries. Each Temp\name file moves to
		/// SettingPath + folder + name and replaces any existing file there; "a.dll$Bin\" moves
		/// Temp\a.dll to Bin\a.dll. Failures while moving one entry are swallowed and the loop
		/// continues.
		/// </summary>
		public void CheckNewUpdateFile()
		{
			if (m_UserSetting.ReadString("SystemInfo", "NewUpdateFile") == "")
			{
				return;
			}
			string updateFiles = m_UserSetting.ReadString("SystemInfo", "NewUpdateFile");
			int i = 0;
			string path;
			string target;
			for (; i < updateFiles.Split(',').Length; i++)
			{
				path = m_SettingPath + "Temp\\" + updateFiles.Split(',')[i].Split('$')[0];
				// Each entry must contain '$', because the split runs before the try block and an
				// exception here leaves the method.
				target = m_SettingPath + updateFiles.Split(',')[i].Split('$')[1] + updateFiles.Split(',')[i].Split('$')[0];
				try
				{
					if (File.Exists(path))
					{
						if (File.Exists(target))
						{
							File.Delete(target);
						}
						File.Move(path, target);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Finds the first task with TBID 2 in a resource with TBID 54 and Type -1, then saves it
		/// and returns. TBCondition becomes six encrypted values joined by commas, built from
		/// Infos[0], the lower-cased SN, Infos[2] and Infos[1]. Infos needs at least four elements.
		/// </summary>
		private void UpdateMailInfo(string[] Infos)
		{
			EntityResource[] resources = Resources;
			foreach (EntityResource entityResource in resources)
			{
				if (entityResource.TBID != 54 || entityResource.Type != -1)
				{
					continue;
				}
				System.Collections.ArrayList allTasks = entityResource.AllTasks;
				foreach (EntityTask entityTask in allTasks)
				{
					if (entityTask.TBID == 2)
					{
						string text = EntityEmail.encrypt(Infos[0]);
						string text2 = EntityEmail.encrypt(Infos[0]);
						string text3 = EntityEmail.encrypt(SN.ToLower() + "@" + Infos[0]);
						string text4 = EntityEmail.encrypt(SN.ToLower());
						string text5 = EntityEmail.encrypt(Infos[2]);
						string text6 = EntityEmail.encrypt(Infos[1]);
						entityTask.TBAutoDispose = Infos[3];
						entityTask.TBCondition = text + "," + text2 + "," + text3 + "," + text4 + "," + text5 + "," + text6;
						entityTask.Update();
						return;
					}
				}
			}
		}

		void IConnectAppServer.ServiceCompleted(ConnectAppServer ConnectServer)
		{
			// A Validate completion prompts -101 when the service is unusable. Otherwise it
			// prompts -102 when an update is needed, or else -103 on a network error, and then
			// requests other info.
			if (ConnectServer.LastOperation == ConnectAppServer.Operation.Validate)
			{
				if (ConnectServer.CanUse)
				{
					if (ConnectServer.NeedUpdate)
					{
						_MainForm.Promopt(-102);
					}
					else if (ConnectServer.NetConnectError)
					{
						_MainForm.Promopt(-103);
					}
					CommServer.GetOtherInfo();
				}
				else
				{
					_MainForm.Promopt(-101);
				}
			}
			else if (ConnectServer.LastOperation == ConnectAppServer.Operation.OtherInfo && ConnectServer.IsSuccess)
			{
				try
				{
					OtherInfo = new XmlDocument();
					OtherInfo.XmlResolver = null;
					// When the server content has no MailNamePwd item, one is inserted before
					// </Content> using the lower-cased default user name for both us and ps;
					// "&amp;" keeps the XML valid. XmlResolver is null so no external entities are
					// fetched.
					OtherInfo.LoadXml((ConnectServer.ResultsFromServer[0].IndexOf("MailNamePwd") != -1) ? ConnectServer.ResultsFromServer[0] : ConnectServer.ResultsFromServer[0].Replace("</Content>", "<Item Caption=\"MailNamePwd\" Value=\"us=" + UserSetting.ReadString("JobSearch", "DefaultUserName").ToLower() + "&amp;ps=" + UserSetting.ReadString("JobSearch", "DefaultUserName").ToLower() + "\" /></Content>"));
					// A missing NewMailAddress item makes QueryOtherInfo return null, and the
					// resulting exception is caught below. In that case the main form is not
					// notified.
					UpdateMailInfo(QueryOtherInfo("NewMailAddress").Split(','));
					_MainForm.DisposeCMSEvent();
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Returns the Value attribute of the first Content/Item whose Caption equals ItemKey.
		/// Returns null when no XML is loaded or no item matches.
		/// </summary>
		public string QueryOtherInfo(string ItemKey)
		{
			if (OtherInfo == null)
			{
				return null;
			}
			XmlNode xmlNode = OtherInfo.SelectSingleNode("Content/Item[@Caption=\"" + ItemKey + "\"]");
			if (xmlNode == null)
			{
				return null;
			}
			return xmlNode.Attributes["Value"].Value;
		}

		public void InitResourceInfo()
		{
			// Loads resources from the database. It then reorders them by the pipe-separated
			// ResourceIndex list and applies per-resource overrides from User.ini before loading
			// each resource's tasks.
			m_Resources = EntityResource.GetAllResourceFromDB();
			string[] order = m_UserSetting.ReadString("UserSetting", "ResourceIndex").Split('|');
			// Moves each listed ID to the next free position k by swapping, so positions before k
			// are already final and never searched again. IDs absent from the DB are skipped
			// without consuming a slot; e.g. order "7|3" puts resource 7 first, then 3, and the
			// rest keep their relative swap order.
			int k = 0;
			for (int i = 0; i < order.Length; i++)
			{
				for (int j = k; j < m_Resources.Length; j++)
				{
					if (m_Resources[j].TBID.ToString() == order[i])
					{
						EntityResource entityResource = m_Resources[j];
						m_Resources[j] = m_Resources[k];
						m_Resources[k++] = entityResource;
						break;
					}
				}
			}
			// Wrapping the list in '|' makes every ID match only as "|id|", so ID 5 is not hidden
			// by an entry 15. The value "3|15" hides resources 3 and 15 only.
			string notVisible = "|" + m_UserSetting.ReadString("UserSetting", "ResourceNotVisible") + "|";
			foreach (EntityResource resource in m_Resources)
			{
				string title = m_UserSetting.ReadString("UserSetting", "ResourceTitle" + resource.TBID);
				// The title changes only when a non-empty override exists.
				if (title.Length > 0)
				{
					resource.TBName = title;
				}
				// The default condition is always overwritten, even with an empty stored value.
				resource.m_DefaultCondition = m_UserSetting.ReadString("UserSetting", "ResourceCondition" + resource.TBID);
				resource.Visible = notVisible.IndexOf("|" + resource.TBID + "|") == -1;
				TaskObject.GetAllTasks(resource);
			}
		}
	}
}
