/*
 * Gives page-action names to constants inherited from JobSearchAdapter.UrlType; each member equals
 * an inherited constant, so their values cannot drift apart.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 求职页面动作对应的网址类型（JobSearchAdapter.GetUrl的Type）
	/// </summary>
	public class JobSearchActionKind : JobSearchAdapter.UrlType
	{
		public const int JobDetail = PositionInfo;
		public const int JobDetail1 = SchoolPositionInfo;
		public const int EnterprisePageData = CompanyInfo;
		public const int EnterprisePageData1 = SchoolCompanyInfo;
		public const int SendResumeSetting = SendNote;
		public const int FriendSource = NoteHint;
	}
}
