using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using System.Windows.Forms;
using Xunit;

namespace SYRAVIO.Tests.Library
{
	/// <summary>
	/// Each fact hands this type and the name of a public static scenario below to
	/// ProgramFolder.Run; the scenario holds the steps and the asserts.
	/// </summary>
	public class FolderTests
	{
		[Fact] public void AddFolder() { ProgramFolder.Run(typeof(FolderTests), nameof(Add)); }
		[Fact] public void RenameFolder() { ProgramFolder.Run(typeof(FolderTests), nameof(Rename)); }
		[Fact] public void DeleteFolder() { ProgramFolder.Run(typeof(FolderTests), nameof(Delete)); }
		[Fact] public void MoveFolder() { ProgramFolder.Run(typeof(FolderTests), nameof(Move)); }
		[Fact] public void MergeFolder() { ProgramFolder.Run(typeof(FolderTests), nameof(Merge)); }
		[Fact] public void FolderRefusals() { ProgramFolder.Run(typeof(FolderTests), nameof(Refusals)); }

		public static void Add()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			// An empty result means no message box came up while the folder was added.
			Assert.Empty(Common.Library.AddFolder(frm, tree.Nodes[0], "行业新闻"));
			TreeNode node = Common.Library.Find(tree, "行业新闻");
			Assert.Same(tree.Nodes[0], node.Parent);
			// The folder is reloaded by id, so the asserts check the stored row rather than the
			// object kept in the node's Tag.
			EntityDirectory saved = new EntityDirectory(((EntityDirectory)node.Tag).TBID);
			Assert.Equal("行业新闻", saved.TBName);
			// A folder made under the root node is stored with parent id 0, the id that
			// GetChildDirID(0) lists in Delete.
			Assert.Equal(0, saved.TBParentID);
		}

		public static void Rename()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "草稿");
			tree.SelectedNode = Common.Library.Find(tree, "草稿");
			// The rename dialog must open already holding the current name before the new one is
			// typed.
			Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.ResourceTypeModify),
				dlg => { Assert.Equal("草稿", dlg.Controls.Find("textBox1", true)[0].Text); Dialogs.SetText(dlg, "textBox1", "定稿"); Dialogs.Click(dlg, "picOK"); });
			TreeNode node = Common.Library.Find(tree, "定稿");
			Assert.Equal("定稿", new EntityDirectory(((EntityDirectory)node.Tag).TBID).TBName);
			Assert.Null(Common.Library.Find(tree, "草稿"));
		}

		public static void Delete()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "旧资料");
			// its subfolder, with a tagged record, goes with it
			Common.Library.AddFolder(frm, Common.Library.Find(tree, "旧资料"), "子目录");
			int record = Common.Library.AddData(((EntityDirectory)Common.Library.Find(tree, "子目录").Tag).TBID, "子");
			EntityDataTable.AddTags("旧", record);
			TreeNode node = Common.Library.Find(tree, "旧资料");
			int id = ((EntityDirectory)node.Tag).TBID;
			tree.SelectedNode = node;
			// Order matters: first the confirmation, then the success message.
			Assert.Equal(new[] { "删除目录会同时删除其中的所有信息，确定要删除吗？", "目录删除成功！" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.ResourceTypeDelete)));
			Assert.Null(Common.Library.Find(tree, "旧资料"));
			Assert.DoesNotContain(id, EntityDirectory.GetChildDirID(0).ToArray());
			// The record sat in the subfolder, so its row and its tag rows must both be gone.
			Assert.Equal(0, Schedule.DBOData.SelectCount("DataTable", "ID=" + record));
			Assert.Equal(0, Schedule.DBOData.SelectCount("DataTags", "DataID=" + record));
		}

		public static void Move()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "甲");
			Common.Library.AddFolder(frm, tree.Nodes[0], "乙");
			tree.SelectedNode = Common.Library.Find(tree, "乙");
			// Moving is driven by the ResourceExportAll command, with the target folder picked by
			// name in the folder dialog.
			Assert.Empty(Common.Library.SelectDir(frm, MenuID.ResourceExportAll, "甲"));
			// the tree is rebuilt from the database: 乙 now under 甲
			Assert.Equal("甲", Common.Library.Find(tree, "乙").Parent.Text);
		}

		public static void Merge()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "甲");
			Common.Library.AddFolder(frm, tree.Nodes[0], "乙");
			int from = ((EntityDirectory)Common.Library.Find(tree, "乙").Tag).TBID, to = ((EntityDirectory)Common.Library.Find(tree, "甲").Tag).TBID;
			// The second record's title comes from the count taken before it is added, so 乙 gets
			// page0 and page1 and 甲 gets same. The next line gives 乙 a second same, making 3 in 乙
			// and 1 in 甲.
			foreach (int dir in new[] { from, from, to })
				Common.Library.AddData(dir, dir == to ? "same" : "page" + EntityDataTable.DataCountInDir(dir));
			Common.Library.AddData(from, "same");
			tree.SelectedNode = Common.Library.Find(tree, "乙");
			// Every record leaves 乙, but the duplicate same is not added to 甲: 1 + 3 - 1 = 3.
			Assert.Empty(Common.Library.SelectDir(frm, MenuID.ResourceExportNoRepeat, "甲"));
			Assert.Equal(0, EntityDataTable.DataCountInDir(from));
			// the record whose address 甲 already has is not taken twice
			Assert.Equal(3, EntityDataTable.DataCountInDir(to));
		}

		public static void Refusals()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "甲");
			// an empty name, then a name its parent already has: the dialog stays open until cancelled
			tree.SelectedNode = tree.Nodes[0];
			// Three handlers but only two messages, because cancelling raises none.
			Assert.Equal(new[] { "请输入目录名称！", "目录“甲”已经存在！" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.ResourceTypeAdd),
				dlg => { Dialogs.SetText(dlg, "textBox1", ""); Dialogs.Click(dlg, "picOK"); },
				dlg => { Dialogs.SetText(dlg, "textBox1", "甲"); Dialogs.Click(dlg, "picOK"); },
				dlg => Dialogs.Click(dlg, "picCancel")));
			// Only 甲 remains under the root, so neither refused name was stored.
			Assert.Single(tree.Nodes[0].Nodes);
			// a folder cannot be moved into its own subfolder
			Common.Library.AddFolder(frm, Common.Library.Find(tree, "甲"), "乙");
			tree.SelectedNode = Common.Library.Find(tree, "甲");
			// Picking 乙, a subfolder of 甲, is refused and the dialog stays open until it is
			// cancelled.
			Assert.Equal(new[] { "不能选择当前目录或它的子目录！" }, Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.ResourceExportAll),
				dlg => { TreeView dirs = (TreeView)dlg.Controls.Find("treeViewDir", true)[0]; dirs.SelectedNode = Common.Library.Find(dirs, "乙"); Dialogs.Click(dlg, "picOK"); },
				dlg => Dialogs.Click(dlg, "picCancel")));
			// After the refusal and the cancel, 乙 is still under 甲.
			Assert.Equal("甲", Common.Library.Find(tree, "乙").Parent.Text);
		}
	}
}
