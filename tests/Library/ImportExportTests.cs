using System.IO;
using System.Linq;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Library
{
	public class ImportExportTests
	{
		[Fact] public void FolderStructureIsExportedAndImported() { ProgramFolder.Run(typeof(ImportExportTests), nameof(Structure)); }
		[Fact] public void FolderDataIsExportedAndImported() { ProgramFolder.Run(typeof(ImportExportTests), nameof(Data)); }
		[Fact] public void SelectedRecordsAreExported() { ProgramFolder.Run(typeof(ImportExportTests), nameof(Selected)); }
		[Fact] public void ImportOfAFileOfAnotherFormatIsRefused() { ProgramFolder.Run(typeof(ImportExportTests), nameof(WrongFormat)); }

		/// <summary>
		/// Runs an import or export command: the file chosen in the dialog, OK, the work to its end.
		/// </summary>
		static string[] Work(MainForm frm, int command, string file)
		{
			return Dialogs.Run(() => frm.ExecuteCommand(command),
				dlg => { Dialogs.SetText(dlg, "textBox1", file); Dialogs.Click(dlg, "picOK"); }).ToArray();
		}

		static int Folder(TreeView tree, string name)
		{
			return ((EntityDirectory)Common.Library.Find(tree, name).Tag).TBID;
		}

		/// <summary>
		/// The content is always the title plus 的内容, which Data checks after the round trip.
		/// </summary>
		static void AddData(int dir, string title, string tags)
		{
			EntityDataTable.AddTags(tags, Common.Library.AddData(dir, title, title + "的内容"));
		}

		public static void Structure()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "行业");
			Common.Library.AddFolder(frm, Common.Library.Find(tree, "行业"), "钢铁");
			Common.Library.AddFolder(frm, tree.Nodes[0], "备份");
			string file = Path.Combine(Application.StartupPath, "dirs.xml");
			tree.SelectedNode = Common.Library.Find(tree, "行业");
			// The ResourceUpload command writes the selected folder and its subfolders to the
			// file.
			Assert.Empty(Work(frm, (int)MenuID.ResourceUpload, file));
			Assert.Contains("钢铁", File.ReadAllText(file));

			tree.SelectedNode = Common.Library.Find(tree, "备份");
			// Importing the same file into 备份 must rebuild both levels below it.
			Assert.Empty(Work(frm, (int)MenuID.ResourceImport, file));
			// the tree is rebuilt: 备份 holds a copy of 行业 with its subfolder
			TreeNode copy = Common.Library.Find(tree, "备份").Nodes.Cast<TreeNode>().Single();
			Assert.Equal("行业", copy.Text);
			Assert.Equal("钢铁", copy.Nodes.Cast<TreeNode>().Single().Text);
		}

		public static void Data()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "行业");
			Common.Library.AddFolder(frm, tree.Nodes[0], "备份");
			AddData(Folder(tree, "行业"), "钢铁价格", "钢铁,价格");
			AddData(Folder(tree, "行业"), "粮食价格", "粮食");
			string file = Path.Combine(Application.StartupPath, "data.xml");
			tree.SelectedNode = Common.Library.Find(tree, "行业");
			// The ResourceClear command writes the records of the selected folder to the file, and
			// the ResourceDeleteNoRepeat command below reads them back.
			Assert.Empty(Work(frm, (int)MenuID.ResourceClear, file));

			tree.SelectedNode = Common.Library.Find(tree, "备份");
			Assert.Empty(Work(frm, (int)MenuID.ResourceDeleteNoRepeat, file));
			// IsRepeat looks up the copy by the address that AddData gives from the title, within
			// 备份 only.
			int copy = EntityDataTable.IsRepeat("http://127.0.0.1/钢铁价格", Folder(tree, "备份"));
			Assert.Equal("钢铁价格的内容", new EntityDataTable(copy).TBContent);
			// Tags may come back split by commas or spaces and in any order, so empty pieces are
			// dropped and the rest sorted before comparing.
			Assert.Equal(new[] { "价格", "钢铁" }, EntityDataTable.GetTagsByDataID(copy).Split(',', ' ').Where(t => t.Length > 0).OrderBy(t => t));
			Assert.Equal(2, EntityDataTable.DataCountInDir(Folder(tree, "备份")));
		}

		public static void Selected()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			Common.Library.AddFolder(frm, tree.Nodes[0], "行业");
			AddData(Folder(tree, "行业"), "钢铁价格", "钢铁");
			AddData(Folder(tree, "行业"), "粮食价格", "粮食");
			// The root is selected first because setting the same node again raises no selection
			// change, and the folder's page would not reload with the new records.
			tree.SelectedNode = tree.Nodes[0];
			tree.SelectedNode = Common.Library.Find(tree, "行业");
			int id = EntityDataTable.IsRepeat("http://127.0.0.1/粮食价格", Folder(tree, "行业"));
			string file = Path.Combine(Application.StartupPath, "one.xml");
			// The output link carries one record id, so only that record may appear in the file.
			Assert.Empty(Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_output=" + id),
				dlg => { Dialogs.SetText(dlg, "textBox1", file); Dialogs.Click(dlg, "picOK"); }));
			string written = File.ReadAllText(file);
			Assert.Contains("粮食价格", written);
			Assert.DoesNotContain("钢铁价格", written);
		}

		public static void WrongFormat()
		{
			MainForm frm = MainWindow.Open();
			TreeView tree = Common.Library.Show(frm);
			string file = Path.Combine(Application.StartupPath, "dirs.xml");
			// A file whose root is a data list instead of a folder structure must be refused,
			// leaving the root with no folders.
			File.WriteAllText(file, "<DataList/>");
			tree.SelectedNode = tree.Nodes[0];
			Assert.Equal(new[] { "文件格式不正确，无法导入！" }, Work(frm, (int)MenuID.ResourceImport, file));
			Assert.Empty(tree.Nodes[0].Nodes);
		}
	}
}
