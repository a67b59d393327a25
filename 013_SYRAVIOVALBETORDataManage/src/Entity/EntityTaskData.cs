/*
 * Stores task search results in the TaskData table. SaveInfos inserts a result only when its URL
 * is new for the task. The SaveExtractResult2 overloads later add extracted keywords and content,
 * one of them also replacing the abstract. SavePubDate fills the publish date only while it is
 * still empty, so the first date written is kept. The TB properties give the query layer its field
 * names, and both GetAllEntityByValues overloads forward to the base with a ref count.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 任务检索结果，表TaskData。Status：0正常,1已删除；ReadSign：0未读,1已读
	/// </summary>
	public class EntityTaskData : EntityBaseID
	{
		private int m_TaskID = 0, m_SearchIndex = 0, m_Status = 0;
		private string m_Title = "", m_Author = "", m_Source = "", m_PubDate = "";
		private string m_Content = "", m_SourceFile = "";
		private double m_Score = 0;
		private DateTime m_CreateTime = DateTime.Now;

		public EntityTaskData() : base() { }

		#region 属性(供按属性名查询与排序)
		public int TBTaskID { get { return m_TaskID; } set { m_TaskID = value; } }
		public int TBSearchIndex { get { return m_SearchIndex; } set { m_SearchIndex = value; } }
		public string TBTitle { get { return m_Title; } set { m_Title = value; } }
		public string TBAuthor { get { return m_Author; } set { m_Author = value; } }
		public string TBSource { get { return m_Source; } set { m_Source = value; } }
		public string TBPubDate { get { return m_PubDate; } set { m_PubDate = value; } }
		public string TBContent { get { return m_Content; } set { m_Content = value; } }
		public string TBSourceFile { get { return m_SourceFile; } set { m_SourceFile = value; } }
		public double TBScore { get { return m_Score; } set { m_Score = value; } }
		public int TBStatus { get { return m_Status; } set { m_Status = value; } }
		public DateTime TBCreateTime { get { return m_CreateTime; } set { m_CreateTime = value; } }
		#endregion

		/// <summary>
		/// Forwards with column types and returns the base's out count through ref.
		/// </summary>
		public DataTable GetAllEntityByValues(object[] values, string[] valuesFiled, string[] valuestype, string returnFiledNames, string[] orderFiled, string[] orderType, int page, int pageList, ref int entityCount)
		{
			return base.GetAllEntityByValues(values, valuesFiled, valuestype, returnFiledNames, orderFiled, orderType, page, pageList, out entityCount);
		}
		/// <summary>
		/// Same as the overload above but without the valuestype argument.
		/// </summary>
		public DataTable GetAllEntityByValues(object[] values, string[] valuesFiled, string returnFiledNames, string[] orderFiled, string[] orderType, int page, int pageList, ref int entityCount)
		{
			return base.GetAllEntityByValues(values, valuesFiled, returnFiledNames, orderFiled, orderType, page, pageList, out entityCount);
		}

		/// <summary>
		/// 存入一条检索结果。Infos：0标题,1网址,2摘要,3作者,4来源,5发布时间。
		/// 同一任务已有相同网址时不存，返回0；否则返回新ID。DeleteNull时存为已删除；
		/// ReloadPubDate时发布时间留空，由抽取结果填入。
		/// </summary>
		public static int SaveInfos(int TaskID, int SearchIndex, double Score, string[] Infos, bool DeleteNull, bool ReloadPubDate)
		{
			bool isNew;
			// Infos must hold at least six entries, or building the values throws. CheckSaveInfo
			// reports through isNew whether a row was inserted. An existing URL for the task gives
			// 0, a new one gives its ID.
			int id = CheckSaveInfo("TaskData",
				new string[] { "TaskID", "Url", "SearchIndex", "Title", "Abstract", "Author", "Source", "PubDate", "Score", "Status" },
				new object[] { TaskID, Infos[1], SearchIndex, Infos[0], Infos[2], Infos[3], Infos[4], ReloadPubDate ? "" : Infos[5], Score, DeleteNull ? 1 : 0 },
				2, true, out isNew);
			return isNew ? id : 0;
		}

		/// <summary>
		/// 写入抽取结果(不改摘要)；发布时间只填入尚为空的
		/// </summary>
		public static void SaveExtractResult2(int ID, string Keywords, string Content, string PubDate, string SourceFile)
		{
			// This overload leaves Abstract untouched.
			ExecuteSql("update TaskData set Keywords=@Keywords,Content=@Content,SourceFile=@SourceFile where ID=@ID",
				new string[] { "Keywords", "Content", "SourceFile", "ID" }, new object[] { Keywords, Content, SourceFile, ID });
			SavePubDate(ID, PubDate);
		}
		/// <summary>
		/// 写入抽取结果及摘要；发布时间只填入尚为空的
		/// </summary>
		public static void SaveExtractResult2(int ID, string Keywords, string Abstract, string Content, string PubDate, string SourceFile)
		{
			ExecuteSql("update TaskData set Keywords=@Keywords,Abstract=@Abstract,Content=@Content,SourceFile=@SourceFile where ID=@ID",
				new string[] { "Keywords", "Abstract", "Content", "SourceFile", "ID" }, new object[] { Keywords, Abstract, Content, SourceFile, ID });
			SavePubDate(ID, PubDate);
		}
		private static void SavePubDate(int ID, string PubDate)
		{
			// A null or empty date is skipped. The WHERE clause matches only a NULL or empty
			// PubDate, so a date already stored is never overwritten.
			if (!string.IsNullOrEmpty(PubDate))
				ExecuteSql("update TaskData set PubDate=@PubDate where ID=@ID and (PubDate is null or PubDate='')",
					new string[] { "PubDate", "ID" }, new object[] { PubDate, ID });
		}
	}
}
