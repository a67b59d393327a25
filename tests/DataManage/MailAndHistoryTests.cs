using System;
using System.IO;
using SYRAVIO.GeneralBase.DBAccess;
using SYRAVIO.VALBETOR.DataManage.Entity;
using Xunit;

namespace SYRAVIO.Tests.DataManage
{
	/// <summary>
	/// Mails of a mail task, and the download history that lives in its own database.
	/// </summary>
	[Collection("Database")]
	public class MailAndHistoryTests : LibraryDatabase
	{
		[Fact]
		public void MailIsStoredOnceAndDeletedWithItsAttachments()
		{
			// As FrmTaskMail.GetMailContent stores a mail; the attachment path is relative to the program folder.
			string rel = "\\sourcefile\\sourceMail\\" + Guid.NewGuid().ToString("N") + "\\20240506";
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, rel.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "a.txt"), "附件");
			DateTime time = new DateTime(2024, 5, 6, 7, 8, 9);
			EntityEmail mail = new EntityEmail();
			mail.TBName = "会议";
			mail.TBTime = time;
			mail.TBMax = 120;
			mail.TBTaskID = 7;
			Assert.Equal(0, EntityEmail.IsRepeat(mail.TBName, time, 120, 7));
			mail.TBSlave += rel + "\\a.txt";
			mail.AddEntity("TBName,TBAddresser,TBRecipients,TBTime,TBContent,TBTaskID,TBType,TBSlave,TBMax,TBSearchIndex");
			Assert.Equal(1, EntityEmail.IsRepeat("会议", time, 120, 7));
			Assert.Equal(0, EntityEmail.IsRepeat("会议", time, 120, 8));

			// meldeza_mail_go_delete: load, delete the row, then the attachments.
			int id = Convert.ToInt32(m_DBO.ExecuteSqlScalar("select max(ID) from Email"));
			EntityEmail stored = new EntityEmail(id);
			SYRAVIO.GeneralBase.EntityBaseID.Delete("Email", id);
			stored.DeleteSlave();
			Assert.False(Directory.Exists(dir));
			Assert.Equal(0, EntityEmail.IsRepeat("会议", time, 120, 7));
		}

		[Fact]
		public void HistoryTellsSamePageOtherTaskAndModifyTimeApartFromTheLibrary()
		{
			DBOperator history = OpenShipped("DownloadHistory");
			try
			{
				EntityDownloadHistory.InitialDBOperator(history);
				string enc;
				Assert.Equal(-1, EntityDownloadHistory.GetSameHistoryID(1, "http://127.0.0.1/a", "t1", out enc));
				int id = EntityDownloadHistory.SaveHistory(1, "http://127.0.0.1/a", "t1", "utf-8");
				Assert.Equal(0, EntityDownloadHistory.GetSameHistoryID(1, "http://127.0.0.1/a", "t1", out enc));
				Assert.Equal(id, EntityDownloadHistory.GetSameHistoryID(2, "http://127.0.0.1/a", "t1", out enc));
				Assert.Equal("utf-8", enc);
				Assert.Equal(id, EntityDownloadHistory.SaveHistory(1, "http://127.0.0.1/a", "t2", "gb2312"));
				Assert.Equal(-1, EntityDownloadHistory.GetSameHistoryID(2, "http://127.0.0.1/a", "t1", out enc));
				Assert.Equal("t2", EntityDownloadHistory.GetHistoryModifyTime("http://127.0.0.1/a"));
				Assert.Equal("", EntityDownloadHistory.GetHistoryModifyTime("http://127.0.0.1/b"));

				// The library operator is still the one the entities use.
				Assert.Equal(0, EntityDataTable.DataCountInDir(0));
				Assert.True(File.Exists(Path.Combine(m_Dir, "DownloadHistory.mdb")));

				EntityDownloadHistory.DeleteAllHistory();
				Assert.Equal(-1, EntityDownloadHistory.GetSameHistoryID(1, "http://127.0.0.1/a", "t2", out enc));
			}
			finally
			{
				history.CloseConnection();
			}
		}
	}
}
