using System;
using System.Data;
using SYRAVIO.GeneralBase;
using SYRAVIO.Tests.DataManage;
using Xunit;

namespace SYRAVIO.Tests.GeneralBase
{
	/// <summary>
	/// EntityBase's queries and deletes by property values, on the library's Directory table.
	/// </summary>
	[Collection("Database")]
	public class EntityBaseTests : LibraryDatabase
	{
		/// <summary>
		/// Named as the library's entity, so its table is Directory; opens the delete by a list of keys.
		/// </summary>
		private class EntityDirectory : VALBETOR.DataManage.Entity.EntityDirectory
		{
			public void Delete(string Ids) { DeleteEntity("TBID", Ids); }
		}

		[Fact]
		public void RowsAreMatchedCountedAndDeletedByTheValuesGiven()
		{
			foreach (string name in new[] { "甲", "乙", "丙" })
				m_DBO.InsertInfo("Directory", new[] { "Name", "ParentID" }, new object[] { name, 7 });
			EntityDirectory dir = new EntityDirectory();
			int count;
			// the field returned is also the condition: the count is still of the rows
			dir.GetAllEntityByValues(new object[] { 7 }, new[] { "TBParentID" }, new[] { "=" }, "TBParentID", null, null, 0, 0, out count);
			Assert.Equal(3, count);
			// an "in" list matches each of its items
			DataTable dt = dir.GetAllEntityByValues(new object[] { "甲,丙" }, new[] { "TBName" }, new[] { "in" }, "TBName", null, null, 0, 0, out count);
			Assert.Equal(2, dt.Rows.Count);

			// deleting by a list of keys deletes those rows only
			int first = Convert.ToInt32(m_DBO.ExecuteSqlScalar("select min(ID) from Directory where ParentID=7"));
			dir.Delete(first + "," + (first + 1));
			Assert.Equal(1, m_DBO.SelectCount("Directory", "ParentID=7"));
			Assert.Equal(1, m_DBO.SelectCount("Directory", "ID=0"));
			// a deleted folder has no name
			Assert.Equal("", EntityBaseIDName.GetNameByID("Directory", first));
		}
	}
}
