// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// the coclass interface HTMLDocument, with the one member the program calls.
namespace mshtml
{
    public interface HTMLDocument
    {
        IHTMLElementCollection getElementsByName(string v);
    }
}
