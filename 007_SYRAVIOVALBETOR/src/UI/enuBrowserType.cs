/*
 * Eight tab kinds with implicit values 0 through 7, FixStartUrl last.
 */
namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 浏览器标签页的类型（WebBrowserObject.BType），决定标签图标和标签页的复用
	/// </summary>
	public enum enuBrowserType
	{
		WebBrowser,
		TraitPage,
		DirectoryData,
		Tags,
		Job,
		Page,
		Mail,
		FixStartUrl
	}
}
