/*
 * Passes FixStartUrl to the base constructor and exposes the start URL given at construction as
 * read-only.
 */
namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 固定起始网址的标签页：再次打开同一网址时复用该标签页
	/// </summary>
	public class WebBrowserObjectFixStarUrl : WebBrowserObject
	{
		private string m_StartUrl;

		public WebBrowserObjectFixStarUrl(string StartUrl)
			: base(enuBrowserType.FixStartUrl)
		{
			m_StartUrl = StartUrl;
		}

		public string StartUrl
		{
			get { return m_StartUrl; }
		}
	}
}
