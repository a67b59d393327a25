/*
 * The managed layout of the Win32 COPYDATASTRUCT, with fields kept in declaration order so it
 * marshals for WM_COPYDATA.
 */
using System;
using System.Runtime.InteropServices;

namespace SYRAVIO.VALBETOR.Setting
{
	/// <summary>
	/// WM_COPYDATA消息的COPYDATASTRUCT，lpData为ANSI字符串
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CopyDataStruct
	{
		public IntPtr dwData;
		/// <summary>
		/// The byte count of the data lpData points to.
		/// </summary>
		public int cbData;
		[MarshalAs(UnmanagedType.LPStr)]
		public string lpData;
	}
}
