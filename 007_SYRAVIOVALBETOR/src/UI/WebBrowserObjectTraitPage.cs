/*
 * Two browser-object subclasses that each only pass enuBrowserType.TraitPage to the
 * WebBrowserObject base constructor.
 */
using System.Windows.Forms;
using SHDocVw;
using mshtml;
using SYRAVIO.VALBETOR;

namespace SYRAVIO.VALBETOR.UI
{
    public class WebBrowserObjectTraitPage : WebBrowserObject
    {
        public WebBrowserObjectTraitPage()
            : base(enuBrowserType.TraitPage)
        { 
        }
    }
    public class WebBrowserNavigateUrl : WebBrowserObject
    {
        public WebBrowserNavigateUrl()
            : base(enuBrowserType.TraitPage)
        {
        }
    }
}
