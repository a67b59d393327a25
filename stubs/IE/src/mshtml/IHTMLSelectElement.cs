// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLSelectElement (value of the selected option).
namespace mshtml
{
    public interface IHTMLSelectElement
    {
        string value { get; set; }
    }
}
