using SYRAVIO.VALBETOR.UI.Task;

namespace SYRAVIO.VALBETOR.UI.AutoHintWindow
{
	/// <summary>
	/// 提示窗口的宿主：点击提示时显示该任务的页面
	/// </summary>
	public interface IAutoHintWindowServer
	{
		/// <summary>
		/// AutoHintManager passes the clicked popup's task here.
		/// </summary>
		void ShowTaskPage(ITaskBase task);
	}
}
