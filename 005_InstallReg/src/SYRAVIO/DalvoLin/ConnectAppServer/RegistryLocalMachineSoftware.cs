using System;
using Microsoft.Win32;
namespace SYRAVIO.DalvoLin.ConnectAppServer
{
	/// <summary>
	/// metody klasy RegistryLocalMachineSoftware umożliwiają łatwy dostęp do rejestru w HKEY_LOCAL_MACHINE
	/// </summary>
	internal class RegistryLocalMachineSoftware
	{
		public RegistryLocalMachineSoftware()
		{
			
		}
		/// <summary>
		///  zwraca klucz rejestru HKEY_LOCAL_MACHINE
		/// </summary>
		public static RegistryKey GetRegistryKey()
		{
			RegistryKey RegKey=Registry.LocalMachine;
			return RegKey;
		}
		/// <summary>
		///  zwraca podklucz rejestru HKEY_LOCAL_MACHINE
		/// </summary>
		public static RegistryKey GetRegistryKey(String ItemName)
		{
			RegistryKey RegKey=Registry.LocalMachine;
			// OpenSubKey returns null for a missing path, so callers that dereference the result
			// fail on absent keys.
			RegKey=RegKey.OpenSubKey(ItemName);
			return RegKey;
		}
		/// <summary>
		///  zwraca wartość danego klucza
		/// </summary>
		public static Object GetObjectValue(string ItemName,string KeyName)
		{
			RegistryKey RegKey=GetRegistryKey(ItemName);
			// The key is closed right after reading, so each value read opens the subkey again.
			Object value= RegKey.GetValue(KeyName);
			RegKey.Close();
			return value;
		}
		/// <summary>
		///  zwraca wartość DWORD jako integer
		/// </summary> 
		public static int  GetIntValue(string ItemName,string KeyName)
		{
			// A missing value converts to 0, making absent and zero indistinguishable.
			return Convert.ToInt32(GetObjectValue(ItemName,KeyName));
		}
		/// <summary>
		///  zwraca wartość tekstową
		/// </summary>
		public static string  GetStringValue(string ItemName,string KeyName)
		{
			// A missing value is null here, so ToString throws.
			return GetObjectValue(ItemName,KeyName).ToString();
		}
		/// <summary>
		///  umowliwia zapisanie wartości w rejestrze
		/// </summary>
		public static void SetKeyValue(string ItemName,string KeyName,Object Value)
		{
			try
			{
				RegistryKey RegKey=GetRegistryKey();
				// Opened writable because the root key is read-only for SetValue; a missing subkey
				// is not created.
				RegKey=RegKey.OpenSubKey(ItemName,true);
				RegKey.SetValue(KeyName,Value);
				RegKey.Close();

			}
			catch(Exception e)
			{
				// Every failure, including a missing subkey or denied access, is swallowed, so a
				// failed write goes unnoticed.
				string Ex=e.Message;
			}
		}
		/// <summary>
		///   usuwa dany podklucz 
		/// </summary>
		public static	  void DeleteRegistryKey(string ItemName,string KeyName)
		{
			// Opened writable, because a key opened read-only cannot delete its subkeys.
			RegistryKey RegKey=GetRegistryKey().OpenSubKey(ItemName,true);
			// DeleteSubKey throws if the subkey has children or does not exist.
			RegKey.DeleteSubKey(KeyName);
			RegKey.Close();
		}
	}
}
