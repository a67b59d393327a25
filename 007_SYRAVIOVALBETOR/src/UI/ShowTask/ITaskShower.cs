/*
 * Describes the list or tree control for one resource's tasks: binding an ArrayList, selecting and
 * redrawing a task object, reading the first selected value, and placement through Top and Height.
 */
using System.Collections;

namespace SYRAVIO.VALBETOR.UI.ShowTask
{
    /// <summary>
    /// 显示一个资源下任务的控件（列表或树）
    /// </summary>
    public interface ITaskShower
    {
        /// <summary>
        /// 为false时选中项改变不通知
        /// </summary>
        bool CanInvokeSelecetChanged
        {
            set;
        }

        object FirstSelectedValue
        {
            get;
        }

        void SetSelectTaskObj(object task);

        void BandData(ArrayList DataSource);

        void ReDrawSelectItem(object task);

        int Top
        {
            set;
        }

        int Height
        {
            get;
            set;
        }
    }
}
