/*
 * Lets the task list reach the object that receives its selection changes.
 */
namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    /// <summary>
    /// 任务列表的数据来源
    /// </summary>
    public interface IMyListboxDataSource
    {
        IConTaskTypeManager TaskTypeManager
        {
            get;
        }
    }
}
