using System;

namespace SYRAVIO.DalvoLin.ConnectAppServer
{
    /// <summary>
    /// 连接注册服务器时程序需要提供的设置
    /// </summary>
    public interface IConnectAppServer
    {
        string SN { get; }
        /// <summary>
        /// 代理设置：代理地址$用户名$密码
        /// </summary>
        string ProxySetting { get; }
        int ApplicationID { get; }
        /// <summary>
        /// 异步调用完成
        /// </summary>
        void ServiceCompleted(ConnectAppServer ConnectServer);
    }
}
