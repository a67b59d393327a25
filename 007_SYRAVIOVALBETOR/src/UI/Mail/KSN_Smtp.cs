/*
 * Sends mail over plain SMTP on a raw TcpClient, reading server replies one byte at a time. Both
 * constructors store the target and call Probe. Probe opens a session (greeting, then EHLO or
 * HELO), records the AUTH mechanisms the server advertises, sends QUIT and closes, and throws
 * IOException when Open reports a refusal. SendMail builds the MIME text through
 * MailMessage.GetMimeContent before connecting. It then opens a fresh session, optionally logs in
 * with AUTH LOGIN, and steps through MAIL FROM, RCPT TO, DATA and the final dot, stopping at the
 * first unexpected reply code. m_Client, m_Stream and m_LastReply are only valid between Open and
 * Close, so two sends on one instance must not overlap.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SYRAVIO.VALBETOR.UI.Mail
{
	/// <summary>
	/// SMTP 客户端（明文 SMTP over TcpClient）。构造时连接服务器、读问候、EHLO，记下服务器提供的验证方式后退出，
	/// 连不上即抛出异常；SendMail 再连一次，给了 UserID 时用 AUTH LOGIN 登录，然后发送 MailMessage。
	/// 启用代理时经代理主机中转：连代理主机的 23 端口，读一行提示，发"o 主机 端口"，再读两行代理输出，
	/// 其后即是 SMTP 服务器的问候（与 FrmTaskMail.ValidateMailbox 的 POP3 中转相同）。
	/// </summary>
	public class KSN_Smtp
	{
		/// <summary>
		/// 服务器在 EHLO 应答的 AUTH 行中提供的验证方式
		/// </summary>
		[Flags]
		public enum ValidateTypes
		{
			/// <summary>
			/// Each value is a distinct bit so Open can OR several mechanisms together; for
			/// example, an advertised "AUTH LOGIN PLAIN" gives Login|Plain = 3.
			/// </summary>
			None = 0,
			Login = 1,
			Plain = 2,
			CramMD5 = 4
		}

		/// <summary>
		/// The relay connection always uses this port; the port part of m_RelayAddressPort is never
		/// read.
		/// </summary>
		private const int RelayPort = 23;
		/// <summary>
		/// Read timeout in milliseconds. A silent server makes ReadByte throw, which SendMail
		/// reports as a failure and Probe lets propagate to the constructor.
		/// </summary>
		private const int Timeout = 60000;

		private string m_RelayAddressPort = null;
		private string m_Host;
		private int m_Port;
		private string m_UserID = "";
		private string m_Password = "";
		private string m_LogPath = null;
		private string m_ErrorMessage = "";
		private ValidateTypes m_ValidateType = ValidateTypes.None;

		private TcpClient m_Client;
		private NetworkStream m_Stream;
		/// <summary>
		/// All lines of the latest reply, joined with \n; Fail messages append it so the server's
		/// own text reaches ErrorMessage.
		/// </summary>
		private string m_LastReply = "";

		#region 构造
		/// <summary>
		/// 直接连接 SMTP 服务器
		/// </summary>
		public KSN_Smtp(string host, int port)
		{
			m_Host = host;
			m_Port = port;
			// Probe connects at once, so an unreachable or refusing server makes the constructor
			// throw.
			Probe();
		}

		/// <summary>
		/// 经代理主机中转连接 SMTP 服务器
		/// </summary>
		/// <param name="relayAddressPort">代理的"主机:端口"，取其主机</param>
		public KSN_Smtp(string relayAddressPort, string host, int port)
		{
			m_RelayAddressPort = relayAddressPort;
			m_Host = host;
			m_Port = port;
			Probe();
		}

		/// <summary>
		/// 连接、问候、EHLO，记下验证方式，然后 QUIT；失败时抛出异常
		/// </summary>
		private void Probe()
		{
			try
			{
				// Open returns false only for refused replies; socket errors throw from inside it,
				// and Close in finally still runs.
				if (!Open())
					throw new IOException(m_ErrorMessage);
				Command("QUIT");
			}
			finally
			{
				Close();
			}
		}
		#endregion

		#region 属性
		/// <summary>
		/// 登录用户名；为空时不做验证
		/// </summary>
		public string UserID
		{
			// Null is stored as an empty string so SendMail can test Length alone to decide
			// whether to authenticate.
			set { m_UserID = value == null ? "" : value; }
		}
		public string Password
		{
			set { m_Password = value == null ? "" : value; }
		}
		/// <summary>
		/// 服务器提供的验证方式
		/// </summary>
		public ValidateTypes SmtpValidateType
		{
			get { return m_ValidateType; }
		}
		/// <summary>
		/// 会话日志文件；设置后每次发送把与服务器的对话追加到此文件（密码不写入）
		/// </summary>
		public string LogPath
		{
			set { m_LogPath = value; }
		}
		/// <summary>
		/// 上次发送失败的原因；成功时为空串
		/// </summary>
		public string ErrorMessage
		{
			get { return m_ErrorMessage; }
		}
		#endregion

		#region 发送
		/// <summary>
		/// 发送邮件，成功返回 true；失败返回 false，原因见 ErrorMessage
		/// </summary>
		public bool SendMail(MailMessage mailMessage)
		{
			// Cleared first so a successful send leaves ErrorMessage empty even after an earlier
			// failure.
			m_ErrorMessage = "";
			System.Collections.ArrayList list = new System.Collections.ArrayList();
			// Display-name entries are reduced to the bracketed address and blank entries are
			// dropped; if none remain, no connection is made.
			foreach (string receiver in mailMessage.Receivers)
			{
				string address = GetAddress(receiver);
				if (address.Length > 0) list.Add(address);
			}
			string[] receivers = (string[])list.ToArray(typeof(string));
			if (receivers.Length == 0)
				return Fail("没有收件人地址");

			string content;
			try
			{
				// Built before connecting, so an unreadable attachment fails without opening a
				// socket.
				content = mailMessage.GetMimeContent(receivers);
			}
			catch (Exception ex)
			{
				return Fail("读取附件失败：" + ex.Message);
			}

			try
			{
				if (!Open())
					return false;
				// AUTH LOGIN is tried whenever a user ID is set, whatever SmtpValidateType
				// reported. The user ID and password are sent as base64 of their UTF-8 bytes and
				// expect 334, then 235; the log shows asterisks for both.
				if (m_UserID.Length > 0)
				{
					if (Command("AUTH LOGIN") != 334)
						return Fail("SMTP服务器不接受AUTH LOGIN验证：" + m_LastReply);
					if (Command(Convert.ToBase64String(Encoding.UTF8.GetBytes(m_UserID)), "******") != 334)
						return Fail("SMTP验证失败，用户名无效：" + m_LastReply);
					if (Command(Convert.ToBase64String(Encoding.UTF8.GetBytes(m_Password)), "******") != 235)
						return Fail("SMTP验证失败，用户名或密码错误：" + m_LastReply);
				}
				if (Command("MAIL FROM:<" + GetAddress(mailMessage.Sender) + ">") != 250)
					return Fail("发件人地址被拒绝：" + m_LastReply);
				// 251 is accepted alongside 250; the first rejected recipient aborts the whole
				// send.
				foreach (string address in receivers)
				{
					int code = Command("RCPT TO:<" + address + ">");
					if (code != 250 && code != 251)
						return Fail("收件人地址 " + address + " 被拒绝：" + m_LastReply);
				}
				if (Command("DATA") != 354)
					return Fail("SMTP服务器不接受邮件内容：" + m_LastReply);
				// 以"."开头的行前面再加一个"."，最后以单独一行"."结束
				StringBuilder data = new StringBuilder();
				// Lines starting with "." gain an extra dot, so ".x" is sent as "..x". Because the
				// content ends in CRLF, the split's empty last piece adds one blank line before
				// the lone dot.
				foreach (string line in content.Split(new string[] { "\r\n" }, StringSplitOptions.None))
					data.Append(line.StartsWith(".") ? "." + line : line).Append("\r\n");
				Write(data.ToString(), "(邮件内容 " + data.Length + " 字节)");
				if (Command(".") != 250)
					return Fail("邮件发送失败：" + m_LastReply);
				Command("QUIT");
				return true;
			}
			catch (Exception ex)
			{
				// Timeouts and socket errors anywhere in the session become a false return here.
				return Fail("与SMTP服务器通讯失败：" + ex.Message);
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// "姓名 &lt;地址&gt;"取尖括号中的地址，否则取去掉空白的整串
		/// </summary>
		private static string GetAddress(string text)
		{
			if (text == null) return "";
			int start = text.LastIndexOf('<');
			int end = text.LastIndexOf('>');
			// Uses the last "<" and ">". For "Name <box>" the result is "box"; with no brackets,
			// or with ">" before "<", the whole trimmed string is returned.
			if (start >= 0 && end > start)
				text = text.Substring(start + 1, end - start - 1);
			return text.Trim();
		}

		private bool Fail(string message)
		{
			m_ErrorMessage = message;
			Log("错误: " + message);
			return false;
		}
		#endregion

		#region 连接与命令
		/// <summary>
		/// 连接（直接或经代理），读问候，EHLO（不接受时 HELO）。失败时写 ErrorMessage 并返回 false
		/// </summary>
		private bool Open()
		{
			Log("---- " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + m_Host + ":" + m_Port);
			if (m_RelayAddressPort == null)
			{
				m_Client = new TcpClient(m_Host, m_Port);
				m_Stream = m_Client.GetStream();
				m_Stream.ReadTimeout = Timeout;
			}
			else
			{
				// Only the text before the first ':' is used as the relay host. The prompt line
				// and two output lines are only logged, not checked, so the next read must be the
				// SMTP greeting.
				m_Client = new TcpClient(m_RelayAddressPort.Split(':')[0], RelayPort);
				m_Stream = m_Client.GetStream();
				m_Stream.ReadTimeout = Timeout;
				Log("S: " + ReadLine());
				Write("o " + m_Host + " " + m_Port + "\r\n", null);
				Log("S: " + ReadLine());
				Log("S: " + ReadLine());
			}
			if (ReadReply() != 220)
				return Fail("连接SMTP服务器失败：" + m_LastReply);
			string hostName = System.Net.Dns.GetHostName();
			// If EHLO is refused, HELO is tried on the same connection and m_ValidateType keeps
			// its earlier value.
			if (Command("EHLO " + hostName) == 250)
			{
				// 多行应答中的 "AUTH LOGIN PLAIN" 或 "AUTH=LOGIN"
				m_ValidateType = ValidateTypes.None;
				foreach (string line in m_LastReply.Split('\n'))
				{
					// Dropping the first four characters strips the code and separator, so
					// "250-AUTH LOGIN PLAIN" becomes "AUTH LOGIN PLAIN".
					string text = line.Trim().ToUpper();
					if (text.Length > 4) text = text.Substring(4);
					if (!text.StartsWith("AUTH")) continue;
					// Splitting on both ' ' and '=' handles "AUTH LOGIN" and "AUTH=LOGIN"; empty
					// tokens and unknown mechanisms match nothing.
					foreach (string mech in text.Substring(4).Split(' ', '='))
					{
						if (mech == "LOGIN") m_ValidateType |= ValidateTypes.Login;
						else if (mech == "PLAIN") m_ValidateType |= ValidateTypes.Plain;
						else if (mech == "CRAM-MD5") m_ValidateType |= ValidateTypes.CramMD5;
					}
				}
			}
			else if (Command("HELO " + hostName) != 250)
				return Fail("SMTP服务器拒绝了问候：" + m_LastReply);
			return true;
		}

		private void Close()
		{
			// Does nothing when no client exists, so the finally blocks can call it after a failed
			// connect.
			if (m_Client != null)
			{
				m_Client.Close();
				m_Client = null;
				m_Stream = null;
			}
		}

		/// <summary>
		/// 发一行命令并读应答，返回应答码
		/// </summary>
		private int Command(string command)
		{
			return Command(command, null);
		}

		/// <param name="logText">写入日志的替代文字（如密码），为 null 时写命令本身</param>
		private int Command(string command, string logText)
		{
			Write(command + "\r\n", logText == null ? command : logText);
			return ReadReply();
		}

		private void Write(string text, string logText)
		{
			if (logText != null) Log("C: " + logText);
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			m_Stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// 读一个（可能多行的）应答，全部行记入 m_LastReply，返回应答码；连接断开返回 -1
		/// </summary>
		private int ReadReply()
		{
			StringBuilder reply = new StringBuilder();
			string line;
			// Lines are read until one whose fourth character is not '-': "250-SIZE" continues the
			// reply, while "250 OK" ends it with code 250.
			do
			{
				line = ReadLine();
				if (line == null)
				{
					m_LastReply = reply.Length > 0 ? reply.ToString() : "连接已断开";
					return -1;
				}
				Log("S: " + line);
				if (reply.Length > 0) reply.Append("\n");
				reply.Append(line);
			}
			while (line.Length > 3 && line[3] == '-');
			m_LastReply = reply.ToString();
			int code;
			// The code comes from the last line; a line that is too short or has non-digit
			// characters gives -1.
			if (line.Length >= 3 && int.TryParse(line.Substring(0, 3), out code))
				return code;
			return -1;
		}

		/// <summary>
		/// 逐字节读到换行；连接断开且未读到内容时返回 null
		/// </summary>
		private string ReadLine()
		{
			MemoryStream ms = new MemoryStream();
			int b;
			// Reading byte by byte consumes nothing past the newline, keeping relay and SMTP lines
			// in step; CR bytes are dropped wherever they appear.
			while ((b = m_Stream.ReadByte()) != -1 && b != '\n')
				if (b != '\r') ms.WriteByte((byte)b);
			if (b == -1 && ms.Length == 0)
				return null;
			return Encoding.ASCII.GetString(ms.ToArray());
		}

		/// <summary>
		/// 写日志；写不进去时不影响发送
		/// </summary>
		private void Log(string text)
		{
			// A null path turns logging off; write errors are swallowed so logging never fails a
			// send.
			if (m_LogPath == null) return;
			try
			{
				File.AppendAllText(m_LogPath, text + "\r\n", Encoding.UTF8);
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}
}
