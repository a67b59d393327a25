/*
 * Crawls a site from one start URL. StartCrawl queues a level-1 SiteTaskCrawler on the parent work
 * task, and results saved by that task come back through SaveResult. A result passing the dispose
 * condition is saved, and one passing the download condition below the maximum level is queued one
 * level deeper. Each Condition is parsed from text split on carriage returns. The nested
 * SiteTaskCrawler forwards every call to the outer site or its work task.
 */
using System;
using System.Diagnostics;

using SYRAVIO.VALBETOR.SDManager ;

namespace SYRAVIO.VALBETOR.TaskManager
{
	/// <summary>
	/// SiteCrawler 站内信息采集用
	/// </summary>
	class SiteCrawler:SiteBase
	{
		private string m_Url;
		private Int16 m_MaxLevel;
		private Condition m_ConditionDownload = null;
		private Condition m_ConditionDispose = null;

		private int m_PageIndex=0;
		internal SiteCrawler(int ID, string SiteName, string Url, short MaxLevel ,string DownloadCondi, string DisposeCondi, IWorkTask ParentTask):base(ID, SiteName, 1, ParentTask)
		{
			m_Url=Url;
			m_MaxLevel = MaxLevel;
			m_ConditionDownload= new Condition(DownloadCondi, Url);
			m_ConditionDispose= new Condition(DisposeCondi, Url);
		}

		internal void StartCrawl()
		{
			AddCrawlTask(1, m_PageIndex, m_Url);
		}

		private void AddCrawlTask(short Level, int PageIndex, string Url)
		{
			if(Url.IndexOf("#")>0) Url = Url.Substring(0, Url.IndexOf("#")); // 网页内的锚点不是另一个网页
			System.Diagnostics.Trace.WriteLine("AddCrawlTask:" + Url);
			m_WorkTask.AddNextTask(new SiteTaskCrawler(Level, PageIndex, Url, this),null, 0);
		}

		internal bool SaveResult(short Level, int PageIndex, string[] Infos)
		{
			// Infos[0] is used as the title and Infos[1] as the URL, so Infos needs at least two
			// items.
			if(m_ConditionDispose.IsMatch(Infos[0], Infos[1]))
				base.SaveInfos(Infos);
			
			if(Level<m_MaxLevel && m_ConditionDownload.IsMatch(Infos[0], Infos[1]))
			{
				// With m_MaxLevel 2, level-1 pages queue level-2 children and level-2 pages queue
				// nothing. The shared counter is passed at its current value and then advanced.
				AddCrawlTask((short)(Level+1), m_PageIndex++, Infos[1]);
			}
			return true;
		}

		#region SiteTaskCrawler类 -----------------------------------------------------------
		class SiteTaskCrawler: ISiteTask
		{
			private int m_PageIndex;
			protected SiteCrawler m_Site;
			private short m_Level;
			private string m_Url;
			internal SiteTaskCrawler(short Level, int PageIndex, string Url, SiteCrawler Site)
			{
				m_Site=Site;
				m_Level=Level;
				m_PageIndex=PageIndex;
				m_Url = Url;
			}
			#region ISiteTask 成员
			public bool SaveInfos(string[] Infos)
			{
				return m_Site.SaveResult(m_Level, m_PageIndex, Infos);
			}


			public void TaskEnd(int ErrorCode)
			{
				m_Site.TaskEnd(ErrorCode);
			}

			public virtual string GetLastModifyContent(string LastModify, out string DownloadedFileName)
			{
				return m_Site.m_WorkTask.GetLastModifyContent(m_Url , LastModify ,out DownloadedFileName);
			}
			
			public virtual string SaveDownloadHistory(string[] Infos)
			{
				return m_Site.m_WorkTask.SaveDownloadHistory(m_Url, Infos);
			}

			public bool DisposeError(int ErrorID)
			{
				return m_Site.DisposeError(ErrorID);
			}

			public string DownloadUrl
			{
				get{return m_Url;}
			}

			public short InfoLength
			{
				// Fixed at 3 for every crawl task.
				get{return 3;}
			}

			public int ParentTaskTag
			{
				get{return m_Site.ParentTaskTag;}
			}
			#endregion
		}
		#endregion

		#region CrawlCondition类 -----------------------------------------------------------
		class Condition
		{
			private string m_BaseUrl;
			private string[] m_UrlRule;
			private int m_MinLength;
			private int m_MaxLength;
			internal Condition(string sValue, string BaseUrl)
			{
				// At least three parts are needed, each non-empty, or the indexing below throws.
				string[] Cond = sValue.Split('\r');
				
				// 标题长度
				if(Cond[0][0]=='1')
				{
					// Part 0 has the form "1min:max": "15:40" gives n=2, min "5" and max "40".
					int n= Cond[0].IndexOf(':');
					m_MinLength = Convert.ToInt32(Cond[0].Substring(1,n-1));
					m_MaxLength = Convert.ToInt32(Cond[0].Substring(1+n));
				}
				else
					m_MinLength = m_MaxLength = -1;

				// 获取基础网址
				if(Cond[1][0]=='0')
				{
					int n= BaseUrl.LastIndexOf('/');
					if(n>10)
						m_BaseUrl = BaseUrl.Substring(0, n+1); 
					else
						m_BaseUrl =BaseUrl;
				}
				else m_BaseUrl = null;
				
				// 抓取规则
				if(Cond[2][0]=='1')
					m_UrlRule = Cond[2].Substring(1).Split(';');
				else
					m_UrlRule=null;
			}
			public bool IsMatch(string Title, string Url)
			{
				// A minimum of -1 turns the length check off; both bounds are inclusive.
				if(m_MinLength>-1 && (Title.Length<m_MinLength || Title.Length>m_MaxLength)) return false;
				if(m_BaseUrl!=null && !Url.StartsWith(m_BaseUrl)) return false;
				// With rules present the URL must contain at least one of them; with no rules any
				// URL that passed the checks above matches.
				if(m_UrlRule!=null)
				{
					foreach(string oneRule in m_UrlRule)
						if(Url.IndexOf(oneRule)>-1) return true;
					return false;
				}
				return true;
			}
		}
		#endregion
	}
}
