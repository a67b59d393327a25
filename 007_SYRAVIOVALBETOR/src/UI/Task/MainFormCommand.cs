/*
 * Each member is cast from a MenuID value, so AddTask is 201.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 页面动作转给主窗口执行的命令，与菜单命令同号
	/// </summary>
	public enum MainFormCommand
	{
		AddTask = (int)MenuID.TaskAdd,
		RefreshCurrentTask = (int)MenuID.ResourceRefresh,
		TempSearch = (int)MenuID.WindowWebSearch
	}
}
