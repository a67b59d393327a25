namespace SYRAVIO.VALBETOR.UI.Mail
{
	/// <summary>
	/// 邮件的字符集：主题、附件名和正文都按它编码
	/// </summary>
	public enum MailEncodings
	{
		GB2312
	}
}
