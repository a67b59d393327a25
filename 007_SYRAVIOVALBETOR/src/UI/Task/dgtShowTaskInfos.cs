namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 显示任务信息（参数为TaskObject）
	/// </summary>
	public delegate void dgtShowTaskInfos(object task);
}
