/*
 * Base for task objects stored in the Task table. It holds the conditions in ConditionManager, the
 * auto search, save and dispose settings, the search index and the last run time. Keywords taken
 * from the KEYWORD condition drive both filtering (KeywordsNotInString) and scoring
 * (RecaluateScore). Update saves the row, UpdateSearchInfo marks the start of each run, and Delete
 * removes results and selections before the row. TaskWebSite holds the selected IDs, which the
 * queries treat as rule IDs, site group IDs, local site IDs or negative server group IDs.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 任务，表Task；所选的规则、站点组与网站ID在TaskWebSite(TaskID,WebSiteID)中，结果在TaskData中。
	/// 主程序的TaskObject由此派生，所以表名固定为Task。
	/// </summary>
	public class EntityTask : EntityBaseIDParent
	{
		/// <summary>
		/// 任务条件(KEYWORD、Filter、CombSelect、DownloadLevel、DownloadCondi、DisposeCondi等)
		/// </summary>
		public ConditionManager m_ConditionManager = new ConditionManager();
		/// <summary>
		/// ResourceType and ResourceID read through this reference, so they throw if it is null.
		/// </summary>
		protected EntityResource m_ParentResource;
		protected DateTime m_LastExecuteTime = DateTime.MinValue;
		protected string m_AutoSearch = "";
		protected int m_SearchIndex = 0;
		private string m_AutoSaveSetting = "";
		private string m_AutoDispose = "0";

		/// <summary>
		/// Both constructors are protected, so only derived classes create tasks; the table name is
		/// always Task.
		/// </summary>
		protected EntityTask(EntityResource ParentResource) : base("Task")
		{
			m_ParentResource = ParentResource;
		}
		protected EntityTask(DataRow dr, EntityResource ParentResource) : this(ParentResource)
		{
			SetEntity(dr);
		}

		protected override bool SetEntity(DataRow dr)
		{
			if (!base.SetEntity(dr))
				return false;
			m_ConditionManager.Value = dr["Condition"].ToString();
			m_AutoSearch = dr["AutoSearch"].ToString();
			m_AutoSaveSetting = dr["AutoSave"].ToString();
			m_AutoDispose = dr["AutoDispose"].ToString();
			// A NULL run time becomes DateTime.MinValue, meaning the task has not run.
			m_LastExecuteTime = dr["LastExecuteTime"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(dr["LastExecuteTime"]);
			m_SearchIndex = Convert.ToInt32(dr["SearchIndex"]);
			return true;
		}

		#region 属性
		public EntityResource ParentResource { get { return m_ParentResource; } }
		public int ResourceType { get { return m_ParentResource.Type; } }
		public int ResourceID { get { return m_ParentResource.TBID; } }
		public DateTime TBLastExecuteTime { get { return m_LastExecuteTime; } }
		/// <summary>
		/// 自动执行设置(见AutoExecuteSetting)
		/// </summary>
		public string TBAutoSearch { get { return m_AutoSearch; } set { m_AutoSearch = value; } }
		/// <summary>
		/// 自动存盘设置"关键词作标签|文件夹ID|其它标签"
		/// </summary>
		public string TBAutoSave { get { return m_AutoSaveSetting; } set { m_AutoSaveSetting = value; } }
		/// <summary>
		/// A new AutoSaveSetting is built on every read from the current setting text and keywords,
		/// so changes to either take effect at the next read.
		/// </summary>
		protected AutoSaveSetting m_AutoSave { get { return new AutoSaveSetting(m_AutoSaveSetting, AllKeywords); } }
		/// <summary>
		/// 自动处理："1"/"0"(任务设置)或"True"/"False"(邮件任务)
		/// </summary>
		public string TBAutoDispose { get { return m_AutoDispose; } set { m_AutoDispose = value; } }
		/// <summary>
		/// The string "1", or "True" in any case, counts as true; "0", "False", empty and anything
		/// else count as false.
		/// </summary>
		public bool AutoDispose { get { return m_AutoDispose == "1" || string.Compare(m_AutoDispose, "True", true) == 0; } }
		public int TBSearchIndex { get { return m_SearchIndex; } }
		public string TBCondition { get { return m_ConditionManager.Value; } set { m_ConditionManager.Value = value; } }
		/// <summary>
		/// 用户输入的关键词(条件KEYWORD)
		/// </summary>
		public string KeywordsText
		{
			get { string s = m_ConditionManager.GetTypeValue("KEYWORD"); return s == null ? "" : s; }
			set { m_ConditionManager.SetTypeValue("KEYWORD", value); }
		}
		/// <summary>
		/// 全部关键词，以','分隔
		/// </summary>
		public string AllKeywords { get { return string.Join(",", Keywords); } }
		private string[] Keywords
		{
			// Splits on space, full-width space, ASCII and full-width commas, and tab, dropping
			// empty entries. For example, "a，b  c" gives a, b, c, and AllKeywords becomes "a,b,c".
			get { return KeywordsText.Split(new char[] { ' ', '　', ',', '，', '\t' }, StringSplitOptions.RemoveEmptyEntries); }
		}
		#endregion

		#region 关键词与得分
		/// <summary>
		/// 有关键词而Text中一个也不含时为真
		/// </summary>
		protected bool KeywordsNotInString(string Text)
		{
			string[] keys = Keywords;
			// With no keywords there is nothing to miss, so the text is never rejected.
			if (keys.Length == 0)
				return false;
			// Matching is ordinal and ignores case. A null Text contains no keyword, so it gives
			// true whenever keywords exist.
			foreach (string key in keys)
				if (Text != null && Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) != -1)
					return false;
			return true;
		}

		/// <summary>
		/// 标题中每含一个关键词加一倍原分，内容中每含一个加半倍
		/// </summary>
		protected double RecaluateScore(double Score, string Title, string Content)
		{
			// With Score 10 and keywords a and b, a title holding a and content holding a and b
			// gives 10 + 10 + 5 + 5 = 30.
			double result = Score;
			foreach (string key in Keywords)
			{
				if (Title != null && Title.IndexOf(key, StringComparison.OrdinalIgnoreCase) != -1)
					result += Score;
				if (Content != null && Content.IndexOf(key, StringComparison.OrdinalIgnoreCase) != -1)
					result += Score / 2;
			}
			return result;
		}
		#endregion

		#region 保存
		public bool IsNameExistInSource(string Name)
		{
			// The task's own ID is excluded, so keeping its current name is not counted as a
			// clash.
			return Convert.ToInt32(ExecuteSqlScalar("select count(*) from Task where ResourceID=@ResourceID and Name=@Name and ID<>@ID",
				new string[] { "ResourceID", "Name", "ID" }, new object[] { ResourceID, Name, m_ID })) > 0;
		}

		/// <summary>
		/// 新任务插入并取得ID，否则更新
		/// </summary>
		public void Update()
		{
			// These values follow the same order as both name lists below, after ResourceID. The
			// update branch never changes ResourceID.
			object[] values = { m_Name, m_ParentID, m_ConditionManager.Value, m_AutoSearch, m_AutoSaveSetting, m_AutoDispose, m_LastExecuteTime, m_SearchIndex };
			if (IsNew)
			{
				object[] all = new object[values.Length + 1];
				all[0] = ResourceID;
				values.CopyTo(all, 1);
				EntityBase.DBO.InsertInfo("Task", new string[] { "ResourceID", "Name", "ParentID", "Condition", "AutoSearch", "AutoSave", "AutoDispose", "LastExecuteTime", "SearchIndex" }, all);
				// The new task's ID is taken as the largest ID in Task, read right after the
				// insert.
				m_ID = Convert.ToInt32(ExecuteSqlScalar("select max(ID) from Task", null, null));
			}
			else
				UpdateInfo(new string[] { "TBName", "TBParentID", "TBCondition", "TBAutoSearch", "TBAutoSave", "TBAutoDispose", "TBLastExecuteTime", "TBSearchIndex" }, values);
		}

		/// <summary>
		/// 开始一次检索：检索序号加1，记下执行时间
		/// </summary>
		protected void UpdateSearchInfo()
		{
			// The index is raised before saving, so results stored during this run carry the new
			// index.
			m_SearchIndex++;
			m_LastExecuteTime = DateTime.Now;
			UpdateInfo(new string[] { "TBSearchIndex", "TBLastExecuteTime" }, new object[] { m_SearchIndex, m_LastExecuteTime });
		}

		/// <summary>
		/// 删除任务及其所选网站与结果
		/// </summary>
		public override void Delete()
		{
			// Results and site selections are removed first, then the Task row through the base
			// class.
			DeleteTaskData();
			ExecuteSql("delete from TaskWebSite where TaskID=@TaskID", new string[] { "TaskID" }, new object[] { m_ID });
			base.Delete();
		}

		public void DeleteTaskData()
		{
			ExecuteSql("delete from TaskData where TaskID=@TaskID", new string[] { "TaskID" }, new object[] { m_ID });
		}
		#endregion

		#region 所选规则与网站
		/// <summary>
		/// 所选的规则：ID在所选ID中，或所在站点组在所选ID中(列ID,Content,Reliability)
		/// </summary>
		public DataTable GetSelectedRule()
		{
			// A rule is selected if its own ID or its site group's ID is stored for the task. The
			// task ID is bound under two names, one for each subquery.
			return GetTable("select ID,Content,Reliability from Rule where ID in (select WebSiteID from TaskWebSite where TaskID=@TaskID)" +
				" or SiteGroupID in (select WebSiteID from TaskWebSite where TaskID=@TaskID2) order by ID",
				new string[] { "TaskID", "TaskID2" }, new object[] { m_ID, m_ID });
		}

		/// <summary>
		/// 所选的网站(列ID,Name,Url)：本地网站LWebSite，加上所选服务器站点组(负ID)中的网站
		/// </summary>
		public DataTable GetSelectedWebSite()
		{
			// UNION ALL joins local sites whose IDs are stored with all sites of server groups
			// whose negative IDs are stored. Duplicates are kept.
			return GetTable("select ID,Name,Url from LWebSite where ID in (select WebSiteID from TaskWebSite where TaskID=@TaskID)" +
				" union all select ID,Name,Url from WebSite where SiteGroupID in (select WebSiteID from TaskWebSite where TaskID=@TaskID2 and WebSiteID<0)",
				new string[] { "TaskID", "TaskID2" }, new object[] { m_ID, m_ID });
		}

		/// <summary>
		/// 所选的全部ID(列WebSiteID)
		/// </summary>
		public DataTable GetSelectedServerIDs()
		{
			return GetTable("select WebSiteID from TaskWebSite where TaskID=@TaskID order by WebSiteID", new string[] { "TaskID" }, new object[] { m_ID });
		}

		/// <summary>
		/// 以IDs替换所选
		/// </summary>
		public void AddWebSites(int[] IDs)
		{
			// The whole selection is cleared and then rebuilt, so an empty array leaves the task
			// with nothing selected.
			ExecuteSql("delete from TaskWebSite where TaskID=@TaskID", new string[] { "TaskID" }, new object[] { m_ID });
			foreach (int id in IDs)
				AddNewWebSite(id);
		}

		public void AddNewWebSite(int ID)
		{
			CheckSaveInfo("TaskWebSite", new string[] { "TaskID", "WebSiteID" }, new object[] { m_ID, ID }, 2, true);
		}
		#endregion

		/// <summary>
		/// 各次检索中未读的结果：检索序号、条数、最后时间(从新到旧)，没有时为假
		/// </summary>
		public bool GetNewResultInfos(out int[] SearchIndexs, out string[] Counts, out string[] Times)
		{
			// Only unread (ReadSign 0) and not-deleted (Status 0) results are counted, with one
			// row per search index, newest first. Counts and times are returned as text.
			DataTable dt = GetTable("select SearchIndex,count(*) as Num,max(CreateTime) as LastTime from TaskData where TaskID=@TaskID and ReadSign=0 and Status=0" +
				" group by SearchIndex order by SearchIndex desc", new string[] { "TaskID" }, new object[] { m_ID });
			SearchIndexs = new int[dt.Rows.Count];
			Counts = new string[dt.Rows.Count];
			Times = new string[dt.Rows.Count];
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				SearchIndexs[i] = Convert.ToInt32(dt.Rows[i]["SearchIndex"]);
				Counts[i] = dt.Rows[i]["Num"].ToString();
				Times[i] = dt.Rows[i]["LastTime"].ToString();
			}
			return dt.Rows.Count > 0;
		}
	}
}
