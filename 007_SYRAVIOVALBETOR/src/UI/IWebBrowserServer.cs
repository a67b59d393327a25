using AxSHDocVw;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 浏览器标签页（MyWebBrowser）的宿主窗口
	/// </summary>
	public interface IWebBrowserServer
	{
		/// <summary>
		/// 导航之前调用，返回true取消导航
		/// </summary>
		bool BeforeNavigate(AxWebBrowser Browser, string Url);

		/// <summary>
		/// 前进、后退或当前标签页改变后刷新命令的有效性
		/// </summary>
		void ChangeFunctionDisable();

		/// <summary>
		/// 把将要打开的网址显示到地址栏
		/// </summary>
		void SetUrl(string Url);
	}
}
