/*
 * Maps rows of the Directory table to folder objects arranged in a tree by parent ID. Beyond
 * loading and saving, it gives the folder operations the program calls: recursive deletion,
 * listing direct children and merging one folder's data into another. SetEntity fills the
 * description and tag type after the base class has filled ID, name and parent, and Update writes
 * those same four columns back. Deletion walks down through GetChildDirID and clears each folder's
 * data before its own row is removed.
 */
using System;
using System.Collections;
using System.Data;
using SYRAVIO.GeneralBase;
using SYRAVIO.VALBETOR.UI;

namespace SYRAVIO.VALBETOR.DataManage.Entity
{
	/// <summary>
	/// 数据文件夹，表Directory(ID,Name,ParentID,Desc,TagType)
	/// </summary>
	public class EntityDirectory : EntityBaseIDParent
	{
		private string m_Desc = "";
		private int m_TagType = 0;

		public EntityDirectory() : base() { }
		public EntityDirectory(int ID) : base(ID) { }

		protected override EntityBaseID NewObject { get { return new EntityDirectory(); } }
		protected override bool SetEntity(DataRow dr)
		{
			if (!base.SetEntity(dr))
				return false;
			m_Desc = dr["Desc"].ToString();
			// A NULL TagType is read as 0, the plain folder kind, rather than failing the
			// conversion.
			m_TagType = dr["TagType"] == DBNull.Value ? 0 : Convert.ToInt32(dr["TagType"]);
			return true;
		}

		public string TBDesc
		{
			get { return m_Desc; }
			set { m_Desc = value; }
		}
		/// <summary>
		/// 1为标签态的文件夹
		/// </summary>
		public int TBTagType
		{
			get { return m_TagType; }
			set { m_TagType = value; }
		}
		public override string ToolTipText
		{
			get { return m_Desc; }
		}

		/// <summary>
		/// 新建时插入并取得ID,否则更新名称、描述与父文件夹
		/// </summary>
		public void Update()
		{
			// Fields and values are matched by position. The update branch reuses this values
			// array against the TB property names, so both name lists must keep the same order.
			string[] fields = { "Name", "Desc", "ParentID", "TagType" };
			object[] values = { m_Name, m_Desc, m_ParentID, m_TagType };
			if (IsNew)
			{
				EntityBase.DBO.InsertInfo(TableName, fields, values);
				// The new folder's ID is taken as the largest ID in the table, read right after
				// the insert.
				m_ID = Convert.ToInt32(ExecuteSqlScalar("select max(ID) from " + TableName, null, null));
			}
			else
				UpdateInfo(new string[] { "TBName", "TBDesc", "TBParentID", "TBTagType" }, values);
		}

		/// <summary>
		/// 删除文件夹及其所有下级文件夹和其中的数据
		/// </summary>
		public new int DeleteEntity(string objKey)
		{
			// Subfolders are deleted first, depth first, so every level's data and rows go before
			// the parent's. A folder with no children goes straight to clearing its own data.
			foreach (int id in GetChildDirID(m_ID))
				new EntityDirectory(id).DeleteEntity(objKey);
			EntityDataTable.DeleteAllDataInDir(m_ID);
			return base.DeleteEntity(objKey);
		}

		/// <summary>
		/// 直接下级文件夹的ID
		/// </summary>
		public static ArrayList GetChildDirID(int DirID)
		{
			ArrayList ids = new ArrayList();
			DataTable dt = GetTable("select ID from Directory where ParentID=@ParentID", new string[] { "ParentID" }, new object[] { DirID });
			foreach (DataRow dr in dt.Rows)
				ids.Add(Convert.ToInt32(dr["ID"]));
			return ids;
		}

		/// <summary>
		/// 合并文件夹：把FromID中的数据移到ToID中，ToID中已有相同URL的数据不再移入而被删除
		/// </summary>
		public static void UniteDir(int FromID, int ToID, ShowMessageWraper MsgBox)
		{
			// Merging a folder into itself returns at once with nothing moved or deleted.
			if (FromID == ToID)
				return;
			DataTable dt = GetTable("select ID,URL from DataTable where DirectoryID=@DirectoryID", new string[] { "DirectoryID" }, new object[] { FromID });
			foreach (DataRow dr in dt.Rows)
			{
				int id = Convert.ToInt32(dr["ID"]);
				// A row whose URL already exists in the target folder is deleted; every other row
				// only has its DirectoryID changed. For example, merging folder 3 into 5 removes
				// the rows of 3 whose URL is already in 5 and moves the rest.
				if (EntityDataTable.IsRepeat(dr["URL"].ToString(), ToID) > 0)
					EntityDataTable.DeleteAllDataByIds(id.ToString());
				else
					ExecuteSql("update DataTable set DirectoryID=@DirectoryID where ID=@ID", new string[] { "DirectoryID", "ID" }, new object[] { ToID, id });
			}
		}
	}
}
