using System.Linq;
using System.Windows.Forms;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.UI;
using SYRAVIO.VALBETOR.UI.Task;
using Xunit;

namespace SYRAVIO.Tests.Task
{
	/// <summary>
	/// Quick searches from the browser toolbar: a temporary task on the seed engines, which reads the
	/// first result page of each and shows its results.
	/// </summary>
	[Collection("SeedPort")]
	public class QuickSearchTests
	{
		[Fact] public void QuickSearchFromToolbar() { ProgramFolder.Run(typeof(QuickSearchTests), nameof(Toolbar)); }
		[Fact] public void SearchSelectedText() { ProgramFolder.Run(typeof(QuickSearchTests), nameof(SelectedText)); }
		[Fact] public void SearchPageKeywords() { ProgramFolder.Run(typeof(QuickSearchTests), nameof(PageKeywords)); }

		public static void Toolbar()
		{
			using (TaskWindow.SearchEngines())
			{
				MainForm frm = MainWindow.Open();
				Assert.Equal(new[] { "请输入要搜索的关键词！" }, TaskWindow.Command(frm, MenuID.WindowWebSearch));
				Dialogs.SetText(frm, "txtTempSearchKeywords", "经济");
				TaskWindow.Command(frm, MenuID.WindowWebSearch);
				string[] links = Results(frm, "经济");
				Assert.Contains("http://127.0.0.1:8733/a/0-1.html", links);
				Assert.DoesNotContain("http://127.0.0.1:8733/a/0-2.html", links);
			}
		}

		/// <summary>
		/// A short selection in a page is searched as it is.
		/// </summary>
		public static void SelectedText()
		{
			using (TaskWindow.SearchEngines())
			{
				MainForm frm = MainWindow.Open();
				Open(frm, "http://127.0.0.1:8733/page.html");
				TextBox view = Page.Browser(frm).Controls.OfType<TextBox>().First();
				view.Select(view.Text.IndexOf("page"), 4);
				TaskWindow.Command(frm, MenuID.WindowInspectSelectText);
				Assert.Contains("http://127.0.0.1:8733/a/0-1.html", Results(frm, "page"));
			}
		}

		/// <summary>
		/// The keywords of the page (906: no selection of 200 characters), or of a selection longer
		/// than 20 characters (903), are searched.
		/// </summary>
		public static void PageKeywords()
		{
			using (TaskWindow.SearchEngines())
			{
				MainForm frm = MainWindow.Open();
				Open(frm, "http://127.0.0.1:8733/steel.html");
				Assert.Empty(TaskWindow.Command(frm, MenuID.WindowInspectPageSmartText));
				Assert.StartsWith("钢材,", frm.Controls.Find("txtTempSearchKeywords", true)[0].Text);
				Results(frm, "钢材");

				Open(frm, "http://127.0.0.1:8733/steel2.html");
				TextBox view = Page.Browser(frm).Controls.OfType<TextBox>().First();
				view.Select(view.Text.IndexOf("今日"), 22);
				Assert.Empty(TaskWindow.Command(frm, MenuID.WindowInspectPageSmart));
				Assert.StartsWith("钢材,", frm.Controls.Find("txtTempSearchKeywords", true)[0].Text);
				Assert.DoesNotContain("steel", frm.Controls.Find("txtTempSearchKeywords", true)[0].Text);
				Results(frm, "钢材");
			}
		}

		/// <summary>
		/// Opens the address from the address bar.
		/// </summary>
		static void Open(MainForm frm, string url)
		{
			ProgramFolder.Field<ComboBox>(frm, "combAddress").Text = url;
			TaskWindow.Command(frm, MenuID.WindowNavigateAddress);
			TaskWindow.Until(() => Page.Document(frm) != null && Page.Document(frm).url == url);
		}

		/// <summary>
		/// Waits for the temporary task of the current tab; its results page must list results of the
		/// keyword only.
		/// </summary>
		static string[] Results(MainForm frm, string keyword)
		{
			TaskObject task = ProgramFolder.Field<MyWebBrowser>(frm, "m_WebBrowser").NowWebBrowserTag.TaskObject;
			Assert.True(task.IsTempTask);
			TaskWindow.WaitEnd(task);
			string text = Page.Html(frm).DocumentNode.InnerText;
			Assert.Contains(keyword, text);
			Assert.Contains("第1页结果0", text);
			return Page.Links(frm);
		}
	}
}
