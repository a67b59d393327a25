namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 显示导入导出进度（调用来自工作线程）
	/// </summary>
	public interface IShowProgress
	{
		int ProgressMax
		{
			set;
		}

		/// <summary>
		/// values为0时前进一步，否则设为该位置
		/// </summary>
		void AddProgress(string LableTitle, int values);
	}
}
