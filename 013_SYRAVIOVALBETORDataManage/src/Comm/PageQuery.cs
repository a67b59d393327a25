/*
 * Runs read-only SQL for the tags and folders that page generation needs, through static helpers
 * inherited from EntityBaseID.
 */
using System;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Comm
{
	/// <summary>
	/// 生成页面时要读的资料库数据(标签、文件夹)，经EntityBase的数据访问对象读取
	/// </summary>
	internal class PageQuery : EntityBaseID
	{
		/// <summary>
		/// Private, because every member is static and no instance is needed.
		/// </summary>
		private PageQuery() : base("Tags") { }

		/// <summary>
		/// 全部标签及其使用的数据条数(列ID,Name,Sum)，按名称排序
		/// </summary>
		public static DataTable AllTags()
		{
			// The left join keeps tags that have no data; counting the nullable DataTags.ID gives
			// those tags a Sum of 0.
			return GetTable("select Tags.ID as ID, Tags.Name as Name, count(DataTags.ID) as Sum from Tags left join DataTags on Tags.ID=DataTags.TagID"
				+ " group by Tags.ID, Tags.Name order by Tags.Name", null, null);
		}

		/// <summary>
		/// 一条数据的标签(列ID,Name)
		/// </summary>
		public static DataTable TagsOfData(int DataID)
		{
			// DataID is passed as a query parameter rather than written into the SQL text.
			return GetTable("select Tags.ID as ID, Tags.Name as Name from Tags inner join DataTags on Tags.ID=DataTags.TagID where DataTags.DataID=@DataID order by Tags.Name",
				new string[] { "DataID" }, new object[] { DataID });
		}

		/// <summary>
		/// 标签名，没有该标签时为空字符串
		/// </summary>
		public static string TagName(int TagID)
		{
			object name = ExecuteSqlScalar("select Name from Tags where ID=@ID", new string[] { "ID" }, new object[] { TagID });
			// Both a missing row and a NULL name return "".
			return (name == null || name == DBNull.Value) ? "" : name.ToString();
		}

		/// <summary>
		/// 全部文件夹(列ID,Name,ParentID)，按ID排序
		/// </summary>
		public static DataTable AllDirectories()
		{
			return GetTable("select ID, Name, ParentID from Directory order by ID", null, null);
		}
	}
}
