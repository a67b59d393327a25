/*
 * Keeps user settings as strings in the "UserSetting" section of the store that the static
 * m_ReadWrite points at, and exposes them as typed objects. SettingBase wraps that store with int
 * and string get and set helpers. ProxySetting packs the enabled flag, address, user name and
 * password into one "$"-separated "Proxy" value, and DownloadSetting adds time-out, file-size and
 * thread-count values on top of it. Each object reads its keys once in its constructor and writes
 * a key back as soon as it changes, so m_ReadWrite must be assigned before any of these classes is
 * constructed.
 */
using System;
using System.Net;
using SYRAVIO.DalvoLin;
using SYRAVIO.VALBETOR;
using SYRAVIO.DalvoLin.Base;
using System.Windows.Forms;

namespace SYRAVIO.VALBETOR.Setting
{
    /// <summary>
    /// 用户设置的基类
    /// </summary>
    public class SettingBase
    {
        /// <summary>
        /// Shared by every setting object: being static, one assignment serves all instances, and
        /// each constructor dereferences it at once.
        /// </summary>
        public static SYRAVIO.DalvoLin.Base.IWriteSetting m_ReadWrite;

        /// <summary>
        /// 默认的构造函数
        /// </summary>
        protected SettingBase()
        {
        }

        /// <summary>
        /// 读写配置信息文件中指定的键组
        /// </summary>
        /// <param name="Key">指定的键</param>
        /// <returns>Key键对应的int值</returns>
        protected int GetIntValue(string Key)
        {
            // If ReadString returns null the result is 0, but text that is not an integer throws
            // FormatException, and nothing here catches it.
            return Convert.ToInt32(m_ReadWrite.ReadString("UserSetting", Key));
        }

        /// <summary>
        /// 读写配置信息文件中指定的键组
        /// </summary>
        /// <param name="Key">指定的键</param>
        /// <param name="Value">指定的值</param>
        /// <returns>Key键对应的int值</returns>
        protected void SetIntValue(string Key, int Value)
        {
            m_ReadWrite.WriteString("UserSetting", Key, Value.ToString());
        }

        /// <summary>
        /// 读写配置信息文件中指定的键组
        /// </summary>
        /// <param name="Key">指定的键</param>
        /// <returns>Key键对应的字符串</returns>
        protected string GetStringValue(string Key)
        {
            return m_ReadWrite.ReadString("UserSetting", Key);
        }
        /// <summary>
        /// 读写配置信息文件中指定的键组
        /// </summary>
        /// <param name="Key">指定的键</param>
        /// <param name="Value">指定的值</param>
        /// <returns>Key键对应的字符串</returns>
        protected void SetStringValue(string Key, string Value)
        {
            m_ReadWrite.WriteString("UserSetting", Key, Value);
        }
    }

    /// <summary>
    /// 代理服务器的类
    /// </summary>
    public class ProxySetting : SettingBase
    {
        private bool m_bEnable;
        private string m_Address;
        private string m_UserName;
        private string m_Password;

        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public ProxySetting()
        {
            // Sends the stored string through the Value setter, which parses it into the four
            // fields; an empty or null stored value leaves the proxy disabled.
            Value = GetStringValue("Proxy");
        }

        /// <summary>
        /// 返回代理服务器是否启用
        /// </summary>
        public bool Enable
        {
            get
            {
                return m_bEnable;
            }
        }
        /// <summary>
        /// 返回代理服务器地址信息
        /// </summary>
        public string AddressPortNo
        {
            get
            {
                return m_Address;
            }
        }
        /// <summary>
        /// 返回认证的用户名
        /// </summary>
        public string UserName
        {
            get
            {
                return m_UserName;
            }
        }
        /// <summary>
        /// 返回认证的密码
        /// </summary>
        public string Password
        {
            get
            {
                return m_Password;
            }
        }
        /// <summary>
        /// 设置或返回代理服务器相关配置的字符串值
        /// </summary>
        public string Value
        {
            set
            {
                // Any non-empty string enables the proxy; on an empty or null string the address,
                // user name and password fields keep their old values.
                m_bEnable = value != null && value.Length > 0;
                if (m_bEnable)
                {
                    // The layout is address$user$password with the trailing parts optional: "A$U"
                    // gives address A, user U and an empty password, while parts after the third
                    // are ignored.
                    string[] parts = value.Split('$');
                    m_Address = parts[0];
                    if (parts.Length > 1)
                        m_UserName = parts[1];
                    else
                        m_UserName = "";
                    if (parts.Length > 2)
                        m_Password = parts[2];
                    else
                        m_Password = "";
                }
            }
            get
            {
                if (m_bEnable)
                {
                    // The reverse of the setter: empty parts are dropped from the end, and with no
                    // user name the password is left out too, so "A" is returned even if a
                    // password is held.
                    if (string.IsNullOrEmpty(m_UserName))
                        return m_Address;
                    else if (string.IsNullOrEmpty(m_Password))
                        return m_Address + "$" + m_UserName;
                    else
                        return m_Address + "$" + m_UserName + "$" + m_Password;
                }
                else
                    return "";
            }
        }
        /// <summary>
        /// 设置代理服务器的所有配置信息
        /// </summary>
        /// <param name="bEnable">设置是否启用代理服务器</param>
        /// <param name="AddressPortNo">设置代理的地址和端口号</param>
        /// <param name="UserName">设置认证的用户名</param>
        /// <param name="Password">设置认证的密码</param>
        /// <returns>返回代理服务器的地址是否有效，如果无效，则返回false</returns>
        public bool SetInfo(bool bEnable, string AddressPortNo, string UserName, string Password)
        {
            // The address is tested only when enabling. The WebProxy constructor throws for an
            // address it cannot parse, and the catch then returns false before any field or stored
            // value changes.
            if (bEnable)
            {
                WebProxy proxy;
                try
                {
                    proxy = new WebProxy(AddressPortNo);
                    proxy.Credentials = new NetworkCredential(UserName, Password);
                }
                catch
                {
                    return false;
                }
                m_Address = AddressPortNo;
                m_UserName = UserName;
                m_Password = Password;
            }
            // When disabling, the old address and credentials stay in memory, but Value now yields
            // "", so an empty "Proxy" entry is written and the next load starts disabled.
            m_bEnable = bEnable;
            SetStringValue("Proxy", Value);
            return true;
        }
    }


    /// <summary>
    /// 下载设置
    /// </summary>
    public class DownloadSetting : ProxySetting
    {
        private int m_TimeOut;
        private int m_MaxFileLength;
        private short m_DownloadThreadCount;

        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public DownloadSetting()
        {
            // The ProxySetting constructor has already run at this point, so the proxy is loaded
            // before these three keys.
            m_TimeOut = GetIntValue("TimeOut");
            // Convert.ToInt16 throws OverflowException for a stored value outside -32768..32767.
            m_DownloadThreadCount = Convert.ToInt16(GetIntValue("DownloadThreadCount"));
            m_MaxFileLength = GetIntValue("MaxFileLength");
        }

        /// <summary>
        /// 返回或设置下载超时时间
        /// </summary>
        public int TimeOut
        {
            get
            {
                return m_TimeOut;
            }
            set
            {
                m_TimeOut = value;
                // Each setter updates the field first and then writes straight through to the
                // store; no range check is made.
                SetIntValue("TimeOut", value);
            }
        }
        /// <summary>
        /// 返回或设置下载最大文件大小（单位：k）
        /// </summary>
        public int MaxFileLength
        {
            get
            {
                return m_MaxFileLength;
            }
            set
            {
                m_MaxFileLength = value;
                SetIntValue("MaxFileLength", value);
            }
        }

        /// <summary>
        /// 返回或设置下载线程数量
        /// </summary>
        public short DownloadThreadCount
        {
            get
            {
                return m_DownloadThreadCount;
            }
            set
            {
                m_DownloadThreadCount = value;
                // The short widens to int implicitly to fit SetIntValue.
                SetIntValue("DownloadThreadCount", value);
            }
        }
    }
}
