using System;
using System.Data;
using System.IO;
using SYRAVIO.GeneralBase.DBAccess;
using Xunit;

namespace SYRAVIO.Tests.GeneralBase
{
	/// <summary>
	/// The Access databases (DBOperator types 1 and 2) on the Jet stand-in: an SQLite file made from the .sql beside it.
	/// </summary>
	public class JetDatabaseTests : IDisposable
	{
		private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "jet-" + Guid.NewGuid().ToString("N"));

		public JetDatabaseTests()
		{
			Directory.CreateDirectory(m_Dir);
		}

		public void Dispose()
		{
			Directory.Delete(m_Dir, true);
		}

		// The path is built as Schedule.cs builds it: folder + "\\name.mdb".
		private string MdbPath { get { return m_Dir + "\\lib.mdb"; } }

		[Theory]
		[InlineData(DBOperator.enuDBOType.MT_MDB)]
		[InlineData(DBOperator.enuDBOType.MTI_MDB)]
		public void RowsAreAddedReadCountedChangedAndDeletedInDatabaseMadeFromSchema(int type)
		{
			File.WriteAllText(Path.Combine(m_Dir, "lib.sql"),
				"create table Directory(ID INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, ParentID INT, [Desc] TEXT, Charge BIT, AddTime DATETIME);\n" +
				"insert into Directory(Name, ParentID, [Desc], Charge) values('根目录', 0, '', 0);\n");
			DBOperator dbo = DBOperator.CreateInstance(type, MdbPath);
			DBTable table = new DBTable(dbo, "Directory");
			DateTime added = new DateTime(2024, 5, 6, 7, 8, 9);

			Assert.Equal(1, dbo.InsertInfo("Directory", new string[] { "Name", "ParentID", "Charge", "AddTime" }, new object[] { "资料", 1, true, added }));
			table.InsertData(new string[] { "Name", "ParentID", "Desc" }, new object[] { "邮件", 1, "说明" });
			Assert.True(File.Exists(Path.Combine(m_Dir, "lib.mdb")));

			// Named as EntityBaseIDName names it ("@Name"); Jet binds by position, and an @ inside quotes is no parameter.
			DataTable dt = dbo.ExecuteSqlToDataTable("select * from [Directory] where [Name]=@Name and [Name]<>'a@b'", new string[] { "@Name" }, new object[] { "资料" });
			Assert.Equal(2, dt.Rows[0]["ID"]);
			Assert.Equal(true, dt.Rows[0]["Charge"]);
			Assert.Equal(added, dt.Rows[0]["AddTime"]);
			Assert.Equal(2, dbo.SelectCount("Directory", "ParentID=1"));
			Assert.Equal(3, table.QueryData().Rows.Count);

			DataSet ds = new DataSet();
			ds.Tables.Add("page");
			dbo.ExecuteSqlAddToDataSet(ds, "page", "select Name from Directory order by ID", null, null, 1, 1);
			dbo.ExecuteSqlAddToDataSet(ds, "page", "select Name from Directory order by ID", null, null, 2, 5);
			Assert.Equal(new object[] { "资料", "邮件" }, new object[] { ds.Tables["page"].Rows[0][0], ds.Tables["page"].Rows[1][0] });

			// The form of EntityBase.ModifyEntity: the key comes last as @ID.
			dbo.ExecuteSql("update [Directory] set [Name]=@TBName,[ParentID]=@TBParentID where [ID]=@ID", new string[] { "TBName", "TBParentID", "ID" }, new object[] { "新名", 2, 3 });
			Assert.Equal("新名", dbo.ExecuteSqlScalar("select Name from Directory where ParentID=2"));
			// a statement that fails leaves the database usable
			Assert.ThrowsAny<Exception>(() => dbo.ExecuteSql("insert into Nowhere(Name) values('a')"));
			Assert.Equal(3, table.GetCount(null));

			table.DeleteData("ParentID>0");
			Assert.Equal(1, table.GetCount(null));
			table.DeleteData(null);
			Assert.False(table.CheckExist(null));
			// nothing found: an empty name, a maximum of 0
			Assert.Equal("", table.GetSqlString("Name", null));
			Assert.Equal(0, table.GetSqlScalar("max(ParentID)", null));
			dbo.CloseConnection();
		}

		[Fact]
		public void MissingDatabaseWithoutSchemaIsNotFoundAndNothingIsMade()
		{
			DBOperator dbo = DBOperator.CreateInstance(DBOperator.enuDBOType.MT_MDB, MdbPath);
			Assert.Throws<FileNotFoundException>(() => dbo.ExecuteSqlScalar("select count(*) from Directory"));
			Assert.Empty(Directory.GetFiles(m_Dir));
		}
	}
}
