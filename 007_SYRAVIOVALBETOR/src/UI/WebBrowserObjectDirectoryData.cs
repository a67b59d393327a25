/*
 * A WebBrowserObject fixed to the DirectoryData browser type, with nothing else added.
 */
namespace SYRAVIO.VALBETOR.UI
{
    public class WebBrowserObjectDirectoryData:WebBrowserObject
    {
        public WebBrowserObjectDirectoryData()
            : base(enuBrowserType.DirectoryData)
        {
        }
    }
}
