using System.Drawing;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 图片按钮组的按钮个数、图片、文字和命令（PicButtonArray使用）
    /// </summary>
    public interface IPicButtonArraySetting
    {
        /// <summary>
        /// 按钮组GroupName中的按钮个数
        /// </summary>
        int GetButtonCount(string GroupName);

        /// <summary>
        /// 第btnIndex个按钮的三张图片（平时、鼠标移入、不可用）和命令编号
        /// </summary>
        void GetPicButton3StatusInfo(string GroupName, int btnIndex, out Image[] Images, out int CommandID);

        /// <summary>
        /// 第btnIndex个按钮的文字和命令编号
        /// </summary>
        void GetPicTextButtonInfo(string GroupName, int btnIndex, out string Caption, out int CommandID);

        /// <summary>
        /// 按钮组Tag的背景图片，没有时为null
        /// </summary>
        Image GetBackgroundImage(string Tag);
    }
}
