/*
 * Site task variant that marks itself as list extraction and carries the extraction rule passed in
 * by the caller.
 */
namespace SYRAVIO.VALBETOR.SDManager
{
	internal class SiteTaskDataExtractList: SiteTaskData
	{
		private string m_ExtractRule;
		internal SiteTaskDataExtractList( ISiteTask SiteTask, string ExtractRule )
			:base( SiteTask )
		{
			m_ExtractRule = ExtractRule;
			m_TaskType = SDManager.TaskType.ExtractList;
		}

		internal string ExtractRule
		{
			get
			{
				return m_ExtractRule;
			}
		}
	}
}
