/*
 * Entity for one row of the DataTable table, filled from a row by SetEntity and inserted through
 * AddEntity using TBxxx property names. Static helpers count, find and delete rows and manage tags
 * through the Tags and DataTags tables. Other helpers copy task or job results into a directory.
 * SaveTo ties these together: it skips a URL already in the directory, inserts the row, then
 * replaces the tags of the newest ID.
 */
using System;
using System.Data;
using System.Reflection;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.UI;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 资料库中的一条数据，表DataTable；标签在Tags与DataTags(DataID,TagID)中
	/// </summary>
	public class EntityDataTable : EntityBaseID
	{
		private string m_Title = "", m_URL = "", m_Author = "", m_Source = "", m_SourceReleaseTime = "";
		private string m_Image = "", m_SourceFile = "", m_Desc = "", m_Content = "";
		private int m_DirectoryID = 0, m_ResourceID = 0, m_TagType = 0, m_BrowseTimes = 0;
		/// <summary>
		/// New items take the construction time as CreateTime; loaded items take the stored value.
		/// </summary>
		private DateTime m_CreateTime = DateTime.Now;

		public EntityDataTable() : base() { }
		public EntityDataTable(int ID) : base(ID) { }

		protected override bool SetEntity(DataRow dr)
		{
			// When the base load fails, no field is touched and the defaults remain.
			if (!base.SetEntity(dr))
				return false;
			// ToString maps DBNull to an empty string. The numeric and date columns below go
			// through Convert, which throws on DBNull, so those columns must hold values.
			m_Title = dr["Title"].ToString();
			m_URL = dr["URL"].ToString();
			m_Author = dr["Author"].ToString();
			m_Source = dr["Source"].ToString();
			m_SourceReleaseTime = dr["SourceReleaseTime"].ToString();
			m_Image = dr["Image"].ToString();
			m_SourceFile = dr["SourceFile"].ToString();
			m_Desc = dr["Desc"].ToString();
			m_Content = dr["Content"].ToString();
			m_DirectoryID = Convert.ToInt32(dr["DirectoryID"]);
			m_ResourceID = Convert.ToInt32(dr["ResourceID"]);
			m_TagType = Convert.ToInt32(dr["TagType"]);
			m_BrowseTimes = Convert.ToInt32(dr["BrowseTimes"]);
			m_CreateTime = Convert.ToDateTime(dr["CreateTime"]);
			return true;
		}

		#region 属性
		public string TBTitle { get { return m_Title; } set { m_Title = value; } }
		public string TBURL { get { return m_URL; } set { m_URL = value; } }
		public string TBAuthor { get { return m_Author; } set { m_Author = value; } }
		public string TBSource { get { return m_Source; } set { m_Source = value; } }
		public string TBSourceReleaseTime { get { return m_SourceReleaseTime; } set { m_SourceReleaseTime = value; } }
		public string TBImage { get { return m_Image; } set { m_Image = value; } }
		public string TBSourceFile { get { return m_SourceFile; } set { m_SourceFile = value; } }
		public int TBDirectoryID { get { return m_DirectoryID; } set { m_DirectoryID = value; } }
		public string TBDesc { get { return m_Desc; } set { m_Desc = value; } }
		public string TBContent { get { return m_Content; } set { m_Content = value; } }
		public int TBResourceID { get { return m_ResourceID; } set { m_ResourceID = value; } }
		public int TBTagType { get { return m_TagType; } set { m_TagType = value; } }
		public int TBBrowseTimes { get { return m_BrowseTimes; } set { m_BrowseTimes = value; } }
		public DateTime TBCreateTime { get { return m_CreateTime; } set { m_CreateTime = value; } }
		#endregion

		/// <summary>
		/// Exposes the base query with a ref count instead of out; whatever value entityCount holds
		/// on entry is overwritten.
		/// </summary>
		public DataTable GetAllEntityByValues(object[] values, string[] valuesFiled, string[] valuestype, string returnFiledNames, string[] orderFiled, string[] orderType, int page, int pageList, ref int entityCount)
		{
			return base.GetAllEntityByValues(values, valuesFiled, valuestype, returnFiledNames, orderFiled, orderType, page, pageList, out entityCount);
		}

		/// <summary>
		/// 文件夹中相同URL的数据ID,没有时为0
		/// </summary>
		public static int IsRepeat(string Url, int DirID)
		{
			// Returns the newest ID with the same URL in the directory, or 0 when there is none.
			object o = ExecuteSqlScalar("select max(ID) from DataTable where URL=@URL and DirectoryID=@DirectoryID", new string[] { "URL", "DirectoryID" }, new object[] { Url, DirID });
			return (o == null || o == DBNull.Value) ? 0 : Convert.ToInt32(o);
		}

		public static int DataCountInDir(int DirID)
		{
			return Convert.ToInt32(ExecuteSqlScalar("select count(*) from DataTable where DirectoryID=@DirectoryID", new string[] { "DirectoryID" }, new object[] { DirID }));
		}

		/// <summary>
		/// 删除数据及其标签关联
		/// </summary>
		public static void DeleteAllDataByIds(string Ids)
		{
			string[] names; object[] values;
			// One parameter set serves both deletes. Tag links are removed first so that none are
			// left pointing at deleted rows.
			string ins = IdList.ToParams(Ids, "ID", out names, out values);
			ExecuteSql("delete from DataTags where DataID in (" + ins + ")", names, values);
			ExecuteSql("delete from DataTable where ID in (" + ins + ")", names, values);
		}

		internal static void DeleteAllDataInDir(int DirID)
		{
			// Tag links must go before the rows, because the subquery finds them through those
			// rows.
			ExecuteSql("delete from DataTags where DataID in (select ID from DataTable where DirectoryID=@DirectoryID)", new string[] { "DirectoryID" }, new object[] { DirID });
			ExecuteSql("delete from DataTable where DirectoryID=@DirectoryID", new string[] { "DirectoryID" }, new object[] { DirID });
		}

		/// <summary>
		/// 把数据的标签设为Tags(以逗号或空格分隔)，返回0
		/// </summary>
		public static int AddTags(string Tags, int DataID)
		{
			// Existing links are cleared first, so Tags replaces the tag set rather than adding to
			// it; an empty Tags leaves none.
			ExecuteSql("delete from DataTags where DataID=@DataID", new string[] { "DataID" }, new object[] { DataID });
			// Splits on ASCII comma, full-width comma, space and semicolon, dropping empty parts.
			// For example, "a，b c" gives a, b and c.
			foreach (string tag in Tags.Split(new char[] { ',', '，', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				// The result of the Tags check is used as the tag's ID in the DataTags row.
				int tagID = CheckSaveInfo("Tags", new string[] { "Name" }, new object[] { tag }, 1, true);
				CheckSaveInfo("DataTags", new string[] { "DataID", "TagID" }, new object[] { DataID, tagID }, 2, true);
			}
			return 0;
		}

		/// <summary>
		/// 数据的标签，以逗号分隔
		/// </summary>
		public static string GetTagsByDataID(int DataID)
		{
			DataTable dt = GetTable("select Tags.Name from Tags inner join DataTags on Tags.ID=DataTags.TagID where DataTags.DataID=@DataID", new string[] { "DataID" }, new object[] { DataID });
			string tags = "";
			foreach (DataRow dr in dt.Rows)
				tags += (tags.Length > 0 ? "," : "") + dr[0].ToString();
			return tags;
		}

		/// <summary>
		/// 标签TagID下的全部数据(不分页)
		/// </summary>
		/// <param name="Fields">要返回的属性名，以','分隔，空为全部</param>
		/// <param name="OrderField">排序属性名，如TBCreateTime</param>
		/// <param name="OrderType">0为顺序，其它为倒序</param>
		public static DataTable GetAllDataByTagID(string Fields, string OrderField, int OrderType, int TagID)
		{
			return GetAllDataByTagID(Fields, OrderField, OrderType, TagID, "");
		}
		public static DataTable GetAllDataByTagID(string Fields, string OrderField, int OrderType, int TagID, string Keyword)
		{
			// Keyword is matched anywhere in Title through a parameter; an empty keyword gives
			// "%%", which matches any non-null title.
			string sql = "select " + ColumnsOf(Fields) + " from DataTable where ID in (select DataID from DataTags where TagID=@TagID) and Title like @Title";
			// An empty OrderField means no ordering. OrderType 0 sorts ascending; any other value
			// sorts descending.
			if (OrderField.Length > 0)
				sql += " order by " + ColumnsOf(OrderField) + (OrderType == 0 ? " asc" : " desc");
			return GetTable(sql, new string[] { "TagID", "Title" }, new object[] { TagID, "%" + Keyword + "%" });
		}

		/// <summary>
		/// 属性名(TBxxx)转为列名，只认本类的属性
		/// </summary>
		private static string ColumnsOf(string Fields)
		{
			if (Fields.Length == 0)
				return "*";
			string cols = "";
			foreach (string f in Fields.Split(','))
			{
				// Each name must be a public property of this class, or an exception names it. The
				// column is the name without its first two characters, so TBTitle becomes [Title].
				if (typeof(EntityDataTable).GetProperty(f) == null)
					throw new Exception("字段“" + f + "”不存在!");
				cols += (cols.Length > 0 ? "," : "") + "[" + f.Substring(2) + "]";
			}
			return cols;
		}

		/// <summary>
		/// 把任务结果(TaskData)中的数据存入文件夹，重复的URL不存；标签为结果的关键词加OtherTag
		/// </summary>
		/// <returns>消息号：1101存入成功，-1108全部重复</returns>
		public static int AddData(int DirID, string Ids, int ResourceID, string OtherTag, ShowMessageWraper MsgBox)
		{
			string[] names; object[] values;
			// Loads the selected task results.
			DataTable dt = GetTable("select * from TaskData where ID in (" + IdList.ToParams(Ids, "ID", out names, out values) + ")", names, values);
			int added = 0;
			foreach (DataRow dr in dt.Rows)
			{
				EntityDataTable data = new EntityDataTable();
				data.TBTitle = dr["Title"].ToString();
				data.TBURL = dr["Url"].ToString();
				data.TBAuthor = dr["Author"].ToString();
				data.TBSource = dr["Source"].ToString();
				data.TBSourceReleaseTime = dr["PubDate"].ToString();
				data.TBSourceFile = dr["SourceFile"].ToString();
				data.TBDesc = dr["Abstract"].ToString();
				data.TBContent = dr["Content"].ToString();
				data.TBResourceID = ResourceID;
				// PubDate maps to SourceReleaseTime and Abstract to Desc. Tags are the result's
				// keywords plus OtherTag; AddTags drops the empty parts a blank side leaves.
				if (data.SaveTo(DirID, dr["Keywords"].ToString() + "," + OtherTag))
					added++;
			}
			// Returns 1101 when at least one row was saved. It returns -1108 when none was,
			// including when Ids matched no rows.
			return added > 0 ? 1101 : -1108;
		}

		/// <summary>
		/// 把职位结果(Job)存入文件夹，JobInfo为从服务器取得的职位详细信息
		/// </summary>
		public static int AddJobData(int DirID, string Ids, int ResourceID, string JobInfo)
		{
			string[] names; object[] values;
			DataTable dt = GetTable("select * from Job where ID in (" + IdList.ToParams(Ids, "ID", out names, out values) + ")", names, values);
			int added = 0;
			foreach (DataRow dr in dt.Rows)
			{
				EntityDataTable data = new EntityDataTable();
				data.TBTitle = dr["Title"].ToString();
				data.TBURL = dr["URL"].ToString();
				data.TBSource = dr["Company"].ToString();
				data.TBSourceReleaseTime = dr["PubDate"].ToString();
				// The company goes into Source, and every job gets the same JobInfo text as
				// content, with null becoming empty.
				data.TBContent = JobInfo == null ? "" : JobInfo;
				data.TBResourceID = ResourceID;
				// Jobs are saved with no tags.
				if (data.SaveTo(DirID, ""))
					added++;
			}
			return added > 0 ? 1101 : -1108;
		}

		/// <summary>
		/// 存入文件夹并设标签；文件夹中已有同一网址的数据时不存，返回false
		/// </summary>
		public bool SaveTo(int DirID, string Tags)
		{
			// Items without a URL are never treated as duplicates.
			if (m_URL.Length > 0 && IsRepeat(m_URL, DirID) > 0)
				return false;
			m_DirectoryID = DirID;
			// TBBrowseTimes is not in the list, so it is not written by this insert.
			AddEntity("TBTitle,TBURL,TBAuthor,TBSource,TBSourceReleaseTime,TBImage,TBSourceFile,TBDirectoryID,TBDesc,TBContent,TBResourceID,TBTagType,TBCreateTime");
			// The new row's ID is taken as the largest ID in the table right after the insert.
			AddTags(Tags, Convert.ToInt32(ExecuteSqlScalar("select max(ID) from DataTable", null, null)));
			return true;
		}
	}
}
