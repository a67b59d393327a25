/*
 * Area numbers run from -1 to -5, apart from every positive MenuID value.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 区域编号，传给GetEnableMenuByCommandID取该区域中不可用的命令
	/// </summary>
	public enum MenuArea
	{
		Resource_Dir = -1,
		Task_Task = -2,
		WebBrowser_navigate = -3,
		Resource_Task = -4,
		Task_Dir = -5
	}
}
