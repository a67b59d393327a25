namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 执行菜单、工具条和按钮的命令（命令编号由调用者定义）
    /// </summary>
    public interface IExecuteCommand
    {
        /// <summary>
        /// 执行编号为CommandID的命令
        /// </summary>
        bool ExecuteCommand(int CommandID);
    }
}
