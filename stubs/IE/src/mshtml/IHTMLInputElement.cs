// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLInputElement (input fields: type, value, checked state).
namespace mshtml
{
    public interface IHTMLInputElement
    {
        string type { get; }
        string value { get; set; }
        bool @checked { get; set; }
    }
}
