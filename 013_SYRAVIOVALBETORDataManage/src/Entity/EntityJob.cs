/*
 * Holds job search results from the Job table. The TB properties give the query and sort layer the
 * field names it works with. GetMaliXmlTable turns a chosen set of jobs into an XML document for
 * sending, wrapping the server's item text and one element per job row found.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 职位检索结果，表Job。Status：0未看,1已看
	/// </summary>
	public class EntityJob : EntityBaseID
	{
		private int m_TaskID = 0, m_SearchIndex = 0, m_Status = 0;
		private string m_Title = "", m_Company = "", m_Area = "", m_URL = "", m_PubDate = "";
		private double m_Score = 0;
		private DateTime m_CreateTime = DateTime.Now;

		public EntityJob() : base() { }

		#region 属性(供按属性名查询与排序)
		public int TBTaskID { get { return m_TaskID; } set { m_TaskID = value; } }
		public int TBSearchIndex { get { return m_SearchIndex; } set { m_SearchIndex = value; } }
		public string TBTitle { get { return m_Title; } set { m_Title = value; } }
		public string TBCompany { get { return m_Company; } set { m_Company = value; } }
		public string TBArea { get { return m_Area; } set { m_Area = value; } }
		public string TBURL { get { return m_URL; } set { m_URL = value; } }
		public string TBPubDate { get { return m_PubDate; } set { m_PubDate = value; } }
		public double TBScore { get { return m_Score; } set { m_Score = value; } }
		public int TBStatus { get { return m_Status; } set { m_Status = value; } }
		public DateTime TBCreateTime { get { return m_CreateTime; } set { m_CreateTime = value; } }
		#endregion

		/// <summary>
		/// Forwards to the base paged query and hands the base's out count back through a ref
		/// parameter.
		/// </summary>
		public DataTable GetAllEntityByValues(object[] values, string[] valuesFiled, string[] valuestype, string returnFiledNames, string[] orderFiled, string[] orderType, int page, int pageList, ref int entityCount)
		{
			return base.GetAllEntityByValues(values, valuesFiled, valuestype, returnFiledNames, orderFiled, orderType, page, pageList, out entityCount);
		}

		/// <summary>
		/// 发送职位列表用的XML：根元素JobList(SN,IDs属性)，Items为服务器给出的职位信息，其后每个选中职位一个Job元素
		/// </summary>
		public static string GetMaliXmlTable(string Items, string IDs, string SN)
		{
			string[] names; object[] values;
			// IdList.ToParams returns the placeholder text for the IN list and fills names and
			// values, so the IDs travel as parameters. Ordering by ID makes the Job elements come
			// out in ascending ID order, whatever order IDs lists them in.
			DataTable dt = GetTable("select * from Job where ID in (" + IdList.ToParams(IDs, "ID", out names, out values) + ") order by ID", names, values);
			StringWriter sw = new StringWriter();
			XmlTextWriter xw = new XmlTextWriter(sw);
			xw.WriteStartDocument();
			xw.WriteStartElement("JobList");
			xw.WriteAttributeString("SN", SN);
			// The IDs string is echoed as given, so it can name IDs that produced no Job element.
			xw.WriteAttributeString("IDs", IDs);
			// Items is written as element text, so XmlTextWriter escapes any markup in it instead
			// of nesting it as elements.
			xw.WriteElementString("Items", Items);
			foreach (DataRow dr in dt.Rows)
			{
				xw.WriteStartElement("Job");
				xw.WriteAttributeString("ID", dr["ID"].ToString());
				xw.WriteElementString("Title", dr["Title"].ToString());
				xw.WriteElementString("Company", dr["Company"].ToString());
				xw.WriteElementString("Area", dr["Area"].ToString());
				xw.WriteElementString("URL", dr["URL"].ToString());
				xw.WriteEndElement();
			}
			xw.WriteEndElement();
			xw.WriteEndDocument();
			// Closing flushes the writer into sw; reading sw earlier could miss the closing tags.
			xw.Close();
			return sw.ToString();
		}
	}
}
