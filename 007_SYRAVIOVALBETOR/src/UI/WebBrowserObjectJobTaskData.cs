using SYRAVIO.VALBETOR.UI.Task ;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// WebBrowserObjectJobTaskData 运行日志
	/// </summary>
	public class WebBrowserObjectJobTaskData : WebBrowserObject	
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public WebBrowserObjectJobTaskData(TaskObject task):base(enuBrowserType.Job)
		{
			// The assert fires only in debug builds; release builds keep a null task and IsObject
			// then matches only null.
			System.Diagnostics.Debug.Assert(task != null);
			m_TaskObject = task;
		}

		/// <summary>
		///  检查是否为当前显示数据, 用于排除重入操作
		/// </summary>
		public override bool IsObject(object obj)
		{
			// Reference comparison against the task whose log is shown, so a re-entrant request
			// for the same instance can be detected.
			return m_TaskObject == obj;
		}
	}
}
