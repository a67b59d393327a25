/*
 * Supplies what the left task panel draws: its resources, a normal and a selected background
 * image, and colors and fonts looked up by string tag.
 */
using System.Drawing;
using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    /// <summary>
    /// 左侧任务面板使用的资源、图片、字体和颜色
    /// </summary>
    public interface IConTaskTypeManagerSetting
    {
        EntityResource[] Resources
        {
            get;
        }

        Image BackImage
        {
            get;
        }

        Image BackImageSelected
        {
            get;
        }

        Color GetColor(string Tag);

        Font GetFont(string Tag);
    }
}
