// Stand-in for OpenPOP.POP3.POPClient of the OpenPOP library (not served): the members the mail
// task calls (FrmTaskMail.GetMailContent), handing on to MailKit's Pop3Client.
using System;
using System.Net.Sockets;
using System.Text;
using MailKit.Net.Pop3;
using MailKit.Security;
using OpenPOP.MIMEParser;

namespace OpenPOP.POP3
{
	/// <summary>
	/// POP3 客户端：连接、登录、取邮件数、取邮件、删除全部邮件、退出。
	/// 邮件序号与 POP3 协议一致，从 1 开始。
	/// </summary>
	public class POPClient
	{
		/// <summary>
		/// 经代理中转时，代理主机上接收"o 主机 端口"命令的端口（与 FrmTaskMail.ValidateMailbox 相同）
		/// </summary>
		private const int RelayPort = 23;

		private Pop3Client m_Client = new Pop3Client();
		private TcpClient m_Relay = null;

		public POPClient()
		{
		}

		/// <summary>
		/// 直接连接 POP3 服务器（明文 POP3，不用 SSL）
		/// </summary>
		public void Connect(string strHost, int intPort)
		{
			m_Client.Connect(strHost, intPort, SecureSocketOptions.None);
		}

		/// <summary>
		/// 经代理主机中转连接 POP3 服务器并登录。
		/// RelayAddressPort 为"主机:端口"，取其主机，在 23 端口上读一行提示，发"o 主机 端口"，
		/// 再读两行代理的输出，其后即是 POP3 服务器的问候行。
		/// </summary>
		public void Connect(string RelayAddressPort, string strHost, int intPort, string strlogin, string strPassword)
		{
			m_Relay = new TcpClient(RelayAddressPort.Split(':')[0], RelayPort);
			NetworkStream stream = m_Relay.GetStream();
			ReadLine(stream);
			byte[] send = Encoding.ASCII.GetBytes("o " + strHost + " " + intPort + "\r\n");
			stream.Write(send, 0, send.Length);
			ReadLine(stream);
			ReadLine(stream);
			m_Client.Connect(stream, strHost, intPort, SecureSocketOptions.None);
			Authenticate(strlogin, strPassword);
		}

		/// <summary>
		/// 逐字节读到换行为止，不多读，后面的数据留给 POP3 会话
		/// </summary>
		private static string ReadLine(NetworkStream stream)
		{
			StringBuilder sb = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != -1 && b != '\n')
				if (b != '\r') sb.Append((char)b);
			if (b == -1 && sb.Length == 0)
				throw new System.IO.IOException("代理服务器已断开连接");
			return sb.ToString();
		}

		/// <summary>
		/// 用户名、密码登录
		/// </summary>
		public void Authenticate(string strlogin, string strPassword)
		{
			m_Client.Authenticate(strlogin, strPassword);
		}

		/// <summary>
		/// 邮箱中的邮件数（STAT）
		/// </summary>
		public int GetMessageCount()
		{
			return m_Client.GetMessageCount();
		}

		/// <summary>
		/// 取第 intNumber 封邮件（从 1 开始），整封取下（程序只以 blnOnlyHeader 为 false 调用）。
		/// 序号超出邮件数或服务器答 -ERR 时返回 null。
		/// </summary>
		public Message GetMessage(int intNumber, bool blnOnlyHeader)
		{
			int index = intNumber - 1;
			try
			{
				return new Message(m_Client.GetMessage(index), m_Client.GetMessageSize(index));
			}
			catch (ArgumentOutOfRangeException)
			{
				return null;
			}
			catch (Pop3CommandException)
			{
				return null;
			}
		}

		/// <summary>
		/// 把邮箱中的全部邮件标为删除，QUIT 时生效
		/// </summary>
		public void DeleteAllMessages()
		{
			m_Client.DeleteAllMessages();
		}

		/// <summary>
		/// 发 QUIT 结束会话（标为删除的邮件此时被删除），并断开连接
		/// </summary>
		public void QUIT()
		{
			if (m_Client.IsConnected)
				m_Client.Disconnect(true);
			if (m_Relay != null)
			{
				m_Relay.Close();
				m_Relay = null;
			}
		}

		/// <summary>
		/// 断开连接；未连接时什么也不做
		/// </summary>
		public void Disconnect()
		{
			QUIT();
		}
	}
}
