/*
 * Holds an ID and a name, both fixed at construction; ToString returns the name, which serves as
 * the item's display text.
 */
namespace SYRAVIO.VALBETOR.UI.Task
{
	/// <summary>
	/// 网站特征分组（SiteGroup），在任务列表中代替任务显示，选中后显示该分组的特征页面
	/// </summary>
	public class TaskObjectTrait : ITaskBase
	{
		private int m_ID;
		private string m_Name;

		public TaskObjectTrait(int ID, string Name)
		{
			m_ID = ID;
			m_Name = Name;
		}

		public int ID
		{
			get { return m_ID; }
		}

		public override string ToString()
		{
			return m_Name;
		}
	}
}
