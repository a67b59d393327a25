// Stand-in for OpenPOP.MIMEParser.Attachment of the OpenPOP library (not served): one attachment
// of a Message, over a MimeKit entity.
using MimeKit;

namespace OpenPOP.MIMEParser
{
	/// <summary>
	/// 邮件的一个附件（由 Message.GetAttachment 得到）
	/// </summary>
	public class Attachment
	{
		private MimeEntity m_Entity;
		private int m_Index;

		internal Attachment(MimeEntity entity, int index)
		{
			m_Entity = entity;
			m_Index = index;
		}

		internal MimeEntity Entity { get { return m_Entity; } }

		/// <summary>
		/// 附件在邮件中的序号（从 0 开始）
		/// </summary>
		internal int Index { get { return m_Index; } }
	}
}
