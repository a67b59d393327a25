/*
 * Supplies a label button list for each left tab: the current tab, how many buttons a tab has,
 * each button's caption and command number, and colors and fonts by tag. Buttons are addressed by
 * tab index and button index.
 */
using System.Drawing;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 左侧文字按钮列表的按钮、字体和颜色（LabelButtonList使用）
    /// </summary>
    public interface ILabelButtonListSetting
    {
        /// <summary>
        /// 当前的左侧标签页，列表显示该标签页的按钮
        /// </summary>
        int LeftTabIndex
        {
            get;
        }

        /// <summary>
        /// 标签页TabIndex的按钮个数
        /// </summary>
        int GetLeftLabelCount(int TabIndex);

        /// <summary>
        /// 标签页TabIndex中第lblIndex个按钮的文字和命令编号
        /// </summary>
        void GetLeftLabelButtonInfo(int TabIndex, int lblIndex, out string Caption, out int CommandID);

        Color GetColor(string Tag);

        Font GetFont(string Tag);
    }
}
