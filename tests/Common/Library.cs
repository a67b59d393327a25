using System.Linq;
using System.Windows.Forms;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// The library side of the main window: its folder tree, and a folder made by the add command.
	/// </summary>
	public static class Library
	{
		/// <summary>
		/// Switches the left panel to the library, as its tab does, and returns the folder tree.
		/// </summary>
		public static TreeView Show(MainForm frm)
		{
			frm.TabChanged(1);
			return ProgramFolder.Field<TreeView>(frm, "treeViewDataClass");
		}

		public static TreeNode Find(TreeView tree, string text)
		{
			return Find(tree.Nodes, text);
		}

		static TreeNode Find(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode node in nodes)
			{
				TreeNode found = node.Text == text ? node : Find(node.Nodes, text);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// A record put straight into a folder, as an import would: the title, the address
		/// http://127.0.0.1/&lt;title&gt; and the content if given; returns its id.
		/// </summary>
		public static int AddData(int dir, string title, string content = null)
		{
			EntityDataTable data = new EntityDataTable();
			data.TBDirectoryID = dir;
			data.TBTitle = title;
			data.TBURL = "http://127.0.0.1/" + title;
			data.TBContent = content;
			data.AddEntity("TBTitle,TBURL,TBDirectoryID,TBContent");
			return EntityDataTable.IsRepeat(data.TBURL, dir);
		}

		/// <summary>
		/// Adds a folder under the node through the folder dialog; returns the messages shown.
		/// </summary>
		public static string[] AddFolder(MainForm frm, TreeNode parent, string name)
		{
			parent.TreeView.SelectedNode = parent;
			return Dialogs.Run(() => frm.ExecuteCommand((int)MenuID.ResourceTypeAdd),
				dlg => { Dialogs.SetText(dlg, "textBox1", name); Dialogs.Click(dlg, "picOK"); }).ToArray();
		}

		/// <summary>
		/// Runs move (1) or merge (2) of the selected folder, choosing the target in the dialog.
		/// </summary>
		public static string[] SelectDir(MainForm frm, MenuID command, string target)
		{
			return Dialogs.Run(() => frm.ExecuteCommand((int)command), dlg =>
			{
				TreeView dirs = (TreeView)dlg.Controls.Find("treeViewDir", true)[0];
				dirs.SelectedNode = Find(dirs, target);
				Dialogs.Click(dlg, "picOK");
			}).ToArray();
		}
	}
}
