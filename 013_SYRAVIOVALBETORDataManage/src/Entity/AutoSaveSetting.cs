/*
 * Parses a task's auto-save string of the form "flag|dirID|tags" into three public fields.
 */
using System;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 任务的自动存盘设置，由"关键词作标签(1/0)|文件夹ID|其它标签"解析而来
	/// </summary>
	public class AutoSaveSetting
	{
		public bool AutoSave = false;
		public int AutoSaveDirID = 0;
		public string AutoSaveOtherTag = "";

		/// <param name="Setting">TBAutoSave的值</param>
		/// <param name="Keywords">任务关键词，以','分隔</param>
		public AutoSaveSetting(string Setting, string Keywords)
		{
			string[] s = (Setting == null ? "" : Setting).Split('|');
			// Anything other than exactly three parts keeps the defaults: off, directory 0, no
			// tags.
			if (s.Length != 3)
				return;
			AutoSaveDirID = Convert.ToInt32(s[1]);
			AutoSave = AutoSaveDirID >= 0;
			// Example: "1|7|news" with keywords "a,b" gives directory 7, enabled, and tags
			// "a,b,news". A negative directory ID turns saving off, and a non-numeric one makes
			// Convert throw.
			AutoSaveOtherTag = (s[0] == "1" && Keywords.Length > 0) ? Keywords + "," + s[2] : s[2];
		}
	}
}
