/*
 * Serves HTTP on the loopback address for tests: the constructor picks the port, starts listening
 * and starts a background thread that passes each request to the handler and closes that request's
 * response afterwards, even when the handler throws. Dispose closes the listener, so a waiting
 * GetContext throws and the thread returns.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// An HttpListener on 127.0.0.1 that answers every request with the handler given.
	/// </summary>
	public sealed class LocalServer : IDisposable
	{
		private readonly HttpListener m_Listener = new HttpListener();
		private readonly Thread m_Thread;

		public LocalServer(Action<HttpListenerContext> handler, int port = 0)
		{
			Port = port == 0 ? FreePort() : port;
			m_Listener.Prefixes.Add(Url);
			m_Listener.Start();
			m_Thread = new Thread(() =>
			{
				while (m_Listener.IsListening)
				{
					HttpListenerContext context;
					try { context = m_Listener.GetContext(); }
					catch { return; }
					try { handler(context); }
					finally { context.Response.Close(); }
				}
			});
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		public int Port { get; private set; }

		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public void Dispose()
		{
			m_Listener.Close();
		}
	}
}
