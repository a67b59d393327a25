/*
 * Acts as a client for a registration web service. Each public operation records its Operation,
 * packs its arguments into a string array, and GetParam turns that array into a small XML request
 * sent to NewRegistService at a fixed URL. Synchronous calls wait for the reply and mostly wrap it
 * in an XMLObject. Asynchronous calls return at once, and the completion handler later fills
 * _XMLObject and calls IConnectAppServer.ServiceCompleted. The result properties read whatever
 * reply was stored last, so read them after the matching call or callback.
 */
using System;
using System.Text;
using ConnectAppServer.localhost;
using System.Net;

namespace SYRAVIO.DalvoLin.ConnectAppServer
{
    public class ConnectAppServer
    {

        private const string csWebServiceUrl = @"http://www.appservice.example/WebService/Service1.asmx";

        private IConnectAppServer IConnectAppServer;//配置接口
        /// <summary>
        /// Sent as OperatorID in every request header, and nothing in this class changes it.
        /// </summary>
        private int OperatorID = 4;
        /// <summary>
        /// Each public operation sets this before its request. The async completion handler reads
        /// it only when the reply arrives, so starting another operation first changes the tag
        /// given to the earlier reply.
        /// </summary>
        private Operation enumOperation;//操作参数

        public Operation LastOperation
        {
            get
            {
                return enumOperation;
            }
        }

        /// <summary>
        /// Holds the parsed reply of the last operation that stored one, and is null until then.
        /// Regist returns its raw reply string instead of storing it here.
        /// </summary>
        private XMLObject _XMLObject = null;

        /// <summary>
        /// True when the last recorded failure was a WebException, which lets callers tell network
        /// trouble from other errors.
        /// </summary>
        private bool bIsNetConnectError = false;
        /// <summary>
        /// 配置网络代理时需要传入 设置接口：IConnectAppServer 请在程序中实现这一接口
        /// </summary>
        public ConnectAppServer(IConnectAppServer ConnectAppServer)
        {
            IConnectAppServer = ConnectAppServer;
            enumOperation = Operation.Null;
        }

        public string Regist(string UserName,string ComputeName)
        {
            enumOperation = Operation.Regist;
            // Sends the serial from the settings interface and the disk or MAC identifier from
            // IDE.ReadHDSN, and hands the raw XML reply back to the caller.
            return RegistToServer(new string[] { "REGIST", IConnectAppServer.SN, IDE.ReadHDSN(), UserName, ComputeName });
        }

        private string RegistToServer(string[] Info)
        {
            // A new service object is made per call, so no client state carries over between
            // requests.
            Service1 service1 = new Service1(csWebServiceUrl);
            service1.Proxy = Proxy;
            try
            {
                string Param = GetParam(Info);
                return service1.NewRegistService(Param);
            }
            catch (Exception ex)
            {
                // Every failure, network or not, yields the same error XML, and only this flag
                // records whether it was a WebException.
                bIsNetConnectError = (ex is WebException);
                return "<xml><Error></Error></xml>";
            }
        }


        private void RegistToServerAsync(string[] Info)
        {
            Service1 service1 = new Service1(csWebServiceUrl);
            service1.Proxy = Proxy;
            // The handler is attached before the call starts, because it is the handler that
            // stores the result and fires the callback.
            service1.NewRegistServiceCompleted += new NewRegistServiceCompletedEventHandler(service_NewRegistServiceCompleted);
            try
            {
                string Param = GetParam(Info);
                // Cleared here because the completion handler sets it again from the reply's
                // error.
                bIsNetConnectError = false;
                service1.NewRegistServiceAsync(Param);
            }
            catch (Exception ex)
            {
                // A failure while starting the call clears the old result and never reaches the
                // completion handler, so ServiceCompleted is not called in this case.
                _XMLObject = null;
                bIsNetConnectError = (ex is WebException);
            }
        }




        /// <summary>
        /// Builds the request as text: a header with ApplicationID and OperatorID, then tags chosen
        /// by Info[0], then the closing tag. For example, ApplicationID 7 with {"ACTIVATE","u"}
        /// gives
        /// &lt;xml&gt;&lt;ApplicationID&gt;7&lt;/ApplicationID&gt;&lt;OperatorID&gt;4&lt;/OperatorID&gt;&lt;Operate&gt;ACTIVATE&lt;/Operate&gt;&lt;Sn&gt;u&lt;/Sn&gt;&lt;/xml&gt;.
        /// An unknown Info[0] leaves only the header, and Info must hold every index its case
        /// reads.
        /// </summary>
        private string GetParam(string[] Info)
        {
            StringBuilder Param = new StringBuilder();
            Param.Append("<xml><ApplicationID>" + this.IConnectAppServer.ApplicationID + "</ApplicationID><OperatorID>" + OperatorID + "</OperatorID>");
            switch (Info[0])
            {
                case "REGIST":
                    // REGIST goes out with Operate OTHERINFO, and differs from an OTHERINFO
                    // request only by the two computer tags.
                    Param.Append("<Operate>OTHERINFO</Operate>");
                    Param.Append("<Sn>" + Info[1] + "</Sn>");
                    Param.Append("<HardID>" + Info[2] + "</HardID>");
                    Param.Append("<Computername>" + Info[3] + "</Computername>");
                    Param.Append("<Computeruser>" + Info[4] + "</Computeruser>");
                    break;
                case "VALIDATE":
                    Param.Append("<Operate>VALIDATE</Operate>");
                    Param.Append("<Sn>" + Info[1] + "</Sn>");
                    Param.Append("<HardID>" + Info[2] + "</HardID>");
                    Param.Append("<UpdateTime>" + Info[3] + "</UpdateTime>");
                    break;
                case "GETRESOURCE":
                    Param.Append("<Operate>GETRESOURCE</Operate>");
                    Param.Append("<Sn>" + Info[1] + "</Sn>");
                    Param.Append("<HardID>" + Info[2] + "</HardID>");
                    Param.Append("<UpdateTime>" + Info[3] + "</UpdateTime>");
                    break;
                case "OTHERINFO":
                    Param.Append("<Operate>OTHERINFO</Operate>");
                    Param.Append("<Sn>" + Info[1] + "</Sn>");
                    Param.Append("<HardID>" + Info[2] + "</HardID>");
                    break;
                case "GETAD":
                    Param.Append("<Operate>GETAD</Operate>");
                    break;
                case "ACTIVATE":
                    Param.Append("<Operate>ACTIVATE</Operate>");
                    Param.Append("<Sn>" + Info[1] + "</Sn>");
                    break;
                default:
                    break;
            }
            Param.Append("</xml>");
            return Param.ToString();
        }

        private void service_NewRegistServiceCompleted(object sender, NewRegistServiceCompletedEventArgs e)
        {
            // A cancelled call leaves _XMLObject unchanged and fires no callback.
            if (!e.Cancelled)
            {
                // a failed call answers as RegistToServer does
                bIsNetConnectError = (e.Error is WebException);
                _XMLObject = new XMLObject(e.Error == null ? e.Result : "<xml><Error></Error></xml>", enumOperation);
                // Runs only after _XMLObject is set, so the callback can read the result
                // properties at once.
                IConnectAppServer.ServiceCompleted(this);
            }
        }


        public XMLObject XMlFromServer
        {
            get { return _XMLObject; }
        }

        /// <summary>
        /// 异步操作时取得该次结果
        /// </summary>
        public string[] ResultsFromServer
        {
            get { return _XMLObject.RegistResults; }
        }

        /// <summary>
        /// 取得本次找起服务是否成功
        /// </summary>
        public bool IsSuccess
        {
            // No stored result counts as success. Otherwise success means the parsed Error is
            // anything but "ERROR:".
            get { return (_XMLObject == null) ? true : (_XMLObject.Error != "ERROR:"); }
        }
        /// <summary>
        /// 取得本次操作结果是否可用
        /// </summary>
        public bool CanUse
        {
            // Short-circuits on success, so Error is indexed only for a failed result. That result
            // is still usable unless its Error begins with 'F'.
            get { return (IsSuccess || (_XMLObject.Error[0] != 'F')); }
        }
        /// <summary>
        /// 取得是否需要更新资源
        /// </summary>
        public bool NeedUpdate
        {
            get
            {
                if (IsSuccess)
                {
                    int iResult;
                    // An UpdateCount of "3" gives true, while "0", a negative number or
                    // non-numeric text gives false.
                    if (int.TryParse(_XMLObject.UpdateCount, out iResult))
                        return (iResult > 0);
                }
                return false;
            }
        }
        /// <summary>
        /// 连接可能失败原因查明
        /// </summary>
        public bool NetConnectError
        {
            get { return bIsNetConnectError; }
        }




        private IWebProxy Proxy
        {
            get
            {
                // The setting holds an address, then an optional user and password, separated by
                // '$'. "proxy:8080$u$p" gives a proxy with credentials, and "proxy:8080$u" has
                // only two parts, so it gets no credentials. An empty string or empty address
                // falls back to WebRequest.DefaultWebProxy.
                string Proxy = IConnectAppServer.ProxySetting;
                if (!string.IsNullOrEmpty(Proxy))
                {
                    string[] ProxyInfo = Proxy.Split('$');
                    if (ProxyInfo[0].Length > 0)
                    {
                        WebProxy wp = new WebProxy(ProxyInfo[0]);
                        if (ProxyInfo.Length > 2)
                            wp.Credentials = new NetworkCredential(ProxyInfo[1], ProxyInfo[2]);
                        return wp;
                    }
                }
                return WebRequest.DefaultWebProxy;
            }
        }
        public enum Operation
        {
            /// <summary>
            /// Null is the value only before the first operation of this instance.
            /// </summary>
            Null, Regist, Validate, GetResource, OtherInfo, GetAD, Activate
        }

        /// <summary>
        /// 异步验证是否需要更新资源
        /// </summary>
        /// <param name="LocalResourceTime">本地资源的时间</param>
        public void ValidateAsync(string LocalResourceTime)
        {
            enumOperation = Operation.Validate;
            // Runs asynchronously, so the outcome arrives through the completion handler and
            // ServiceCompleted.
            RegistToServerAsync(new string[] { "VALIDATE"
                                             , IConnectAppServer.SN
                                             , IDE.ReadHDSN()
                                             , LocalResourceTime});
        }

        public void Validate(string LocalResourceTime)
        {
            enumOperation = Operation.Validate;
            RegistToServer(new string[] { "VALIDATE"
                                             , IConnectAppServer.SN
                                             , IDE.ReadHDSN()
                                             , LocalResourceTime});
        }

        /// <summary>
        /// 使用账号密码验证
        /// </summary>
        public String Validate(string LocalResourceTime, string User, string Pass)
        {
            enumOperation = Operation.Validate;
            // User and Pass fill the Sn and HardID slots of the VALIDATE request, and the stored
            // result's UpdateCount is returned.
            _XMLObject = new XMLObject(RegistToServer(new string[] { "VALIDATE"
                                             , User
                                             , Pass
                                             , LocalResourceTime}), enumOperation);
            return _XMLObject.UpdateCount;
        }
        /// <summary>
        /// 账号激活状态
        /// </summary>
        /// <returns>1激活0未激活</returns>
        public String GetActivateStatus(string User)
        {
            enumOperation = Operation.Activate;
            // ACTIVATE sends only the user, in the Sn tag, and the status string is read from the
            // parsed reply.
            _XMLObject = new XMLObject(RegistToServer(new string[] { "ACTIVATE"
                                             , User}), enumOperation);
            return _XMLObject.ActivateStatus;
        }

        /// <summary>
        /// 取得最新资源
        /// </summary>
        /// <param name="LocalResourceTime">本地资源的时间</param>
        public void GetResource(string LocalResourceTime)
        {
            enumOperation = Operation.GetResource;
            _XMLObject = new XMLObject(RegistToServer(new string[] { "GETRESOURCE"
                                             , IConnectAppServer.SN
                                             , IDE.ReadHDSN()
                                             , LocalResourceTime}), enumOperation);
        }

        public void GetResource(string Pass,string LocalResourceTime)
        {
            enumOperation = Operation.GetResource;
            // Works the same as the other overload, except that Pass is sent in the HardID slot in
            // place of the local hardware identifier.
            _XMLObject = new XMLObject(RegistToServer(new string[] { "GETRESOURCE"
                                             , IConnectAppServer.SN
                                             , Pass
                                             , LocalResourceTime}), enumOperation);
        }

        /// <summary>
        /// 取得网络时间 同时通知服务器本机的服务信息等
        /// </summary>
        public void GetOtherInfo()
        {
            enumOperation = Operation.OtherInfo;
            RegistToServerAsync(new string[] { "OTHERINFO"
                                             , IConnectAppServer.SN
                                             , IDE.ReadHDSN() });
        }

        /// <summary>
        /// 取得网络时间 同时通知服务器本机的服务信息等
        /// </summary>
        public void GetOtherInfo(string User, string Pass)
        {
            enumOperation = Operation.OtherInfo;
            // User and Pass take the Sn and HardID slots in place of the serial and the hardware
            // identifier.
            RegistToServerAsync(new string[] { "OTHERINFO"
                                             , User
                                             , Pass});
        }

        public void GetADAsync()
        {
            enumOperation = Operation.GetAD;
            // A GETAD request carries only the header and the Operate tag.
            RegistToServerAsync(new string[] { "GETAD"});
        }


        /// <summary>
        /// Lets callers pass fixed values instead of implementing IConnectAppServer themselves.
        /// </summary>
        public ConnectAppServer(string SN, string ProxySetting, int ApplicationID)
            : this(new DefaultSetting(SN, ProxySetting, ApplicationID))
        {
        }


        /// <summary>
        /// A fixed-value settings object that returns exactly what the constructor received.
        /// </summary>
        class DefaultSetting : IConnectAppServer
        {
            string _SN;
            string _ProxySetting;
            int _ApplicationID;
            public DefaultSetting(string SN, string ProxySetting, int ApplicationID)
            {
                _SN = SN;
                _ProxySetting = ProxySetting;
                _ApplicationID = ApplicationID;
            }
            #region IConnectAppServer 成员

            string IConnectAppServer.SN
            {
                get { return _SN; }
            }

            string IConnectAppServer.ProxySetting
            {
                get { return _ProxySetting; }
            }

            int IConnectAppServer.ApplicationID
            {
                get { return _ApplicationID; }
            }

            void IConnectAppServer.ServiceCompleted(ConnectAppServer ConnectServer)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            #endregion
        }


    }
}
