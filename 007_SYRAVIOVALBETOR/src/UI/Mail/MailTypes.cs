namespace SYRAVIO.VALBETOR.UI.Mail
{
	/// <summary>
	/// 邮件正文的类型
	/// </summary>
	public enum MailTypes
	{
		/// <summary>纯文本（text/plain）</summary>
		Text,
		/// <summary>HTML（text/html）</summary>
		Html
	}
}
