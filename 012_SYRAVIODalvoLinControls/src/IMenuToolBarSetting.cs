namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 菜单的内容、可用性和命令（MyMenuCollection使用）
    /// </summary>
    public interface IMenuToolBarSetting : IExecuteCommand
    {
        /// <summary>
        /// 菜单信息：编号0～9为主菜单的顶层菜单，11～13为右键菜单，值为“标题|命令编号|子项,子项,...”；
        /// 命令编号的值为“菜单文字|图标序号”。没有该项时为空字符串
        /// </summary>
        string GetMenuInfo(int ID);

        /// <summary>
        /// 区域CommandID中不可用的命令，为以逗号开始和分隔的命令编号列表，如",402,403,"
        /// </summary>
        string GetEnableMenuByCommandID(int CommandID);
    }
}
