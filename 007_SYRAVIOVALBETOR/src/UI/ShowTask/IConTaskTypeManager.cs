using SYRAVIO.VALBETOR.DataManage.Entity;

namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    /// <summary>
    /// 接收左侧任务面板选择变化的对象
    /// </summary>
    public interface IConTaskTypeManager
    {
        /// <summary>
        /// 选中了另一个资源（或再次点击当前资源）
        /// </summary>
        void SelectedResourceChanged(EntityResource Resource);

        /// <summary>
        /// 任务列表或任务树中选中的任务改变
        /// </summary>
        void SelectTaskChanged(ITaskShower sender);
    }
}
