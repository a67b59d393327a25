namespace SYRAVIO.VALBETOR.TaskManager
{
	/// <summary>
	/// 一条全文抽取任务结束，ErrorCode小于0为失败
	/// </summary>
	public delegate void dgtExtractAbsEnd(int ErrorCode);
}
