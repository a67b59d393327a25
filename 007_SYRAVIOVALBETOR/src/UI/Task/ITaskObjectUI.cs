namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 任务执行过程中通知界面的接口（由主窗口实现，调用来自工作线程）
	/// </summary>
	public interface ITaskObjectUI
	{
		/// <summary>
		/// 任务进度变化
		/// </summary>
		void TaskProgressChanged(TaskObject task, int NowIndex, int Sum, int NewResultCount);

		/// <summary>
		/// 自动刷新的任务又保存了新结果
		/// </summary>
		void TaskAutoRefresh(TaskObject task, int NewResultCount);

		/// <summary>
		/// 关键词、摘要抽取队列的数量变化
		/// </summary>
		void ExtractAbsCountChanged(int CountRemanent, int CountCompleted);
	}
}
