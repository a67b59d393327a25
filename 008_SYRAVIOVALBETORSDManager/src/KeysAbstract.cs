/*
 * Wraps a native parser library that extracts space-separated keywords and, optionally, a summary
 * from text or HTML content. Each static helper creates a parser from a dictionary file, runs one
 * Parse call, disposes the handle, and then post-processes the returned string. The native side
 * separates the sections of that string with blank lines ("\n\n").
 */
using System;
using System.Runtime.InteropServices;

namespace SYRAVIO.VALBETOR.SDManager
{
	// 返回值表示关键字之间空格的分割值
	/// <remarks>
	/// [不对外开放，只供内部调用]
	/// </remarks>
	internal class KeysAbstract: IDisposable
	{
		/// <summary>
		/// Native parser handle from InitParser. It is valid from construction until Dispose and is
		/// shared by every Parse call on this instance.
		/// </summary>
		private unsafe void* m_Object;

		[DllImport("HtmlParser.dll", EntryPoint="InitParser", CharSet=CharSet.Ansi,CallingConvention=CallingConvention.StdCall)]
		private static extern unsafe void* InitParser( string pszDictFilePath );
		[DllImport("HtmlParser.dll", EntryPoint="UnInitParser", CharSet=CharSet.Ansi,CallingConvention=CallingConvention.StdCall)] 
		private static extern unsafe void UnInitParser( void* pParser );
		[DllImport("HtmlParser.dll", EntryPoint="ParserFile", CharSet=CharSet.Ansi,CallingConvention=CallingConvention.StdCall)]
		private static extern unsafe String ParseFile( void* pParser, String pszContent,
			bool bTxtFile,
			int  nContentTag, 
			int  nMutWordNum,
			int  KeywordSum,
            double AbsRadio,
			int AbsMaxSize, 
			int AbsMinSize );

		public unsafe KeysAbstract( string DictFilePath )
		{
			m_Object = KeysAbstract.InitParser(DictFilePath);
		}

		#region IDisposable 成员

		public unsafe void Dispose()
		{
			KeysAbstract.UnInitParser(m_Object);
		}

		#endregion

		/// <summary>
		/// 抽取文件内容的关键字
		/// </summary>
		/// <param name="Content">内容</param>
		/// <param name="bTxtFile">是否文本信息</param>
        /// <param name="KeySum">关键词的个数</param>
		/// <returns>返回" "分割的字符串，有几个返回几个</returns>
		public static string GetKeysFromContent( string DictFilePath, String Content, bool bTxtFile, int KeySum )
		{
			string Keywords = "";
			KeysAbstract KeyAbs = new KeysAbstract( DictFilePath );
			Keywords = KeyAbs.Parse( Content, bTxtFile, 3, 2, KeySum, 0, 0, 0 );
			KeyAbs.Dispose();
			// A null native result becomes an empty string. Otherwise the section separators are
			// removed, so "a b\n\n" becomes "a b".
			return Keywords == null ? "" : Keywords.Replace( "\n\n", "" );
		}

		/// <summary>
		/// 抽取关键字与摘要
		/// </summary>
		/// <param name="Content">内容</param>
		/// <param name="bTxtFile">是否文本文件</param>
		/// <param name="KeywordSum">关键词的个数</param>
		/// <param name="AbsMaxSize">摘要最多的字数</param>
		/// <param name="AbsMinSize">摘要最少的字数</param>
		/// <param name="Infos">出栈参数，位置0存放关键词，位置1存放摘要</param>
		/// <returns></returns>
		public static bool GetKeysAbsFromContent( string DictFilePath, String Content, bool bTxtFile, int KeywordSum, int AbsMaxSize, int AbsMinSize, out string[] Infos )
		{
			Infos = new string[8];
			KeysAbstract KeyAbs = new KeysAbstract( DictFilePath );
			string Result = KeyAbs.Parse( Content, bTxtFile, 11, 2, KeywordSum, 0.2, AbsMaxSize, AbsMinSize );
			KeyAbs.Dispose();
			if ( Result != null )
			{
				// Splits the result at each "\n\n" into Infos in order, and text after the last
				// separator is dropped. For example, "k1 k2\n\nsum\n\n" yields Infos[0]="k1 k2"
				// and Infos[1]="sum", with the rest null. It returns true even when no separator
				// is found.
				int Index = 0;
				int n = 0;
				int nLast = Result.IndexOf( "\n\n", n );
				while ( nLast > -1 )
				{
					Infos[Index++] = Result.Substring( n, nLast - n );
					n = nLast + 2;
					nLast = Result.IndexOf( "\n\n", n );
				}
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Forwards all arguments unchanged to the native ParseFile together with this instance's
		/// handle, so it must run before Dispose.
		/// </summary>
		public unsafe string Parse( String Content, 
			bool bTxtFile, 
			int  nContentTag,
			int  nMutWordNum,
			int  KeywordSum,
			double AbsRadio,
			int  AbsMaxSize,
			int  AbsMinSize )
		{
			return KeysAbstract.ParseFile( m_Object, Content, bTxtFile, nContentTag, nMutWordNum, KeywordSum, AbsRadio, AbsMaxSize, AbsMinSize );
		}
	}
}
