/*
 * Loads an OPML document from an http URL or a local file and hands its text to a native
 * extractor. The extractor's callback appends each reported entry to the caller's list. Parse
 * returns 0 on success, -1 when a local file cannot be read, and otherwise the code returned by
 * the downloader or the extractor.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using System.Collections;

namespace SYRAVIO.VALBETOR.SDManager
{
	internal class ParseOPML : DownloadEntity
	{
		private ArrayList m_Result;
		
		[DllImport("ExtractInfo.dll", EntryPoint="ExtractContent", CharSet=CharSet.Ansi,CallingConvention=CallingConvention.StdCall)]
		unsafe private static extern int ExtractContent( int Type,
			string FileContent,
			string BaseUrl,
			string Rule,
			dgtSetResult funCallBack
			);	

		internal ParseOPML( ArrayList Result )
		{
			m_Result = Result;
		}

		/// <summary>
		/// Callback for ExtractContent. Entries with a negative index are ignored, and it returns
		/// true every time.
		/// </summary>
		private bool SetExtractResult( string Result, int InfoIndex )
		{
			if ( InfoIndex > -1 )
				m_Result.Add( Result );
			return true;
		}

		internal int Parse( string FileUrl, int TimeOut, long MaxFileLength, string ProxyInfo )
		{
			int Result = -1;
			int n = FileUrl.IndexOf( ':' );
			if ( n > 3 && FileUrl.Substring( n - 4, 7 ) == "http://" )
			{
				Result = new HttpDownLoad( this ).DownLoadPage( FileUrl, null, TimeOut, MaxFileLength, ProxyInfo, false, false );
			}
			else
			{
				try
				{
					FileStream file = new FileStream( FileUrl, FileMode.Open, FileAccess.Read );
					byte[] ContentByte = new byte[ file.Length ];
					file.Read( ContentByte, 0, (int)file.Length );
					file.Close();
					Encoding ContentEncoding = FileContentEncoding.GetContentCharSet( ContentByte, FileContentEncoding.enuFileContentType.Xml );
					m_DownloadResult = ContentEncoding.GetString( ContentByte );
					Result = 0;
				}
				catch
				{}
			}
			if ( Result == 0 )
				Result = ExtractContent( 4,
					m_DownloadResult,
					null,
					null,
					new dgtSetResult( SetExtractResult ) );
			return Result;
		}
	}
}
