// Stand-in for mshtml.HTMLSelectionObjectClass (document.selection): the text the user selected in
// the browser control's text view.
namespace mshtml
{
    public class HTMLSelectionObjectClass : IHTMLSelectionObject
    {
        private string m_Text;

        internal HTMLSelectionObjectClass(string selectedText)
        {
            m_Text = selectedText ?? "";
        }

        public object createRange()
        {
            return new HTMLTxtRangeClass(m_Text);
        }
    }
}
