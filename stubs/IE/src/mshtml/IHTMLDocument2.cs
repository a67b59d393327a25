// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// the members of IHTMLDocument2 that the program reads.
namespace mshtml
{
    public interface IHTMLDocument2
    {
        string title { get; }
        string url { get; }
        IHTMLElementCollection all { get; }
        IHTMLElement body { get; }
        IHTMLSelectionObject selection { get; }
        FramesCollection frames { get; }
    }
}
