namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// TaskObject.Status的取值：0空闲 1运行 2已停止 3已结束
	/// </summary>
	public enum enuTaskStatus
	{
		Waiting = 0,
		Running = 1,
		Finished = 2,
		RunWithoutResult = 3
	}
}
