// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLSelectionObject (document.selection).
namespace mshtml
{
    public interface IHTMLSelectionObject
    {
        object createRange();
    }
}
