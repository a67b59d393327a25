/*
 * Aliases enuTaskStatus values: TS_Start equals Waiting (0), TS_Wait equals Finished (2).
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 菜单有效性判断用的任务状态：TS_Start可以开始执行，TS_Wait已停止、等待结束
	/// </summary>
	public enum TaskStatus
	{
		TS_Start = (int)enuTaskStatus.Waiting,
		TS_Wait = (int)enuTaskStatus.Finished
	}
}
