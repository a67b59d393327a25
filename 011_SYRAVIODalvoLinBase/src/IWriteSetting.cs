namespace SYRAVIO.DalvoLin.Base
{
    /// <summary>
    /// 读写配置信息
    /// </summary>
    public interface IWriteSetting : IReadSetting
    {
        /// <summary>
        /// 把Value写入Group组的Key键，组或键不存在时新建
        /// </summary>
        void WriteString(string Group, string Key, string Value);
    }
}
