/*
 * Encrypts and decrypts strings with DES, using a key taken from the first eight characters of a
 * constant and a fixed IV. Cipher text is the Base64 form of the encrypted UTF-8 bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace SYRAVIO.VALBETOR.UI
{
	public class SymmetricMethod
	{
		public SymmetricMethod()
		{
		}

		public static string Encrypt(string strText)
		{
			string strKey="KEY_PLACEHOLDER";
			byte[] byKey=new byte[0];
			byte[] byIV=new byte[]{0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08};
			try
			{
				byKey=Encoding.UTF8.GetBytes(strKey.Substring(0,8));
				DESCryptoServiceProvider des=new DESCryptoServiceProvider();
				byte[] inputBytes=Encoding.UTF8.GetBytes(strText);
				MemoryStream ms=new MemoryStream();
				CryptoStream cs=new CryptoStream(ms,des.CreateEncryptor(byKey,byIV),CryptoStreamMode.Write);
				cs.Write(inputBytes,0,inputBytes.Length);
				// Writes the padded last block; without it, ms would lack the final block.
				cs.FlushFinalBlock();
				return Convert.ToBase64String(ms.ToArray());
			}
			catch (Exception ex)
			{
				// On failure the exception message is returned in place of cipher text.
				return ex.Message;
			}
		}

		public static string Decrypt(string strText)
		{
			string strKey="KEY_PLACEHOLDER";
			byte[] byKey=new byte[0];
			byte[] byIV=new byte[]{0x01,0x02,0x03,0x04,0x05,0x06,0x07,0x08};
			// Replaced by the decoded bytes. Input that is not valid Base64, or that fails to
			// decrypt, reaches the catch and yields an empty string.
			byte[] inputBytes=new byte[strText.Length];
			try
			{
				byKey=Encoding.UTF8.GetBytes(strKey.Substring(0,8));
				DESCryptoServiceProvider des=new DESCryptoServiceProvider();
				inputBytes=Convert.FromBase64String(strText);
				MemoryStream ms=new MemoryStream();
				CryptoStream cs=new CryptoStream(ms,des.CreateDecryptor(byKey,byIV),CryptoStreamMode.Write);
				cs.Write(inputBytes,0,inputBytes.Length);
				cs.FlushFinalBlock();
				Encoding encoding=Encoding.UTF8;
				return encoding.GetString(ms.ToArray());
			}
			catch
			{
				return "";
			}
		}
	}
}
