namespace SYRAVIO.DalvoLin.Base
{
    /// <summary>
    /// 读取配置信息（按组和键读取字符串值）
    /// </summary>
    public interface IReadSetting
    {
        /// <summary>
        /// 读取Group组中Key键的值；组或键不存在时返回空字符串
        /// </summary>
        string ReadString(string Group, string Key);
    }
}
