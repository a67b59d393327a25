namespace SYRAVIO.VALBETOR.SDManager
{
	/// <summary>
	///  从网络中收到信息后的回调类型
	/// </summary>
	internal delegate bool dgtSetResult( string Result, int InfoIndex );
}
