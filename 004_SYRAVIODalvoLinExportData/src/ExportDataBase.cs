#define TRACE
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using SYRAVIO.VALBETOR.UI;

namespace SYRAVIO.DalvoLin.ExportData
{
    /// <summary>
    /// 数据导出接口基类
    /// </summary>
    public class ExportDataBase
    {
        protected IExportServer m_Server;
        protected int m_ExportMode;
        protected bool m_CanExport;

        /// <summary>
        /// 接口初始化
        /// </summary>
        protected ExportDataBase()
        {
            // Export stays disabled until a derived module enables it itself.
            m_CanExport = false;
        }

        /// <summary>
        /// 发送数据进行的方式，如ASCII Code或直接操作数据库
        /// </summary>
        public int ExportMode
        {
            get { return m_ExportMode; }
        }

        public bool CanExport
        {
            get { return m_CanExport; }
        }

        /// <summary>
        /// 从IACS中初始化接口模组
        /// </summary>
        public virtual bool InitialFromServer(IExportServer Server)
        {
            // Derived modules that override this must call the base or store the server
            // themselves.
            m_Server = Server;
            return true;
        }

        /// <summary>
        /// 显示设置界面
        /// </summary>
        public virtual void ShowSettingForm(IExportServer Server, IDialogInfoOption IDlgInfo)
        {}

        /// <summary>
        /// 解析获得的ASCII Data，并发送
        /// </summary>
        public virtual string ExportData(string Data)
        { return null; }

        /// <summary>
        /// 退出界面运行是否检查，当事务进行中，无法退出
        /// 用于TransportData和ReceiveData的Tranx一直进行的情况
        /// </summary>
        public virtual bool CanExit
        {
            // By default exit is never blocked.
            get { return true; }
        }

        /// <summary>
        /// 析构
        /// </summary>
        public virtual void UnInitial()
        {            
        }

        /// <summary>
        /// 创建接口模块
        /// </summary>
        public static ExportDataBase CreateExportDataObject(string ClientDllName, string ClientClassName)
        {            
            try
            {
                // A type that does not derive from ExportDataBase throws InvalidCastException
                // here, and a class missing from the assembly gives null, so both fall back to the
                // do-nothing module like a failed load.
                return (ExportDataBase)Assembly.LoadFrom(ClientDllName).CreateInstance(ClientClassName) ?? new ExportDataNULL();
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.ToString());
                // The fallback always fails InitialFromServer, so the host sees it as unable to
                // start.
                return new ExportDataNULL();
            }
        }
    }

    /// <summary>
    /// 空模块
    /// </summary>
    internal class ExportDataNULL : ExportDataBase
    {
        public ExportDataNULL()
            : base()
        { }

        /// <summary>
        /// Returning false tells the host this module cannot run.
        /// </summary>
        public override bool InitialFromServer(IExportServer Server)
        {
            return false;
        }
    }
}
