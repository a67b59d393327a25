/*
 * Covers supporting modules without the real servers. These are the licence client when no server
 * answers, the fallback export object for a missing plugin, and the gzip SOAP extension. They also
 * include the InstallReg tool's registry cleanup, the download error codes and the upload
 * validation codes. LocalServer supplies the HTTP replies, and FreePort gives addresses nothing
 * answers on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;
using Microsoft.Win32;
using SYRAVIO.DalvoLin.ConnectAppServer;
using SYRAVIO.DalvoLin.ExportData;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.SDManager;
using NewCPMClientServer;
using Xunit;

namespace SYRAVIO.Tests.Support
{
	public class SupportModuleTests
	{
		/// <summary>
		/// The build output folder, two levels above the test base folder, which holds
		/// InstallReg.exe and where the missing plugin is looked for.
		/// </summary>
		static readonly string OutDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "out"));

		[Fact]
		public void LicenceValidationWithoutServerIsRefusedAsNetworkError()
		{
			var client = new SYRAVIO.DalvoLin.ConnectAppServer.ConnectAppServer("SN-TEST", "", 1);
			// With no server reachable, Validate returns "" and records a network error instead of
			// asking for an update.
			string updateCount = client.Validate("2026-01-01", "user", "password");
			Assert.Equal("", updateCount);
			Assert.True(client.NetConnectError);
			Assert.False(client.NeedUpdate);
			Assert.Equal(SYRAVIO.DalvoLin.ConnectAppServer.ConnectAppServer.Operation.Validate, client.LastOperation);
		}

		[Fact]
		public void MissingPluginGivesTheDoNothingModule()
		{
			// A missing plugin file still gives an object, one that refuses initialization and
			// cannot export.
			ExportDataBase plugin = ExportDataBase.CreateExportDataObject(Path.Combine(OutDir, "NoSuchPlugin.dll"), "No.Such.Class");
			Assert.NotNull(plugin);
			Assert.False(plugin.InitialFromServer(null));
			Assert.False(plugin.CanExport);
		}

		/// <summary>
		/// A minimal SOAP client. The extension attribute on Echo routes its messages through
		/// WsClient.ServerSoapExtension, and Invoke's first result is the return value.
		/// </summary>
		[WebServiceBinding(Name = "EchoSoap", Namespace = "http://tempuri.org/")]
		public class EchoService : SoapHttpClientProtocol
		{
			public EchoService(string url) { Url = url; }

			[WsClient.ServerSoapExtension]
			[SoapDocumentMethod("http://tempuri.org/Echo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
			public string Echo(string text)
			{
				return (string)Invoke("Echo", new object[] { text })[0];
			}
		}

		[Fact]
		public void GzipSoapExtensionCompressesRequestAndRestoresReply()
		{
			string received = null;
			using (var server = new LocalServer(ctx =>
			{
				// The request body is read through gzip, so the test fails unless the extension
				// compressed it.
				using (var gz = new GZipStream(ctx.Request.InputStream, CompressionMode.Decompress))
					received = new StreamReader(gz, Encoding.UTF8).ReadToEnd();
				// Adding 6 skips the "<text>" tag itself, leaving the echoed text up to "</text>".
				string text = received.Substring(received.IndexOf("<text>") + 6);
				text = text.Substring(0, text.IndexOf("</text>"));
				string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
					+ "<EchoResponse xmlns=\"http://tempuri.org/\"><EchoResult>echo:" + text + "</EchoResult></EchoResponse></soap:Body></soap:Envelope>";
				ctx.Response.ContentType = "text/xml; charset=utf-8";
				// The reply is compressed as well, so the client reads "echo:" + text only if the
				// extension restores it.
				using (var gz = new GZipStream(ctx.Response.OutputStream, CompressionMode.Compress))
				{
					byte[] data = Encoding.UTF8.GetBytes(body);
					gz.Write(data, 0, data.Length);
				}
			}))
			{
				Assert.Equal("echo:压缩测试", new EchoService(server.Url).Echo("压缩测试"));
				Assert.Contains("<text>压缩测试</text>", received);
			}
		}

		[Fact]
		public void InstallRegClearsTheRegistrationError()
		{
			// Plants a RegError value under HKLM that InstallReg.exe must remove.
			RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\Windows\TempInfo");
			key.SetValue("RegError", "old error");
			key.Close();

			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(OutDir, "InstallReg.exe") + "\"") { UseShellExecute = false };
			using (Process p = Process.Start(start))
			{
				// Waits at most 60 000 ms and requires exit code 0 before the registry is checked.
				Assert.True(p.WaitForExit(60000));
				Assert.Equal(0, p.ExitCode);
			}
			key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\TempInfo");
			Assert.Null(key.GetValue("RegError"));
			key.Close();
		}

		[Fact]
		public void DownloadReportsPageAndErrorCodes()
		{
			var manager = new SearchDisposeManager(new HostThreadTaskSetting());
			using (var server = new LocalServer(ctx =>
			{
				byte[] data = Encoding.UTF8.GetBytes("<html><head><title>测试</title></head><body>内容</body></html>");
				ctx.Response.ContentType = ctx.Request.Url.AbsolutePath == "/image" ? "image/png" : "text/html; charset=utf-8";
				ctx.Response.ContentLength64 = data.Length;
				ctx.Response.OutputStream.Write(data, 0, data.Length);
			}))
			{
				string content;
				// With the last flag true, the content starts with an HTML comment naming the
				// address.
				Assert.Equal(DownloadError.OK, SearchDisposeManager.DownloadData(server.Url + "page", null, 10000, 0, "", false, true, out content));
				Assert.StartsWith("<!-- " + server.Url + "page -->", content);
				Assert.Contains("内容", content);
				// /image is served as image/png, which DownloadData rejects by content type.
				Assert.Equal(DownloadError.FileNotHtmlOrXmlType, SearchDisposeManager.DownloadData(server.Url + "image", null, 10000, 0, "", false, false, out content));
				// A limit of 10 is far below the page's size, so the download reports Length.
				Assert.Equal(DownloadError.Length, SearchDisposeManager.DownloadData(server.Url + "page", null, 10000, 10, "", false, false, out content));
			}
			string none;
			// Nothing listens on a port from FreePort, and that failure reports URLIllegal.
			Assert.Equal(DownloadError.URLIllegal, SearchDisposeManager.DownloadData("http://127.0.0.1:" + LocalServer.FreePort() + "/", null, 10000, 0, "", false, false, out none));
			manager.Exit();
		}

		[Fact]
		public void UploadValidationReportsItsErrorCodes()
		{
			var client = new ClientServer();
			// Each call adds one more element: without sn -1, without hardware -2, without
			// webservice -3, and with an unreachable webservice -5.
			Assert.False(client.Validate("<Upload><hardware>h</hardware></Upload>"));
			Assert.Equal(-1, client.ErrorCode);
			Assert.False(client.Validate("<Upload><sn>1</sn></Upload>"));
			Assert.Equal(-2, client.ErrorCode);
			Assert.False(client.Validate("<Upload><sn>1</sn><hardware>h</hardware></Upload>"));
			Assert.Equal(-3, client.ErrorCode);
			Assert.False(client.Validate("<Upload><sn>1</sn><hardware>h</hardware><webservice>http://127.0.0.1:" + LocalServer.FreePort() + "/CPMService.asmx</webservice></Upload>"));
			Assert.Equal(-5, client.ErrorCode);
		}
	}
}
