using System.Linq;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Library
{
	public class RecordTests
	{
		[Fact] public void AddRecordOnTheAddPage() { ProgramFolder.Run(typeof(RecordTests), nameof(Add)); }

		/// <summary>
		/// A folder 资料 with a record added on the add page, the folder's page shown.
		/// </summary>
		static int AddRecord(MainForm frm, string title, string tags)
		{
			TreeView tree = Common.Library.Show(frm);
			if (Common.Library.Find(tree, "资料") == null)
				Common.Library.AddFolder(frm, tree.Nodes[0], "资料");
			tree.SelectedNode = Common.Library.Find(tree, "资料");
			frm.ExecuteCommand((int)MenuID.ResourceSetPS);
			Page.Set(frm, "infotitle", title);
			Page.Set(frm, "infourl", "http://127.0.0.1/" + title);
			Page.Set(frm, "infotags", tags);
			Page.Set(frm, "infodesc", title + "的摘要");
			Page.Set(frm, "infocontent", title + "的内容");
			Assert.Equal(new[] { "信息添加成功！" }, Dialogs.Run(() => Page.Follow(frm, "actiondo:meldeza_data_go_addinfo")));
			return ((EntityDirectory)tree.SelectedNode.Tag).TBID;
		}

		public static void Add()
		{
			MainForm frm = MainWindow.Open();
			int dir = AddRecord(frm, "市场报告", "经济,市场");
			// the folder's page lists the new record
			EntityDataTable saved = new EntityDataTable(EntityDataTable.IsRepeat("http://127.0.0.1/市场报告", dir));
			Assert.Equal("市场报告", saved.TBTitle);
			Assert.Equal("市场报告的摘要", saved.TBDesc);
			Assert.Contains("actiondo:meldeza_data_go_infodetali=" + saved.TBID, Page.Links(frm));
			Assert.Equal("经济,市场", EntityDataTable.GetTagsByDataID(saved.TBID).Replace(" ", ","));
		}
	}
}
