using System;
using System.Data;
using SYRAVIO.VALBETOR.DataManage.DBTEntity;
using SYRAVIO.VALBETOR.DataManage.Entity;
using Xunit;

namespace SYRAVIO.Tests.DataManage
{
	/// <summary>
	/// Resources, their tasks and task results: what TaskObject (007) takes from its base class and the result pages read.
	/// </summary>
	[Collection("Database")]
	public class TaskTests : LibraryDatabase
	{
		/// <summary>
		/// Derives from EntityTask as TaskObject does.
		/// </summary>
		private class WorkTask : EntityTask
		{
			public WorkTask(EntityResource Resource) : base(Resource) { }
			public WorkTask(DataRow dr, EntityResource Resource) : base(dr, Resource) { }
			public void Run() { UpdateSearchInfo(); }
			public int Save(string[] Infos, bool DeleteNull, bool ReloadPubDate)
			{
				return EntityTaskData.SaveInfos(m_ID, m_SearchIndex, RecaluateScore(1, Infos[0], Infos[2]), Infos, DeleteNull, ReloadPubDate);
			}
		}

		private static EntityResource Resource(int ID)
		{
			foreach (EntityResource r in EntityResource.GetAllResourceFromDB())
				if (r.TBID == ID)
					return r;
			return null;
		}

		[Fact]
		public void RuleTaskKeepsItsConditionAndFindsTheRulesOfItsGroups()
		{
			EntityResource search = Resource(1);
			Assert.True(search.IsSearchByRule);
			Assert.Equal(3, search.ResultIndexs.Length);

			WorkTask task = new WorkTask(search);
			task.TBName = "测试";
			task.KeywordsText = "中文 a&b=c";
			task.m_ConditionManager.SetTypeValue("Filter", "0");
			task.Update();
			task.AddWebSites(new int[] { 1001 });
			search.AllTasks.Add(task);

			DataTable row = m_DBO.ExecuteSqlToDataTable("select * from Task where ID=" + task.TBID);
			WorkTask loaded = new WorkTask(row.Rows[0], search);
			Assert.Equal("中文 a&b=c", loaded.KeywordsText);
			Assert.Equal("中文,a&b=c", loaded.AllKeywords);
			Assert.Equal("0", loaded.m_ConditionManager.GetTypeValue("Filter"));
			Assert.Null(loaded.m_ConditionManager.GetTypeValue("CombSelect"));
			Assert.Contains("KEYWORD=%E4%B8%AD%E6%96%87%20a%26b%3Dc", loaded.TBCondition);
			Assert.True(loaded.IsNameExistInSource("测试") == false && new WorkTask(search).IsNameExistInSource("测试"));

			DataTable rules = loaded.GetSelectedRule();
			Assert.Equal(2, rules.Rows.Count);
			foreach (DataRow dr in rules.Rows)
			{
				string[] fields = SecurityService.SymmetricDecrypt(dr["Content"].ToString()).Split('\u0007');
				Assert.Equal(5, fields.Length);
				Assert.StartsWith("http://127.0.0.1:8733/", fields[1]);
				Assert.Contains("__KEYWORD", fields[1]);
			}
			Assert.Equal(1001, Convert.ToInt32(loaded.GetSelectedServerIDs().Rows[0]["WebSiteID"]));

			loaded.Delete();
			Assert.Equal(0, m_DBO.SelectCount("TaskWebSite", "TaskID=" + task.TBID));
		}

		[Fact]
		public void SiteGroupsMarkPaidOnesAndListTheirRulesAndSites()
		{
			EntitySiteGroup root = new EntitySiteGroup(1);
			int[] ids; string[] names;
			root.GetSubIDNames(out ids, out names);
			Assert.Equal(new int[] { 1001, 1002 }, ids);
			Assert.Equal(1, new EntitySiteGroup(1002).TBcharge);
			Assert.IsType<EntitySiteGroup>(root.GetSubEntityArray()[0]);
			Assert.Single(EntitySiteGroup.GetSiteGroupRule(1002).Rows);
			Assert.Equal(2, EntityWebSite.GetTraitWebState(1201).Rows.Count);

			EntityWebSite local = new EntityWebSite("LWebSite");
			int id = local.SaveWebSite("本机", "http://127.0.0.1:8733/p.html", "");
			Assert.Equal(id, local.SaveWebSite("又一次", "http://127.0.0.1:8733/p.html", ""));
			WorkTask pages = new WorkTask(Resource(4));
			pages.Update();
			pages.AddWebSites(new int[] { id });
			Assert.Equal("http://127.0.0.1:8733/p.html", pages.GetSelectedWebSite().Rows[0]["Url"]);
		}

		[Fact]
		public void ResultsAreSavedOnceExtractedMarkedReadDeletedRestoredAndPaged()
		{
			EntityResource search = Resource(1);
			WorkTask task = new WorkTask(search);
			task.KeywordsText = "经济";
			task.Update();
			task.Run();

			int first = task.Save(new string[] { "经济新闻", "http://127.0.0.1/1", "摘要", "", "站", "" }, false, true);
			Assert.True(first > 0);
			Assert.Equal(0, task.Save(new string[] { "经济新闻", "http://127.0.0.1/1", "", "", "站", "" }, false, true));
			int empty = task.Save(new string[] { "", "http://127.0.0.1/2", "", "", "站", "2020-1-1" }, true, false);
			task.Save(new string[] { "其它", "http://127.0.0.1/3", "经济", "", "站", "" }, false, true);

			EntityTaskData.SaveExtractResult2(first, "经济,市场", "新摘要", "正文", "2024-05-06", "f.htm");
			EntityTaskData.SaveExtractResult2(empty, "", "正文", "2024-05-06", "");
			DataTable saved = m_DBO.ExecuteSqlToDataTable("select * from TaskData order by ID");
			Assert.Equal(new object[] { "2024-05-06", "新摘要", 2.0 }, new object[] { saved.Rows[0]["PubDate"], saved.Rows[0]["Abstract"], Convert.ToDouble(saved.Rows[0]["Score"]) });
			Assert.Equal(new object[] { "2020-1-1", 1 }, new object[] { saved.Rows[1]["PubDate"], Convert.ToInt32(saved.Rows[1]["Status"]) });

			int[] rounds; string[] counts, times;
			Assert.True(task.GetNewResultInfos(out rounds, out counts, out times));
			Assert.Equal("2", counts[0]);
			new InfoDataBase(m_DBO).DBTTaskData.ChangeDataReadSign(first.ToString());
			task.GetNewResultInfos(out rounds, out counts, out times);
			Assert.Equal(new object[] { 1, "1" }, new object[] { rounds[0], counts[0] });

			// The result page as RefreshTaskData asks for it: status 0, title like the search, by score.
			int total = 0;
			DataTable page = new EntityTaskData().GetAllEntityByValues(new object[] { task.TBID, "", 0 }, new string[] { "TBTaskID", "TBTitle", "TBStatus" },
				new string[] { "=", "like", "=" }, "", new string[] { "TBScore" }, new string[] { "1" }, 1, 1, ref total);
			Assert.Equal(2, total);
			Assert.Equal("经济新闻", page.Rows[0]["Title"]);

			search.DeleteData(first.ToString());
			Assert.Equal(1, search.QueryDataCount("TaskID=" + task.TBID + " and Status=0"));
			search.ResetData(first.ToString());
			new EntityTaskData().GetAllEntityByValues(new object[] { task.TBID, 0 }, new string[] { "TBTaskID", "TBStatus" }, "", new string[] { "TBScore" }, new string[] { "1" }, 1, 10, ref total);
			Assert.Equal(2, total);
		}
	}
}
