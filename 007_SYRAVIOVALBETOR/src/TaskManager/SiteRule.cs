/*
 * A site search task that turns a search rule into download URLs and pages through the results.
 * The constructor checks whether the rule template contains the __KEYWORD and __PAGENO
 * placeholders, builds a SearchRule and computes the URL for page 0. TaskEnd reports each page to
 * the parent work task. When the code is positive, it advances the page, rebuilds the URL and
 * queues itself again. SaveInfos scores each saved result lower than the one before it.
 */
using System;
using SYRAVIO.VALBETOR.SDManager;

namespace SYRAVIO.VALBETOR.TaskManager
{
    class SiteRule: SiteBase,ISiteTask
    {
        private bool m_RuleNoKeyword;
        private bool m_RuleNoChangePage;
        private int m_PageIndex=0;
        private string m_ExtractRule;
        private SearchRule m_SearchRule;
        private string m_DownloadUrl;
        private int m_ResultIndex = 0;

        internal SiteRule(int ID,string SiteName,int SiteScore,string SearchRule,string ConditionMapRule,string ChangePageRule,IWorkTask ParentTask,string ExtractRule)
            : base(ID,SiteName,SiteScore,ParentTask)
        {
            // A rule without __KEYWORD is passed on to SaveInfos as m_RuleNoKeyword.
            m_RuleNoKeyword = SearchRule.IndexOf("__KEYWORD") == -1;
            m_RuleNoChangePage = SearchRule.IndexOf("__PAGENO") == -1;
            m_SearchRule = new SearchRule(SearchRule, ConditionMapRule, ChangePageRule);
            m_ExtractRule = ExtractRule;
            // Computes the URL for m_PageIndex 0 from the parent's search condition.
            GetDownloadUrl();
        }

        public string GetLastModifyContent(string LastModify, out string DownloadedFileName)
        {
            return m_WorkTask.GetLastModifyContent(m_DownloadUrl, LastModify, out DownloadedFileName);
        }
        public string SaveDownloadHistory(string[] Infos)
        {
            return m_WorkTask.SaveDownloadHistory(m_DownloadUrl, Infos);
        }

        private void GetDownloadUrl()
        {
            m_DownloadUrl = m_SearchRule.ParserRule(m_WorkTask.GetSearchCondition(m_PageIndex));
        }

        public string DownloadUrl
        {
            get { return m_DownloadUrl; }
        }

        public short InfoLength
        {
            get { return m_WorkTask.InfoLength; }
        }

        public override void TaskEnd(int ErrorCode)
        {
            // A rule with no __PAGENO placeholder can't page, so the code is forced to -1 and no
            // next page is queued.
            if (m_RuleNoChangePage)
                ErrorCode = -1;
            m_WorkTask.OneSiteSearchEnd(m_PageIndex, ErrorCode);

            if (ErrorCode > 0)
            {
                // The page index increases before the URL is rebuilt, so the new URL and the
                // queued task both refer to the next page.
                m_PageIndex++;
                GetDownloadUrl();
                m_WorkTask.AddNextTask(this, m_ExtractRule, m_PageIndex);
            }
        }


        public override bool SaveInfos(string[] Infos)
        {
            // Score = (1/n)^(1/3) × site score, where n is the running result count, incremented
            // before use. With a site score of 100, the 1st result scores 100 and the 8th scores
            // 50.
            double Score = Math.Pow(1.0 / (++m_ResultIndex), 0.3333333) * m_SiteScore;
            bool SaveOK = m_WorkTask.SaveInfos(m_SiteName, Score, m_RuleNoKeyword, Infos);
            if (!SaveOK)
            {
                // A failed save ends this site's search with code -3001, reported for the page
                // after the current one.
                m_WorkTask.OneSiteSearchEnd(m_PageIndex + 1, -3001);
            }
            return SaveOK;
        }
    }
}
