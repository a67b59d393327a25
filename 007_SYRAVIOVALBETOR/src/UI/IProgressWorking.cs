namespace SYRAVIO.VALBETOR.UI
{
	/// <summary>
	/// 在导入导出对话框中执行的工作
	/// </summary>
	public interface IProgressWorking
	{
		/// <summary>
		/// 0导出目录 1导入目录 2、4导出数据 3导入数据
		/// </summary>
		int WorkType
		{
			get;
		}

		/// <summary>
		/// 在工作线程中执行，返回0成功，否则为要显示的消息号
		/// </summary>
		int Work(string FileName, IShowProgress Progress, ShowMessageWraper MessageBox);

		void Cancel();
	}
}
