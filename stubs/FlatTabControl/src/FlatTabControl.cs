// Stand-in for FlatTabControl.FlatTabControl, a third-party flat-drawn tab control: here a plain
// WinForms TabControl, which has every member the program uses.
using System.Windows.Forms;

namespace FlatTabControl
{
    public class FlatTabControl : TabControl
    {
    }
}
