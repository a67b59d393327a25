/*
 * Forwards requests from the main program to a job-search web service once the user has logged in.
 * InitialFromServer must run first. It keeps the host, builds both proxies from URLs in the
 * "JobSearch" setting group, and shows the login form, whose result becomes m_CanExport. The login
 * form calls back through the IFrmLoginSetting members, which read and write their values through
 * the host's export settings, and through Login, which needs both the host and the validate
 * service to accept the account. ExportData splits each request into a command and its arguments
 * and sends it to the query proxy.
 */
using System;
using JobSearch.QueryJob;
using JobSearch.Validate;
using SYRAVIO.DalvoLin.ExportData;

namespace SYRAVIO.DalvoLin.JobSearch
{
    /// <summary>
    /// 求职服务接口模块: 登录后把主程序的请求转给求职服务器
    /// </summary>
    public class JobSearchFromServer : ExportDataBase, IFrmLoginSetting
    {
        #region 变量

        /// <summary>
        /// Every setting key this class reads or writes lives under this group name.
        /// </summary>
        private const string SettingGroup = "JobSearch";
        private IQueryJobServer m_QueryJob;
        private IQueryValidateServer m_Validate;

        #endregion

        public JobSearchFromServer()
            : base()
        {
        }

        #region ExportDataBase 成员

        /// <summary>
        /// 连接求职服务器并登录, 登录通过才可使用
        /// </summary>
        public override bool InitialFromServer(IExportServer Server)
        {
            m_Server = Server;
            m_QueryJob = new QueryJobService(m_Server.GetExportSetting(SettingGroup, "QueryJobUrl"));
            m_Validate = new ValidateService(m_Server.GetExportSetting(SettingGroup, "ValidateUrl"));
            // The login form calls back into this object's Login, so m_Server and m_Validate must
            // be set before this line.
            m_CanExport = FrmLogin.Login(this);
            return m_CanExport;
        }

        /// <summary>
        /// 解析主程序的请求(各字段以换行分隔, 首行为命令), 交给求职服务器
        /// </summary>
        public override string ExportData(string Data)
        {
            // The count of 4 caps the split at four parts, so the last part keeps any further
            // newlines. For example, "GetUrl\n2\np\nuser\ninfo" gives fields[3] = "user\ninfo". A
            // request with fewer lines than its command needs throws IndexOutOfRangeException.
            string[] fields = Data.Split(new char[] { '\n' }, 4);
            switch (fields[0])
            {
                case "GetItems":
                    return m_QueryJob.GetItems(fields[1]);
                case "GetMail":
                    return m_QueryJob.getEnterpriseMail(fields[1]);
                case "SendMail":
                    return m_QueryJob.SendMail(fields[1], fields[2]);
                case "GetJobInfo":
                    return m_QueryJob.GetJobInfo(fields[1], fields[2]);
                case "GetUrl":
                    // 请求的顺序为 类型、参数、用户信息
                    return m_QueryJob.GetUrl(Convert.ToInt32(fields[1]), fields[3], fields[2]);
            }
            // An unrecognised command returns null, and so does an empty request.
            return null;
        }

        #endregion

        #region IFrmLoginSetting 成员

        public bool IsAutoLogin
        {
            // A missing value or anything other than "1" reads as false.
            get { return m_Server.GetExportSetting(SettingGroup, "AutoLogin") == "1"; }
            set { m_Server.SaveExportSetting(SettingGroup, "AutoLogin", value ? "1" : "0"); }
        }

        public string DefaultUserName
        {
            get { return m_Server.GetExportSetting(SettingGroup, "DefaultUserName"); }
            set { m_Server.SaveExportSetting(SettingGroup, "DefaultUserName", value); }
        }

        public string DefaultPassword
        {
            get { return m_Server.GetExportSetting(SettingGroup, "DefaultPassword"); }
            set { m_Server.SaveExportSetting(SettingGroup, "DefaultPassword", value); }
        }

        public string UrlRegist
        {
            get { return m_Server.GetExportSetting(SettingGroup, "RegistUrl"); }
        }

        public string UrlForgetPassword
        {
            get { return m_Server.GetExportSetting(SettingGroup, "ForgetPasswordUrl"); }
        }

        public bool RemberPassword
        {
            get { return m_Server.GetExportSetting(SettingGroup, "RemberPassword") == "1"; }
            set { m_Server.SaveExportSetting(SettingGroup, "RemberPassword", value ? "1" : "0"); }
        }

        /// <summary>
        /// 主程序验证(授权服务器)通过后, 再由求职服务器核对账号
        /// </summary>
        public bool Login(string username, string password)
        {
            if (!m_Server.Login(username, password))
                return false;
            // The job server is asked only after the host accepts, and only the exact reply "1"
            // counts as success.
            return m_Validate.GET_USER_CHECK(username, password) == "1";
        }

        public bool IsActiveAccount(string username)
        {
            // This is answered wholly by the host; the job server is not consulted.
            return m_Server.IsActiveAccount(username);
        }

        #endregion
    }
}
