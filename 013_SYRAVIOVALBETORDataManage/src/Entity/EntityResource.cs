/*
 * Describes an application, meaning a task type, from the Resource table. It holds the type code,
 * display flags, pages to download and how search result fields map to columns. AllTasks holds the
 * task objects the main program adds. DataTableName picks the result table for the type, and the
 * count, page query, XML save and status updates all run against that table.
 */
using System;
using System.Collections;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 应用(左侧任务类型)，表Resource。Type: 1按规则的关键词检索,2 RSS,3网站采集,4网页,-1邮件,
	/// -2站点组,-3职位检索,-4导航网址。AllTasks放该应用的任务(TaskObject等，由主程序加入)。
	/// </summary>
	public class EntityResource : EntityBaseIDName
	{
		private int m_Type = 0;
		/// <summary>
		/// m_Visible is not loaded by SetEntity, so it starts true and changes only through the
		/// Visible setter.
		/// </summary>
		private bool m_IsTree = false, m_IsXmlData = false, m_IsSearchByRule = false, m_Visible = true;
		private int m_MaxDownloadPage = 1;
		private int[] m_ResultIndexs = new int[0];
		private string[] m_ResultOtherInfos = new string[0];
		private ArrayList m_AllTasks = new ArrayList();
		/// <summary>
		/// 新任务的默认条件
		/// </summary>
		public string m_DefaultCondition = "";

		public EntityResource() : base() { }

		protected override bool SetEntity(DataRow dr)
		{
			if (!base.SetEntity(dr))
				return false;
			m_Type = Convert.ToInt32(dr["Type"]);
			m_IsTree = Convert.ToInt32(dr["IsTree"]) != 0;
			m_IsXmlData = Convert.ToInt32(dr["IsXmlData"]) != 0;
			m_IsSearchByRule = Convert.ToInt32(dr["IsSearchByRule"]) != 0;
			m_MaxDownloadPage = Convert.ToInt32(dr["MaxDownloadPage"]);
			string s = dr["ResultIndexs"].ToString();
			// An empty column gives an empty array without calling ConvertStringToIntArray.
			m_ResultIndexs = s.Length == 0 ? new int[0] : ConvertStringToIntArray(s);
			// Split always yields at least one element, so an empty column gives a one-element
			// array holding an empty string.
			m_ResultOtherInfos = dr["ResultOtherInfos"].ToString().Split('|');
			return true;
		}

		public static EntityResource[] GetAllResourceFromDB()
		{
			// Each row becomes one element in ID order; SetEntity's result is not checked.
			DataTable dt = GetTable("select * from Resource order by ID", null, null);
			EntityResource[] res = new EntityResource[dt.Rows.Count];
			for (int i = 0; i < res.Length; i++)
			{
				res[i] = new EntityResource();
				res[i].SetEntity(dt.Rows[i]);
			}
			return res;
		}

		#region 属性
		public int Type { get { return m_Type; } }
		public bool IsTree { get { return m_IsTree; } }
		public bool IsXmlData { get { return m_IsXmlData; } }
		public bool IsSearchByRule { get { return m_IsSearchByRule; } }
		public int MaxDownloadPage { get { return m_MaxDownloadPage; } }
		/// <summary>
		/// 检索结果各项存入的列(0标题,1网址,2摘要,3作者,4来源,5发布时间)；负数-i表示附加到摘要，前缀为ResultOtherInfos[i]
		/// </summary>
		public int[] ResultIndexs { get { return m_ResultIndexs; } }
		public string[] ResultOtherInfos { get { return m_ResultOtherInfos; } }
		public bool Visible { get { return m_Visible; } set { m_Visible = value; } }
		public ArrayList AllTasks { get { return m_AllTasks; } }
		#endregion

		#region 结果数据
		/// <summary>
		/// 结果所在的表：XML数据为XmlData，职位为Job，其它为TaskData
		/// </summary>
		private string DataTableName
		{
			// The XML flag takes precedence over the type, so an XML resource of type -3 still
			// uses XmlData.
			get { return m_IsXmlData ? "XmlData" : (m_Type == -3 ? "Job" : "TaskData"); }
		}

		/// <summary>
		/// XML数据：Infos[0]为名称,[1]为网址，其余以'\n'连接存为内容
		/// </summary>
		public void SaveXmlData(int TaskID, string SiteName, int SearchIndex, string[] Infos)
		{
			// For example, Infos {n, u, a, b} stores Name n, Url u and Content a\nb. With fewer
			// than three entries the content is empty, and a missing name or URL is stored as an
			// empty string.
			string content = Infos.Length > 2 ? string.Join("\n", Infos, 2, Infos.Length - 2) : "";
			EntityBase.DBO.InsertInfo("XmlData", new string[] { "TaskID", "SearchIndex", "SiteName", "Name", "Url", "Content" },
				new object[] { TaskID, SearchIndex, SiteName, Infos.Length > 0 ? Infos[0] : "", Infos.Length > 1 ? Infos[1] : "", content });
		}

		/// <param name="WhereSql">主程序生成的条件(WebBrowserObject.QureyTaskdDataWhereSql)</param>
		public int QueryDataCount(string WhereSql)
		{
			return EntityBase.DBO.SelectCount(DataTableName, WhereSql);
		}

		public DataTable QueryData(string WhereSql, string OrderBySql, int Page, int CountPerPage)
		{
			// WhereSql and OrderBySql are inserted into the text verbatim. Page is 1-based: page 3
			// with 20 per page skips 40 rows and returns up to 20.
			return EntityBase.DBO.ExecuteSqlToDataTable("select * from " + DataTableName + " where " + WhereSql + " order by " + OrderBySql,
				null, null, (Page - 1) * CountPerPage, CountPerPage);
		}

		public void ChangeDataStatus(string Ids, string Status)
		{
			// Status is parsed with Convert.ToInt32, which throws on non-numeric text and gives 0
			// for null.
			SetStatus(Ids, Convert.ToInt32(Status));
		}
		/// <summary>
		/// 删除结果(状态置1)
		/// </summary>
		public void DeleteData(string Ids)
		{
			SetStatus(Ids, 1);
		}
		/// <summary>
		/// 恢复已删除的结果(状态置0)
		/// </summary>
		public void ResetData(string Ids)
		{
			SetStatus(Ids, 0);
		}
		private void SetStatus(string Ids, int Status)
		{
			string[] names; object[] values;
			// The IN placeholders and their values are built first. Join then merges them with the
			// Status pair, so one parameter set covers @Status and every ID.
			string ins = IdList.ToParams(Ids, "ID", out names, out values);
			string[] p = new string[] { "Status" };
			object[] v = new object[] { Status };
			IdList.Join(ref p, ref v, names, values);
			ExecuteSql("update " + DataTableName + " set Status=@Status where ID in (" + ins + ")", p, v);
		}
		#endregion
	}
}
