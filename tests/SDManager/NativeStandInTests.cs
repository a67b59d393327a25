/*
 * Exercises the search and text entry points of SearchDisposeManager and SearchRule: OPML import,
 * search URL building, and keyword and abstract extraction. Each test builds its own manager and
 * calls Exit when done.
 */
using System.Collections;
using System.IO;
using SYRAVIO.Tests.Common;
using SYRAVIO.VALBETOR.SDManager;
using Xunit;

namespace SYRAVIO.Tests.SDManager
{
	/// <summary>
	/// SDManager's entry points over the native stand-ins libExtractInfo.so and libHtmlParser.so.
	/// </summary>
	public class NativeStandInTests
	{
		/// <summary>
		/// A text without spaces. It holds 人工智能 four times and 机器 and 学习 three times each, the
		/// counts the keyword test expects.
		/// </summary>
		const string ChineseText = "人工智能是计算机科学的一个分支。人工智能研究的目标是让机器像人一样思考。"
			+ "近年来，人工智能技术发展迅速，机器学习成为人工智能的核心。深度学习推动了机器学习的进步。";

		[Fact]
		public void OpmlFileGivesTitleAndAddressPairs()
		{
			var manager = new SearchDisposeManager(new HostThreadTaskSetting());
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><opml version=\"1.0\"><body>"
					+ "<outline text=\"科技\"><outline text=\"新闻 A\" title=\"新闻 &amp; 评论\" type=\"rss\" xmlUrl=\"http://a.example/rss\"/>"
					+ "<outline text=\"Feed B\" xmlUrl=\"http://b.example/feed.xml\"/></outline></body></opml>");
				var list = new ArrayList();
				// Only outlines with xmlUrl count, so the folder 科技 is skipped and 2 feeds are
				// found. For each feed, list gets its title, then its address. The title attribute
				// is preferred, with &amp; decoded; Feed B has no title, so its text is used.
				Assert.Equal(2, manager.ParseOPMLFile(file, list));
				Assert.Equal(new object[] { "新闻 & 评论", "http://a.example/rss", "Feed B", "http://b.example/feed.xml" }, list.ToArray());

				// Not an OPML file, or no file at all: a negative count, as FrmImportOPML tests.
				File.WriteAllText(file, "<html><body>no outlines</body></html>");
				Assert.True(manager.ParseOPMLFile(file, new ArrayList()) < 0);
				Assert.True(manager.ParseOPMLFile(file + ".missing", new ArrayList()) < 0);
			}
			finally
			{
				File.Delete(file);
				// Exit runs in finally, so the manager is shut down even when an assert fails.
				manager.Exit();
			}
		}

		[Fact]
		public void SearchRuleBuildsTheUrlForKeywordAndPage()
		{
			// The condition is ConditionManager.Value + "&PAGENO=" + page index, as TaskObject hands it in.
			var get = new SearchRule("http://127.0.0.1/s?wd=__KEYWORD&pn=__PAGENO&ft=__FT", "Filter=__FT", "0,10");
			Assert.Equal("http://127.0.0.1/s?wd=%E4%B8%AD%E6%96%87&pn=20&ft=1",
				get.ParserRule("KEYWORD=%E4%B8%AD%E6%96%87&Filter=1&PAGENO=2"));

			// POST data after a newline comes back as "url\npostdata"; an empty page rule counts from 1.
			var post = new SearchRule("http://127.0.0.1/find\nq=__KEYWORD&page=__PAGENO", "", "");
			// A newline in the rule separates the URL from the POST body, and both keep their
			// filled placeholders.
			Assert.Equal("http://127.0.0.1/find\nq=rust&page=1", post.ParserRule("KEYWORD=rust&PAGENO=0"));
			get.Dispose();
			post.Dispose();
		}

		[Fact]
		public void ChineseKeywordsAreCountedWithoutSpaces()
		{
			var manager = new SearchDisposeManager(new HostThreadTaskSetting());
			string text = ChineseText;
			// The last argument caps the list at 3 keywords.
			string keys = manager.GetKeysFromFileContent(ref text, true, 3);
			manager.Exit();
			// "keyword:count" lines, most frequent first, as TaskObject.ParserKeys reads them.
			Assert.Equal(new[] { "人工智能:4", "机器:3", "学习:3" }, keys.Split('\n'));
		}

		[Fact]
		public void EnglishPageGivesKeywordsAndAnAbstractWithinTheSizes()
		{
			var manager = new SearchDisposeManager(new HostThreadTaskSetting());
			string page = "<html><head><title>Rust</title><script>var rust = 1;</script></head><body>"
				+ "<p>Rust is a systems programming language.</p><p>The Rust compiler checks memory safety at compile time.</p>"
				+ "<p>Many programmers like Rust because memory bugs are rare.</p><p>Python is slower than Rust.</p></body></html>";
			string[] infos;
			// Title and script text are not counted: rust appears 4 times in the body paragraphs
			// alone. infos[0] holds the keywords, infos[1] the title and infos[4] the abstract,
			// which must be text of the page 20 to 80 characters long.
			Assert.True(manager.GetKeysAbsFromContent(page, false, 2, 80, 20, out infos));
			manager.Exit();
			Assert.Equal("rust:4\nmemory:2", infos[0]);
			Assert.Equal("Rust", infos[1]);
			Assert.InRange(infos[4].Length, 20, 80);
			Assert.Contains(infos[4], page);
		}

		[Fact]
		public void TextWithoutWordsGivesNoKeywords()
		{
			var manager = new SearchDisposeManager(new HostThreadTaskSetting());
			string text = " ，。 ";
			// Only spaces and punctuation give an empty keyword list. An empty page still reports
			// success, with no keyword entry.
			Assert.Equal("", manager.GetKeysFromFileContent(ref text, true, 5));
			string[] infos;
			Assert.True(manager.GetKeysAbsFromContent("", false, 5, 200, 20, out infos));
			Assert.Null(infos[0]);
			manager.Exit();
		}
	}
}
