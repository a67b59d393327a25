namespace SYRAVIO.DalvoLin.DalvoLinControls
{
    /// <summary>
    /// 保存和读取下拉框的历史记录（HistoryComboBox使用）
    /// </summary>
    public interface IHistoryComboBox
    {
        /// <summary>
        /// 保存的历史记录，最近的在前
        /// </summary>
        string[] GetComboxHistory();

        /// <summary>
        /// 保存历史记录
        /// </summary>
        void SetComboxHistory(string[] Value);
    }
}
