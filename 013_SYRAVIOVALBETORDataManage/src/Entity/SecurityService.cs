/*
 * Gives this data layer the decryption of rule content by handing the text straight to
 * SymmetricMethod.Decrypt.
 */
using System;
using SYRAVIO.VALBETOR.UI;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 规则内容的解密，即SymmetricMethod的解密
	/// </summary>
	public static class SecurityService
	{
		public static string SymmetricDecrypt(string Text)
		{
			return SymmetricMethod.Decrypt(Text);
		}
	}
}
