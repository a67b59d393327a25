// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLTxtRange (the range of the selection).
namespace mshtml
{
    public interface IHTMLTxtRange
    {
        string htmlText { get; }
        string text { get; }
    }
}
