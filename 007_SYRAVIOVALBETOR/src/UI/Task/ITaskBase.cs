/*
 * Exposes only a read-only integer ID that every list item shares.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 左侧任务列表中的一项：任务、网站特征分组或导航网址分组，ToString()为显示的名称
	/// </summary>
	public interface ITaskBase
	{
		int ID
		{
			get;
		}
	}
}
