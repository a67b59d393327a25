/*
 * Refreshes a running task's display on a timer: ExecuteTime starts at construction time plus
 * Seconds. Each Execute, while the task cannot execute yet, moves ExecuteTime on by Seconds and
 * re-registers itself with SDManager. Every Execute then queues the show callback on the thread
 * pool, so the call made after the task can execute again still shows once.
 */
using System;
using System.Threading;
using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 任务执行中定时刷新其结果页面：交给SDManager的定时线程，每隔Seconds秒调用一次显示函数，
	/// 任务结束（可以再次执行）后不再安排下一次
	/// </summary>
	public class AutoRefeshTaskData : ITaskThreadWatch
	{
		private int m_Seconds;
		private TaskObject m_Task;
		private dgtShowTaskInfos m_funShowTaskInfos;
		private DateTime m_ExecuteTime;

		public AutoRefeshTaskData(int Seconds, TaskObject Task, dgtShowTaskInfos funShowTaskInfos)
		{
			m_Seconds = Seconds;
			m_Task = Task;
			m_funShowTaskInfos = funShowTaskInfos;
			m_ExecuteTime = DateTime.Now.AddSeconds(Seconds);
		}

		#region ITaskThreadWatch 成员
		public DateTime ExecuteTime
		{
			get { return m_ExecuteTime; }
		}

		/// <summary>
		/// 在定时线程中执行（持有其任务表的锁），所以显示函数放到线程池中调用：
		/// 显示时界面线程会移除本对象，同步调用会互相等待
		/// </summary>
		public void Execute()
		{
			if (!m_Task.CanExecute)
			{
				m_ExecuteTime = DateTime.Now.AddSeconds(m_Seconds);
				TaskObject.SDManager.AddAutoExecuteTask(this);
			}
			ThreadPool.QueueUserWorkItem(delegate { m_funShowTaskInfos(m_Task); });
		}

		public bool IsTask(int ParentTaskTag)
		{
			return m_Task.ID == ParentTaskTag;
		}
		#endregion
	}
}
