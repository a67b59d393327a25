// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// IHTMLFrameBase (frame and iframe elements).
namespace mshtml
{
    public interface IHTMLFrameBase
    {
        string src { get; }
    }
}
