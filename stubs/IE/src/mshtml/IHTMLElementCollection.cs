// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLElementCollection (document.all, getElementsByName).
namespace mshtml
{
    public interface IHTMLElementCollection
    {
        int length { get; }
        object item(object name, object index);
    }
}
