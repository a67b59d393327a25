// Stand-in for OpenPOP.MIMEParser.Message of the OpenPOP library (not served): the members the
// mail task reads (FrmTaskMail.GetMailContent), over a MimeKit MimeMessage.
using System;
using System.Collections;
using System.IO;
using MimeKit;

namespace OpenPOP.MIMEParser
{
	/// <summary>
	/// 一封已解析的邮件：主题、日期、大小、发件人、收件人、正文和附件
	/// </summary>
	public class Message
	{
		private MimeMessage m_Message;
		private int m_ContentLength;
		private ArrayList m_MessageBody = new ArrayList();
		private ArrayList m_Attachments = new ArrayList();

		internal Message(MimeMessage message, int contentLength)
		{
			m_Message = message;
			m_ContentLength = contentLength;
			// 纯文本正文在前，HTML 正文在后
			if (message.TextBody != null) m_MessageBody.Add(message.TextBody);
			if (message.HtmlBody != null) m_MessageBody.Add(message.HtmlBody);
			foreach (MimeEntity entity in message.Attachments)
				m_Attachments.Add(new Attachment(entity, m_Attachments.Count));
		}

		/// <summary>
		/// 主题；没有主题时为 null
		/// </summary>
		public string Subject { get { return m_Message.Subject; } }

		/// <summary>
		/// 发信日期（本地时间，"yyyy-MM-dd HH:mm:ss"）；没有 Date 头时为空串
		/// </summary>
		public string Date
		{
			get
			{
				if (m_Message.Headers[HeaderId.Date] == null) return "";
				return m_Message.Date.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");
			}
		}

		/// <summary>
		/// 邮件大小（字节，服务器 LIST 给出的大小）
		/// </summary>
		public int ContentLength { get { return m_ContentLength; } }

		/// <summary>
		/// 发件人姓名；没有姓名时为地址
		/// </summary>
		public string From
		{
			get
			{
				MailboxAddress from = FirstFrom;
				if (from == null) return "";
				return string.IsNullOrEmpty(from.Name) ? from.Address : from.Name;
			}
		}

		/// <summary>
		/// 发件人地址
		/// </summary>
		public string FromEmail
		{
			get
			{
				MailboxAddress from = FirstFrom;
				return from == null ? "" : from.Address;
			}
		}

		private MailboxAddress FirstFrom
		{
			get
			{
				foreach (MailboxAddress mb in m_Message.From.Mailboxes)
					return mb;
				return null;
			}
		}

		/// <summary>
		/// 收件人（To 头中的每个地址）
		/// </summary>
		public string[] TO
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (MailboxAddress mb in m_Message.To.Mailboxes)
					list.Add(mb.ToString());
				return (string[])list.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// 正文（string）：有纯文本时第一项为纯文本，有 HTML 时最后一项为 HTML
		/// </summary>
		public ArrayList MessageBody { get { return m_MessageBody; } }

		public int AttachmentCount { get { return m_Attachments.Count; } }

		/// <summary>
		/// 第 attachmentNumber 个附件（从 0 开始）
		/// </summary>
		public Attachment GetAttachment(int attachmentNumber)
		{
			return (Attachment)m_Attachments[attachmentNumber];
		}

		/// <summary>
		/// 附件的文件名；附件没有名字时，附带的邮件取"主题.eml"，其他取"attachment序号"
		/// </summary>
		public string GetAttachmentFileName(Attachment attachment)
		{
			MimePart part = attachment.Entity as MimePart;
			if (part != null)
			{
				if (!string.IsNullOrEmpty(part.FileName)) return part.FileName;
				return "attachment" + (attachment.Index + 1);
			}
			MessagePart mp = attachment.Entity as MessagePart;
			if (mp != null && mp.Message != null && !string.IsNullOrEmpty(mp.Message.Subject))
				return mp.Message.Subject + ".eml";
			return "attachment" + (attachment.Index + 1) + ".eml";
		}

		/// <summary>
		/// 把附件解码后写入文件；失败返回 false
		/// </summary>
		public bool SaveAttachment(Attachment attachment, string strFileName)
		{
			try
			{
				using (FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.Write))
				{
					MimePart part = attachment.Entity as MimePart;
					if (part != null)
						part.Content.DecodeTo(fs);
					else
						((MessagePart)attachment.Entity).Message.WriteTo(fs);
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}
	}
}
