/*
 * Represents mails received by mail tasks, loaded from the Email table through SetEntity and
 * exposed through TB properties. It adds a duplicate check, deletion of attachment files and thin
 * wrappers that encrypt and decrypt mail settings. IMailProgress and DelIsStop declare the
 * callback shapes for reporting receive progress and asking whether to stop. Attachment paths in
 * TBSlave are resolved against the application base directory when they are deleted.
 */
using System;
using System.Data;
using System.IO;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.UI;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 邮件任务收到的邮件，表Email。附件TBSlave为以','分隔、相对于程序目录的路径。
	/// </summary>
	public class EntityEmail : EntityBaseIDName
	{
		/// <summary>
		/// 收信进度：NowIndex为-10时Sum大于0表示加总数，否则进一步
		/// </summary>
		public interface IMailProgress
		{
			void TaskProgressChanged(int NowIndex, int Sum);
		}
		/// <summary>
		/// 是否要求停止收信
		/// </summary>
		public delegate bool DelIsStop();

		private string m_Addresser = "", m_Recipients = "", m_Content = "", m_Slave = "";
		private DateTime m_Time = DateTime.Now;
		private int m_Max = 0, m_TaskID = 0, m_Type = 0, m_SearchIndex = 0;

		public EntityEmail() : base() { }
		public EntityEmail(int ID) : base(ID) { }

		protected override bool SetEntity(DataRow dr)
		{
			if (!base.SetEntity(dr))
				return false;
			m_Addresser = dr["Addresser"].ToString();
			m_Recipients = dr["Recipients"].ToString();
			m_Content = dr["Content"].ToString();
			m_Slave = dr["Slave"].ToString();
			// Time, Max, TaskID, Type and SearchIndex are converted without a DBNull check, so a
			// NULL in any of them throws instead of giving a default.
			m_Time = Convert.ToDateTime(dr["Time"]);
			m_Max = Convert.ToInt32(dr["Max"]);
			m_TaskID = Convert.ToInt32(dr["TaskID"]);
			m_Type = Convert.ToInt32(dr["Type"]);
			m_SearchIndex = Convert.ToInt32(dr["SearchIndex"]);
			return true;
		}

		#region 属性
		public string TBAddresser { get { return m_Addresser; } set { m_Addresser = value; } }
		public string TBRecipients { get { return m_Recipients; } set { m_Recipients = value; } }
		public string TBContent { get { return m_Content; } set { m_Content = value; } }
		public string TBSlave { get { return m_Slave; } set { m_Slave = value; } }
		public DateTime TBTime { get { return m_Time; } set { m_Time = value; } }
		public int TBMax { get { return m_Max; } set { m_Max = value; } }
		public int TBTaskID { get { return m_TaskID; } set { m_TaskID = value; } }
		public int TBType { get { return m_Type; } set { m_Type = value; } }
		public int TBSearchIndex { get { return m_SearchIndex; } set { m_SearchIndex = value; } }
		#endregion

		/// <summary>
		/// Forwards to the base paged query and hands the base's out count back through a ref
		/// parameter.
		/// </summary>
		public DataTable GetAllEntityByValues(object[] values, string[] valuesFiled, string[] valuestype, string returnFiledNames, string[] orderFiled, string[] orderType, int page, int pageList, ref int entityCount)
		{
			return base.GetAllEntityByValues(values, valuesFiled, valuestype, returnFiledNames, orderFiled, orderType, page, pageList, out entityCount);
		}

		/// <summary>
		/// 同一任务中主题、时间、大小都相同的邮件条数
		/// </summary>
		public static int IsRepeat(string Name, DateTime Time, int Max, int TaskID)
		{
			// Time and Max are bracketed because they clash with SQL keywords. Because the count
			// is returned, any value above 0 means the mail is already stored for that task.
			return Convert.ToInt32(ExecuteSqlScalar("select count(*) from Email where Name=@Name and [Time]=@Time and [Max]=@Max and TaskID=@TaskID",
				new string[] { "Name", "Time", "Max", "TaskID" }, new object[] { Name, Time, Max, TaskID }));
		}

		/// <summary>
		/// 删除附件文件，附件目录空了也删除
		/// </summary>
		public void DeleteSlave()
		{
			// Trailing separators are trimmed so each attachment path is joined with exactly one
			// separator.
			string root = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
			foreach (string slave in m_Slave.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// With root C:\App, the entry mail\12\a.doc becomes C:\App\mail\12\a.doc. An entry
				// that already starts with a slash gets no extra one, and backslashes are then
				// turned into the platform separator.
				string file = (root + (slave.StartsWith("\\") || slave.StartsWith("/") ? "" : "\\") + slave).Replace('\\', Path.DirectorySeparatorChar);
				if (File.Exists(file))
					File.Delete(file);
				// After each file, its folder is removed only if nothing is left in it; a folder
				// still holding other attachments stays.
				string dir = Path.GetDirectoryName(file);
				if (Directory.Exists(dir) && Directory.GetFileSystemEntries(dir).Length == 0)
					Directory.Delete(dir);
			}
		}

		/// <summary>
		/// 邮件设置的加密，即SymmetricMethod的加密
		/// </summary>
		public static string encrypt(string Text)
		{
			return SymmetricMethod.Encrypt(Text);
		}
		/// <summary>
		/// 邮件设置的解密，即SymmetricMethod的解密
		/// </summary>
		public static string untie(string Text)
		{
			return SymmetricMethod.Decrypt(Text);
		}
	}
}
