using System;
using System.Collections;
using System.Data;
using SYRAVIO.VALBETOR.DataManage.DBTEntity;
using SYRAVIO.VALBETOR.DataManage.Entity;
using Xunit;

namespace SYRAVIO.Tests.DataManage
{
	/// <summary>
	/// Folders and library records, as the main window and the folder dialog use them.
	/// </summary>
	[Collection("Database")]
	public class LibraryTests : LibraryDatabase
	{
		private static EntityDirectory NewDir(string Name, int ParentID)
		{
			EntityDirectory dir = new EntityDirectory();
			dir.TBName = Name;
			dir.TBParentID = ParentID;
			dir.Update();
			return dir;
		}

		// As meldeza_data_go_addinfo does, then the tags.
		private int AddRecord(int DirID, string Title, string Url, string Tags)
		{
			EntityDataTable data = new EntityDataTable();
			data.TBTitle = Title;
			data.TBURL = Url;
			data.TBDirectoryID = DirID;
			data.TBResourceID = -19;
			data.AddEntity("TBTitle,TBURL,TBAuthor,TBSource,TBSourceReleaseTime,TBImage,TBSourceFile,TBDirectoryID,TBDesc,TBContent,TBResourceID");
			int id = new InfoDataBase(m_DBO).DBTDataTable.QueryDataID(DirID, Title, Url);
			EntityDataTable.AddTags(Tags, id);
			return id;
		}
		[Fact]
		public void FoldersKeepChildrenPathMergeAndDeleteWithTheirData()
		{
			EntityDirectory a = NewDir("甲", 0), b = NewDir("乙", a.TBID), c = NewDir("丙", 0);
			Assert.Equal(new ArrayList { a.TBID, c.TBID }, EntityDirectory.GetChildDirID(0));
			Assert.Equal(@"我的资料库\甲\乙", new EntityDirectory(b.TBID).Path);
			Assert.True(new EntityDirectory(c.TBID) { TBName = "丙" }.IsExistOtherNameInParent("甲"));

			AddRecord(a.TBID, "一", "http://127.0.0.1/1", "x");
			AddRecord(a.TBID, "二", "http://127.0.0.1/2", "");
			AddRecord(c.TBID, "一", "http://127.0.0.1/1", "");
			EntityDirectory.UniteDir(a.TBID, c.TBID, null);
			Assert.Equal(0, EntityDataTable.DataCountInDir(a.TBID));
			Assert.Equal(2, EntityDataTable.DataCountInDir(c.TBID));

			int inB = AddRecord(b.TBID, "三", "http://127.0.0.1/3", "y");
			Assert.Equal(1202, new EntityDirectory(a.TBID).DeleteEntity("TBID"));
			Assert.Equal(new ArrayList { c.TBID }, EntityDirectory.GetChildDirID(0));
			Assert.Equal(0, m_DBO.SelectCount("DataTable", "ID=" + inB));
			Assert.Equal(0, m_DBO.SelectCount("DataTags", "DataID=" + inB));
		}

		[Fact]
		public void RecordsAreFoundByUrlTaggedCountedPagedAndDeleted()
		{
			EntityDirectory dir = NewDir("资料", 0);
			InfoDataBase db = new InfoDataBase(m_DBO);
			int first = AddRecord(dir.TBID, "新闻一", "http://127.0.0.1/a", "经济,市场");
			int second = AddRecord(dir.TBID, "新闻二", "http://127.0.0.1/b", "经济 科技");
			AddRecord(NewDir("别处", 0).TBID, "新闻三", "http://127.0.0.1/c", "经济");

			Assert.True(db.DBTDataTable.IsExistData(dir.TBID, "新闻一", "http://127.0.0.1/a"));
			Assert.False(db.DBTDataTable.IsExistData(dir.TBID, "新闻一", "http://127.0.0.1/b"));
			Assert.Equal(first, EntityDataTable.IsRepeat("http://127.0.0.1/a", dir.TBID));
			Assert.Equal(0, EntityDataTable.IsRepeat("http://127.0.0.1/c", dir.TBID));

			Hashtable sums = new Hashtable();
			foreach (EntityTags tag in EntityTags.GetEntityTagsByDirID(dir.TBID))
				sums[tag.TBName] = tag.Sum;
			Assert.Equal(3, sums.Count);
			Assert.Equal(2, sums["经济"]);

			int economy = Convert.ToInt32(m_DBO.ExecuteSqlScalar("select ID from Tags where Name='经济'"));
			Assert.Equal(3, EntityDataTable.GetAllDataByTagID("", "TBTitle", 1, economy).Rows.Count);
			DataTable page = EntityDataTable.GetAllDataByTagID("TBTitle", "TBTitle", 1, economy, "二");
			Assert.Equal("新闻二", page.Rows[0]["Title"]);

			// The folder page as treeViewDataClass_AfterSelect asks for it, one record per page.
			int count = 0;
			DataTable dt = new EntityDataTable().GetAllEntityByValues(new object[] { dir.TBID }, new string[] { "TBDirectoryID" }, new string[] { "=" }, "", new string[] { "TBCreateTime" }, new string[] { "1" }, 2, 1, ref count);
			Assert.Equal(2, count);
			Assert.Single(dt.Rows);

			int uploaded;
			db.DBTDataTable.UpdateUploadStatus(first.ToString());
			Assert.Equal(2, db.DBTDataTable.GetUploadData(first + "," + second, out uploaded).Rows.Count);
			Assert.Equal(1, uploaded);

			EntityDataTable.DeleteAllDataByIds(first + "," + second);
			Assert.Equal(0, EntityDataTable.DataCountInDir(dir.TBID));
			Assert.Empty(EntityTags.GetEntityTagsByDirID(dir.TBID));
		}
	}
}
