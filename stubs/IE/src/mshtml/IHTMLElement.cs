// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLElement, as far as the program reads it (body.outerHTML).
namespace mshtml
{
    public interface IHTMLElement
    {
        string outerHTML { get; }
    }
}
