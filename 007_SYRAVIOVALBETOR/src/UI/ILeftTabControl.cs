namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 左侧标签（数据/任务）切换的通知对象
	/// </summary>
	public interface ILeftTabControl
	{
		/// <summary>
		/// 用户点击了第index个标签
		/// </summary>
		void TabChanged(int index);
	}
}
