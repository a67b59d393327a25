namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 新任务加入后的通知，ExcuteNow为true时立即执行
	/// </summary>
	public delegate void dgtNewTaskAdded(bool ExcuteNow, TaskObject task);
}
