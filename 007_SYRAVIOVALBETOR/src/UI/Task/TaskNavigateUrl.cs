/*
 * Inherits the ID and name display from TaskObjectTrait and adds no members.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 导航网址分组：选中后按ID向求职服务器取网址并打开
	/// </summary>
	public class TaskNavigateUrl : TaskObjectTrait
	{
		public TaskNavigateUrl(int ID, string Name)
			: base(ID, Name)
		{
		}
	}
}
