/*
 * Each lookup is keyed by a tag string; PicturePath is one fixed value.
 */
using System.Drawing;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 左侧标签使用的图片、文字、字体和颜色
	/// </summary>
	public interface ILeftTabControlSetting
	{
		string PicturePath
		{
			get;
		}

		string GetPicCaption(string Tag);

		Font GetFont(string Tag);

		Color GetColor(string Tag);
	}
}
