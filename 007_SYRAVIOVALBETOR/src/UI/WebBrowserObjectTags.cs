/*
 * Browser object preset to the Tags browser type by passing enuBrowserType.Tags to the
 * WebBrowserObject base.
 */
using System.Web;
using SYRAVIO.VALBETOR.DataManage.Entity;
using SYRAVIO.VALBETOR.Setting;
using SYRAVIO.VALBETOR.TaskManager;
using SYRAVIO.GeneralBase;
using mshtml;
namespace SYRAVIO.VALBETOR.UI
{
    public class WebBrowserObjectTags:WebBrowserObject
    {
        public WebBrowserObjectTags():base(enuBrowserType.Tags)
        {
        }
    }
}
