// Stand-in for the Microsoft.mshtml interop assembly (MSHTML, Internet Explorer's document model):
// FramesCollection (document.frames).
namespace mshtml
{
    public interface FramesCollection
    {
        int length { get; }
        object item(ref object pvarIndex);
    }
}
