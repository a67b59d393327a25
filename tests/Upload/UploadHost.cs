using System.Collections.Generic;
using System.IO;
using System.Xml;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.Tests.JobSearch;

namespace SYRAVIO.Tests.Upload
{
	/// <summary>
	/// The main window's IExportServer part for the upload plug-in: the settings of JobSearchHost,
	/// filled from the shipped User.ini [ExportDataToServer] group, and the @SelectDir choice that
	/// MainForm makes through FrmSelectDir: the tree's first element holds the folders (elements
	/// with id, shown by name); the one named ChosenDir is picked, none means Cancel.
	/// </summary>
	public class UploadHost : JobSearchHost, IExportServer
	{
		public string ChosenDir;
		public readonly List<string> ShownDirs = new List<string>();

		public UploadHost(string OutDir, string UserInfo, string ServerUrl)
		{
			bool inGroup = false;
			foreach (string line in File.ReadAllLines(Path.Combine(OutDir, "..", "007_SYRAVIOVALBETOR", "app", "User.ini")))
			{
				if (line.StartsWith("[")) inGroup = line.Trim() == "[ExportDataToServer]";
				else if (inGroup && line.IndexOf('=') > 0 && !line.StartsWith(";"))
					Settings["ExportDataToServer/" + line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
			}
			if (ServerUrl != null)
				Settings["ExportDataToServer/ServerUrl"] = ServerUrl;
			Settings["@UserInfo/"] = UserInfo;
			Settings["@SettingPath/"] = OutDir + Path.DirectorySeparatorChar;
		}

		string IExportServer.GetExportSetting(string Group, string Tag)
		{
			if (Group != "@SelectDir")
				return GetExportSetting(Group, Tag);
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(Tag);
			string chosen = null;
			foreach (XmlElement dir in xml.FirstChild.SelectNodes(".//*[@id]"))
			{
				ShownDirs.Add(dir.GetAttribute("name"));
				if (dir.GetAttribute("name") == ChosenDir) chosen = dir.GetAttribute("id");
			}
			return chosen;
		}
	}
}
