/*
 * Fills a combo box from stored history at construction, skipping empty entries. AddToComboList
 * moves entered text to the top of the list. SaveHistory writes every item back through the
 * setting object in list order.
 */
using System.Windows.Forms;

namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 带历史记录的下拉框：列表为保存的历史记录，最近输入的在最前面，SaveHistory时保存
    /// </summary>
    public class HistoryComboBox
    {
        private ComboBox m_ComboBox;
        private IHistoryComboBox m_Setting;

        public HistoryComboBox(ComboBox ComboBox, IHistoryComboBox Setting)
        {
            m_ComboBox = ComboBox;
            m_Setting = Setting;
            foreach (string sText in m_Setting.GetComboxHistory())
            {
                if (sText.Length > 0)
                    m_ComboBox.Items.Add(sText);
            }
        }

        /// <summary>
        /// 把Text放到列表的最前面（已在列表中的移到最前面），下拉框的文字不变
        /// </summary>
        public void AddToComboList(string Text)
        {
            string sText = Text.Trim();
            if (sText.Length == 0)
                return;
            string sNowText = m_ComboBox.Text;
            // Removing before inserting keeps a single copy; e.g. list [b, a] with text a becomes
            // [a, b].
            m_ComboBox.Items.Remove(sText);
            m_ComboBox.Items.Insert(0, sText);
            // Restores the text the user sees, which editing Items may alter.
            m_ComboBox.Text = sNowText;
        }

        /// <summary>
        /// 保存列表中的历史记录
        /// </summary>
        public void SaveHistory()
        {
            string[] Value = new string[m_ComboBox.Items.Count];
            for (int i = 0; i < Value.Length; i++)
                Value[i] = m_ComboBox.Items[i].ToString();
            m_Setting.SetComboxHistory(Value);
        }
    }
}
