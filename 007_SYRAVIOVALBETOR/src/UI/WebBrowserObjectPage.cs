using SYRAVIO.VALBETOR.UI.Task ;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// WebBrowserObjectPage 浏览网页对像
	/// </summary>
	public class WebBrowserObjectPage : WebBrowserObject	
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public WebBrowserObjectPage():base(enuBrowserType.WebBrowser)
		{
		}
		/// <summary>
		/// 指示是否可以编辑摘要
		/// </summary>
		public override bool CanEditAbstract
		{
			// Only the web page view allows editing the abstract.
			get{return true;}
		}
	}
}
