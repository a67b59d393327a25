// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLTextAreaElement.
namespace mshtml
{
    public interface IHTMLTextAreaElement
    {
        string value { get; set; }
    }
}
