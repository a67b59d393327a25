/*
 * Holds one outgoing message and renders it as CRLF-terminated MIME text for KSN_Smtp.SendMail,
 * which passes in the already filtered recipient list. Header text with any non-ASCII character
 * becomes a base64 encoded-word in gb2312. Every body part, including attachments read from disk
 * at render time, is base64 in 76-character lines. With no attachments the body is a single text
 * part; otherwise the message is multipart/mixed with a fresh boundary on each call.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace SYRAVIO.VALBETOR.UI.Mail
{
	/// <summary>
	/// 要由 KSN_Smtp 发送的一封邮件：发件人、收件人、主题、正文（已按 MailEncoding 编码的字节）和附件文件。
	/// 中文的主题、发件人名、附件名和正文都用 base64 编码。
	/// </summary>
	public class MailMessage
	{
		private MailEncodings m_MailEncoding = MailEncodings.GB2312;
		private MailTypes m_MailType = MailTypes.Text;
		private string m_Sender = "";
		private string m_XMailer = "";
		private string m_Subject = "";
		private StringCollection m_Receivers = new StringCollection();
		private StringCollection m_Attachments = new StringCollection();
		/// <summary>
		/// Sent as given without re-encoding, so these bytes must already be in the charset the
		/// header names.
		/// </summary>
		private byte[] m_MailBody = new byte[0];

		public MailMessage()
		{
		}

		#region 属性
		/// <summary>
		/// 字符集
		/// </summary>
		public MailEncodings MailEncoding
		{
			get { return m_MailEncoding; }
			set { m_MailEncoding = value; }
		}
		/// <summary>
		/// 正文类型（纯文本或 HTML）
		/// </summary>
		public MailTypes MailType
		{
			get { return m_MailType; }
			set { m_MailType = value; }
		}
		/// <summary>
		/// 发件人地址
		/// </summary>
		public string Sender
		{
			get { return m_Sender; }
			set { m_Sender = value; }
		}
		/// <summary>
		/// 发件人名，写在 From 头中地址之前
		/// </summary>
		public string XMailer
		{
			get { return m_XMailer; }
			set { m_XMailer = value; }
		}
		/// <summary>
		/// 收件人地址
		/// </summary>
		public StringCollection Receivers
		{
			get { return m_Receivers; }
		}
		public string Subject
		{
			get { return m_Subject; }
			set { m_Subject = value; }
		}
		/// <summary>
		/// 附件的文件路径
		/// </summary>
		public StringCollection Attachments
		{
			get { return m_Attachments; }
		}
		/// <summary>
		/// 正文，已按 MailEncoding 编码的字节
		/// </summary>
		public byte[] MailBody
		{
			get { return m_MailBody; }
			set { m_MailBody = value; }
		}
		#endregion

		#region 生成 MIME 内容
		/// <summary>
		/// 字符集在 MIME 头中的名字
		/// </summary>
		internal string CharsetName
		{
			// Fixed whatever MailEncoding holds; it is also the name used to get the Encoding for
			// header text.
			get { return "gb2312"; }
		}

		internal Encoding TextEncoding
		{
			get { return Encoding.GetEncoding(CharsetName); }
		}

		/// <summary>
		/// 头中的文字：全为 ASCII 时原样，否则编成 =?gb2312?B?...?=
		/// </summary>
		internal string EncodeHeaderText(string text)
		{
			if (text == null) return "";
			foreach (char ch in text)
			{
				// One character outside 32–126 makes the whole string encoded. A pure ASCII
				// subject passes through unchanged, but one Chinese character turns all of it into
				// "=?gb2312?B?" + base64 of its gb2312 bytes + "?=".
				if (ch > 126 || ch < 32)
					return "=?" + CharsetName + "?B?" + Convert.ToBase64String(TextEncoding.GetBytes(text)) + "?=";
			}
			return text;
		}

		/// <summary>
		/// 生成整封邮件（头和正文），行以 CRLF 结束
		/// </summary>
		/// <param name="receivers">实际发送的收件人地址</param>
		internal string GetMimeContent(string[] receivers)
		{
			StringBuilder sb = new StringBuilder();
			// Double quotes are removed so the name cannot end the quoted string early; a blank
			// name gives a bare angle-bracket From.
			if (m_XMailer != null && m_XMailer.Trim().Length > 0)
				sb.Append("From: \"" + EncodeHeaderText(m_XMailer.Replace("\"", "")) + "\" <" + m_Sender + ">\r\n");
			else
				sb.Append("From: <" + m_Sender + ">\r\n");
			sb.Append("To: " + string.Join(", ", receivers) + "\r\n");
			sb.Append("Subject: " + EncodeHeaderText(m_Subject) + "\r\n");
			// The invariant culture keeps English day and month names, and the colon is removed
			// from the offset, giving the form "ddd, dd MMM yyyy HH:mm:ss +hhmm".
			sb.Append("Date: " + DateTime.Now.ToString("ddd, dd MMM yyyy HH:mm:ss ", System.Globalization.CultureInfo.InvariantCulture)
				+ DateTime.Now.ToString("zzz").Replace(":", "") + "\r\n");
			sb.Append("MIME-Version: 1.0\r\n");

			string bodyType = (m_MailType == MailTypes.Html ? "text/html" : "text/plain") + "; charset=\"" + CharsetName + "\"";
			if (m_Attachments.Count == 0)
			{
				sb.Append("Content-Type: " + bodyType + "\r\n");
				sb.Append("Content-Transfer-Encoding: base64\r\n\r\n");
				AppendBase64(sb, m_MailBody);
				return sb.ToString();
			}

			// A new GUID each call keeps boundaries unique; '-' and '_' are not in the base64
			// alphabet, so the boundary cannot appear inside encoded parts.
			string boundary = "----=_NextPart_" + Guid.NewGuid().ToString("N");
			sb.Append("Content-Type: multipart/mixed; boundary=\"" + boundary + "\"\r\n\r\n");
			sb.Append("This is a multi-part message in MIME format.\r\n\r\n");
			sb.Append("--" + boundary + "\r\n");
			sb.Append("Content-Type: " + bodyType + "\r\n");
			sb.Append("Content-Transfer-Encoding: base64\r\n\r\n");
			AppendBase64(sb, m_MailBody);
			foreach (string file in m_Attachments)
			{
				string name = EncodeHeaderText(Path.GetFileName(file));
				sb.Append("\r\n--" + boundary + "\r\n");
				sb.Append("Content-Type: application/octet-stream; name=\"" + name + "\"\r\n");
				sb.Append("Content-Transfer-Encoding: base64\r\n");
				sb.Append("Content-Disposition: attachment; filename=\"" + name + "\"\r\n\r\n");
				// A missing or locked file throws here, and SendMail reports it before connecting.
				AppendBase64(sb, File.ReadAllBytes(file));
			}
			sb.Append("\r\n--" + boundary + "--\r\n");
			return sb.ToString();
		}

		/// <summary>
		/// base64，每行 76 个字符
		/// </summary>
		private static void AppendBase64(StringBuilder sb, byte[] data)
		{
			// Null data yields no lines. For example, 100 bytes give 136 base64 characters,
			// written as one line of 76 and one of 60.
			string s = Convert.ToBase64String(data == null ? new byte[0] : data);
			for (int i = 0; i < s.Length; i += 76)
				sb.Append(s.Substring(i, Math.Min(76, s.Length - i))).Append("\r\n");
		}
		#endregion
	}
}
