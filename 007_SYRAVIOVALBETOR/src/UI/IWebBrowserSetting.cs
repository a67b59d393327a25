/*
 * Strings are looked up by group and key, colours by tag.
 */
using System.Drawing;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 浏览器标签页使用的设置
	/// </summary>
	public interface IWebBrowserSetting
	{
		string GetStringInfo(string GroupName, string Key);

		Color GetColor(string Tag);
	}
}
