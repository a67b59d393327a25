using System.Linq;
using System.Windows.Forms;
using AxSHDocVw;
using HtmlAgilityPack;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
using mshtml;
using SYRAVIO.VALBETOR.UI;
using Xunit;

namespace SYRAVIO.Tests.Common
{
	/// <summary>
	/// The page in the main window's current tab, used as a user uses it: fields filled in, links
	/// followed (the browser stand-in runs no script: a script link is followed by the address it
	/// builds).
	/// </summary>
	public static class Page
	{
		public static AxWebBrowser Browser(MainForm frm)
		{
			return ProgramFolder.Field<MyWebBrowser>(frm, "m_WebBrowser").NowWebBrowser;
		}

		public static IHTMLDocument2 Document(MainForm frm)
		{
			return (IHTMLDocument2)Browser(frm).Document;
		}

		public static HtmlDocument Html(MainForm frm)
		{
			HtmlDocument html = new HtmlDocument();
			html.LoadHtml(Document(frm).body.outerHTML);
			return html;
		}

		/// <summary>
		/// The addresses of the page's links.
		/// </summary>
		public static string[] Links(MainForm frm)
		{
			return Html(frm).DocumentNode.Descendants("a").Select(a => HtmlEntity.DeEntitize(a.GetAttributeValue("href", ""))).ToArray();
		}

		/// <summary>
		/// Follows a link of the page; the page must have it.
		/// </summary>
		public static void Follow(MainForm frm, string href)
		{
			Assert.Contains(href, Links(frm));
			Go(frm, href);
		}

		/// <summary>
		/// Opens the address through the address bar.
		/// </summary>
		public static void Open(MainForm frm, string url)
		{
			ProgramFolder.Field<ComboBox>(frm, "combAddress").Text = url;
			frm.ExecuteCommand((int)SYRAVIO.VALBETOR.UI.Task.MenuID.WindowNavigateAddress);
			Application.DoEvents();
		}

		public static void Go(MainForm frm, string url)
		{
			object none = null;
			Browser(frm).Navigate(url, ref none, ref none, ref none, ref none);
			Application.DoEvents();
		}

		/// <summary>
		/// Sets the value of the form field with the id.
		/// </summary>
		public static void Set(MainForm frm, string id, string value)
		{
			object field = Document(frm).all.item(id, 0);
			if (field is IHTMLInputElement) ((IHTMLInputElement)field).value = value;
			else if (field is IHTMLTextAreaElement) ((IHTMLTextAreaElement)field).value = value;
			else ((IHTMLSelectElement)field).value = value;
		}
	}
}
