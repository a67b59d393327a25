using SYRAVIO.VALBETOR.UI.Task ;

namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// WebBrowserObjectTaskData 采集任务浏览用
	/// </summary>
	public class WebBrowserObjectTaskData : WebBrowserObject	
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public WebBrowserObjectTaskData(TaskObject task):base(enuBrowserType.Tags)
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
			// Reference comparison: true only for the same task instance, so an equal but distinct
			// object does not count as the one shown.
			return m_TaskObject == obj;
		}
	}
}
