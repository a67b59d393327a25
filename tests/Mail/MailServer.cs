using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using MailKit.Net.Pop3;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using SYRAVIO.VALBETOR.Setting;

namespace SYRAVIO.Tests.Mail
{
	/// <summary>
	/// The test mailbox on the local mail servers (.ci/mail-servers), found through the program's
	/// own preset (Product.ini [MailAdd] MailAdd0 = name|POP3|SMTP|POP3 port|SMTP port). Mail for
	/// syravio+anything@localhost lands in the same box.
	/// </summary>
	public static class MailServer
	{
		public const string User = "syravio@localhost";
		public const string Password = "syravio-test";

		static string[] Preset
		{
			get
			{
				ArrayList ary = new ArrayList();
				Schedule.m_AllSetting.GetMailList(ary);
				return ary[1].ToString().Split('|');
			}
		}

		static Pop3Client Open()
		{
			Pop3Client pop = new Pop3Client();
			pop.Connect(Preset[1], Convert.ToInt32(Preset[3]), SecureSocketOptions.None);
			pop.Authenticate(User, Password);
			return pop;
		}

		public static void Clear()
		{
			using (Pop3Client pop = Open())
			{
				if (pop.Count > 0) pop.DeleteAllMessages();
				pop.Disconnect(true);
			}
		}

		/// <summary>
		/// Sends a mail into the box from the given sender, with optional file attachments (name, text).
		/// </summary>
		public static void Put(string from, string subject, string html, params string[] attachments)
		{
			MimeMessage msg = new MimeMessage();
			msg.From.Add(MailboxAddress.Parse(from));
			msg.To.Add(MailboxAddress.Parse(User));
			msg.Subject = subject;
			BodyBuilder body = new BodyBuilder { HtmlBody = html };
			for (int i = 0; i + 1 < attachments.Length; i += 2)
				body.Attachments.Add(attachments[i], System.Text.Encoding.UTF8.GetBytes(attachments[i + 1]));
			msg.Body = body.ToMessageBody();
			using (SmtpClient smtp = new SmtpClient())
			{
				smtp.Connect(Preset[2], Convert.ToInt32(Preset[4]), SecureSocketOptions.None);
				smtp.Send(msg);
				smtp.Disconnect(true);
			}
		}

		/// <summary>
		/// Waits until the box holds count mails and returns them.
		/// </summary>
		public static List<MimeMessage> Wait(int count)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while (true)
			{
				using (Pop3Client pop = Open())
				{
					if (pop.Count >= count || DateTime.Now > end)
					{
						List<MimeMessage> all = new List<MimeMessage>();
						for (int i = 0; i < pop.Count; i++) all.Add(pop.GetMessage(i));
						pop.Disconnect(false);
						return all;
					}
					pop.Disconnect(false);
				}
				Thread.Sleep(200);
			}
		}
	}
}
