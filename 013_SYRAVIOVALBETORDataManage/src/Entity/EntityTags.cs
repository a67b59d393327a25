/*
 * Reads the tags used by a folder's data, each with a usage count. Tag objects are built only from
 * the grouped query, because SetEntity requires a Sum column that the query computes.
 */
using System;
using System.Collections;
using System.Data;
using SYRAVIO.GeneralBase;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 标签，表Tags(ID,Name)；Sum为所在文件夹中使用该标签的数据条数
	/// </summary>
	public class EntityTags : EntityBaseIDName
	{
		private int m_Sum = 0;

		public EntityTags() : base() { }

		protected override bool SetEntity(DataRow dr)
		{
			if (!base.SetEntity(dr))
				return false;
			m_Sum = Convert.ToInt32(dr["Sum"]);
			return true;
		}

		public int Sum
		{
			get { return m_Sum; }
		}

		/// <summary>
		/// 文件夹中数据所用的全部标签(带使用次数)
		/// </summary>
		public static IEnumerable GetEntityTagsByDirID(int DirID)
		{
			// Each DataTags link from a data row in the folder counts once, so a tag used by three
			// rows gets Sum 3. Tags unused in the folder do not appear, and the list is sorted by
			// name.
			DataTable dt = GetTable("select Tags.ID as ID, Tags.Name as Name, count(*) as Sum from (Tags inner join DataTags on Tags.ID=DataTags.TagID) inner join DataTable on DataTable.ID=DataTags.DataID" +
				" where DataTable.DirectoryID=@DirectoryID group by Tags.ID, Tags.Name order by Tags.Name", new string[] { "DirectoryID" }, new object[] { DirID });
			ArrayList tags = new ArrayList();
			foreach (DataRow dr in dt.Rows)
			{
				EntityTags tag = new EntityTags();
				tag.SetEntity(dr);
				tags.Add(tag);
			}
			return tags;
		}
	}
}
