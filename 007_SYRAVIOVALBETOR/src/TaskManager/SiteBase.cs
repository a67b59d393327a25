/*
 * Base for per-site work items that keep an id, name, score and owning IWorkTask, and pass saving,
 * error handling and end-of-search notices on to that task.
 */
namespace SYRAVIO.VALBETOR.TaskManager
{
	/// <summary>
	/// 站点数据基类
	/// </summary>
	abstract class SiteBase
	{
		internal IWorkTask m_WorkTask;
		protected int m_ID;
		protected string m_SiteName;
		protected int m_SiteScore;
		internal SiteBase(int ID, string SiteName, int SiteScore, IWorkTask ParentTask)
		{
			m_ID= ID;
			m_SiteName = SiteName;
			m_SiteScore = SiteScore;
			m_WorkTask= ParentTask;
		}

		public int ParentTaskTag
		{
			get{return m_WorkTask.TBID;}
		}

		public virtual bool SaveInfos(string[] Infos)
		{
			// Saves under this site's name with the fixed arguments 1 and false.
			return m_WorkTask.SaveInfos(m_SiteName, 1, false, Infos);
		}

		public virtual bool DisposeError(int ErrorID)
		{
			return m_WorkTask.DisposeError(ErrorID);
			}
		public virtual void TaskEnd(int ErrorCode)
		{
			m_WorkTask.OneSiteSearchEnd(0, ErrorCode);
		}
	}
}
