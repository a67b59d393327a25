using System.Collections.Generic;
using SYRAVIO.DalvoLin.ExportData;

namespace SYRAVIO.Tests.JobSearch
{
	/// <summary>
	/// Plays the main window's IExportServer part until the main program builds: settings kept
	/// in a dictionary (User.ini), and the licence server that refuses every account, as it does
	/// on this machine.
	/// </summary>
	public class JobSearchHost : IExportServer
	{
		public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
		public readonly List<string> Calls = new List<string>();

		public string GetExportSetting(string Group, string Tag)
		{
			string value;
			return Settings.TryGetValue(Group + "/" + Tag, out value) ? value : "";
		}

		public void SaveExportSetting(string Group, string Tag, string Value)
		{
			Settings[Group + "/" + Tag] = Value;
		}

		public bool Login(string Username, string Password)
		{
			Calls.Add("Login " + Username + " " + Password);
			return false;
		}

		public bool IsActiveAccount(string Username)
		{
			Calls.Add("IsActiveAccount " + Username);
			return false;
		}
	}
}
