/*
 * Exercises EntityTask through WorkTask, a subclass that reaches the base class's search update
 * and scoring, against the fresh library database built by LibraryDatabase. The first test stores
 * a task whose keywords hold Chinese text, & and =, then rebuilds the task from its Task row. The
 * second saves results and extracts for one search round, then checks duplicates, deleted rows,
 * dates, scores and the count of new results.
 */
using System;
using System.Data;
using SYRAVIO.VALBETOR.DataManage.DBTEntity;
using SYRAVIO.VALBETOR.DataManage.Entity;
using Xunit;

namespace SYRAVIO.Tests.DataManage
{
	/// <summary>
	/// Tasks and their results: the rules of what TaskObject (007) takes from its base class that the window tests do not reach.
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
			/// <summary>
			/// Infos is ordered title, address, abstract, an unused slot, site and date, as the
			/// tests pass it.
			/// </summary>
			public int Save(string[] Infos, bool DeleteNull, bool ReloadPubDate)
			{
				// The score comes from RecaluateScore on the title (Infos[0]) and the abstract
				// (Infos[2]). The row is saved under the task's m_ID and m_SearchIndex.
				return EntityTaskData.SaveInfos(m_ID, m_SearchIndex, RecaluateScore(1, Infos[0], Infos[2]), Infos, DeleteNull, ReloadPubDate);
			}
		}

		/// <summary>
		/// Resource 1 of the shipped schema is the search both tests use; a missing ID gives null.
		/// </summary>
		private static EntityResource Resource(int ID)
		{
			foreach (EntityResource r in EntityResource.GetAllResourceFromDB())
				if (r.TBID == ID)
					return r;
			return null;
		}

		[Fact]
		public void KeywordsWithAmpersandAndEqualsSurviveTheStoredCondition()
		{
			EntityResource search = Resource(1);
			WorkTask task = new WorkTask(search);
			task.TBName = "测试";
			task.KeywordsText = "中文 a&b=c";
			task.m_ConditionManager.SetTypeValue("Filter", "0");
			task.Update();

			DataTable row = m_DBO.ExecuteSqlToDataTable("select * from Task where ID=" + task.TBID);
			WorkTask loaded = new WorkTask(row.Rows[0], search);
			Assert.Equal("中文 a&b=c", loaded.KeywordsText);
			Assert.Equal("中文,a&b=c", loaded.AllKeywords);
			Assert.Equal("0", loaded.m_ConditionManager.GetTypeValue("Filter"));
			Assert.Null(loaded.m_ConditionManager.GetTypeValue("CombSelect"));
			// The stored condition keeps the keywords percent-encoded in UTF-8, so the & and = in
			// them (%26, %3D) are not read as separators when the condition is parsed back.
			Assert.Contains("KEYWORD=%E4%B8%AD%E6%96%87%20a%26b%3Dc", loaded.TBCondition);
		}

		[Fact]
		public void ResultsAreSavedOnceEmptyTitlesAsDeletedDatesKeptNewOnesCounted()
		{
			EntityResource search = Resource(1);
			WorkTask task = new WorkTask(search);
			task.KeywordsText = "经济";
			task.Update();
			// Run starts the search round that the results below are saved into.
			task.Run();

			int first = task.Save(new string[] { "经济新闻", "http://127.0.0.1/1", "摘要", "", "站", "" }, false, true);
			Assert.True(first > 0);
			// Saving the same address again gives 0, so each result is stored once.
			Assert.Equal(0, task.Save(new string[] { "经济新闻", "http://127.0.0.1/1", "", "", "站", "" }, false, true));
			// An empty title with DeleteNull true still gets a row. That row later reads Status 1,
			// and its date 2020-1-1 survives the extract, which passes 2024-05-06.
			int empty = task.Save(new string[] { "", "http://127.0.0.1/2", "", "", "站", "2020-1-1" }, true, false);
			task.Save(new string[] { "其它", "http://127.0.0.1/3", "经济", "", "站", "" }, false, true);

			EntityTaskData.SaveExtractResult2(first, "经济,市场", "新摘要", "正文", "2024-05-06", "f.htm");
			EntityTaskData.SaveExtractResult2(empty, "", "正文", "2024-05-06", "");
			DataTable saved = m_DBO.ExecuteSqlToDataTable("select * from TaskData order by ID");
			Assert.Equal(new object[] { "2024-05-06", "新摘要", 2.0 }, new object[] { saved.Rows[0]["PubDate"], saved.Rows[0]["Abstract"], Convert.ToDouble(saved.Rows[0]["Score"]) });
			Assert.Equal(new object[] { "2020-1-1", 1 }, new object[] { saved.Rows[1]["PubDate"], Convert.ToInt32(saved.Rows[1]["Status"]) });

			int[] rounds; string[] counts, times;
			// Two of the three rows count as new: the first and the third. The row with the empty
			// title is not counted.
			Assert.True(task.GetNewResultInfos(out rounds, out counts, out times));
			Assert.Equal("2", counts[0]);
			// Marking the first result as read leaves one new result in round 1.
			new InfoDataBase(m_DBO).DBTTaskData.ChangeDataReadSign(first.ToString());
			task.GetNewResultInfos(out rounds, out counts, out times);
			Assert.Equal(new object[] { 1, "1" }, new object[] { rounds[0], counts[0] });
		}
	}
}
