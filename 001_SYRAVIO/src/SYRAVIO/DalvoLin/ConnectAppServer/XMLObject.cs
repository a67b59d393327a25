/*
 * Parses an XML reply string once and exposes values found under its first child node as lazily
 * read properties. Each cached property reads its node through ReadXml on first access and stores
 * the result in a field where null means "not yet read". Any failure becomes an empty string, so
 * later calls return the cached value without reading again. The Operation passed to the
 * constructor only decides how RegistResults reads the document. Resume is read again on every
 * access.
 */
using System.Xml;
using Operation = SYRAVIO.DalvoLin.ConnectAppServer.ConnectAppServer.Operation;

namespace SYRAVIO.DalvoLin.ConnectAppServer
{
    public class XMLObject
    {
        /// <summary>
        /// Every property queries relative to FirstChild, so the root element must be the first
        /// node, with no XML declaration or comment before it.
        /// </summary>
        XmlDocument _XmlDocument;
        Operation _enumOperation; //判断返回的XML字符串类型

        #region XML解析字段定义
        /// <summary>
        /// These fields use null to mean "not yet read". After the first access they hold the node
        /// text, or "" when the node is missing.
        /// </summary>
        string _Error = null;        //错误提示
        string _UpdateCount = null;  //升级文件数
        string _ActivateStatus = null;
        string _SN = null;
        string _NoteDate = null;
        string[] _RegistResults = null; //升级文件的内容，应用组件信息
        string _UrlADImage = null;   //广告图片地址
        XmlNode _xnRollInfo = null;  //广告文字滚动信息
        /// <summary>
        /// 邮箱密码
        /// </summary>
        private string _MailPwd = null;
        /// <summary>
        /// 邮箱设置
        /// </summary>
        private string _MailSet = null;


        #endregion

        /// <summary>
        /// XML序列化到XmlDocument
        /// </summary>
        /// <param name="strParam"></param>
        /// <param name="enumOperation"></param>
        public XMLObject(string strParam, Operation enumOperation)
        {
            _XmlDocument = new XmlDocument();
            // LoadXml throws on malformed input and nothing here catches it, so a bad reply string
            // makes construction itself fail.
            _XmlDocument.LoadXml(strParam);
            _enumOperation = enumOperation;
        }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Error
        {
            get
            {
                if (_Error == null)
                {
                    try
                    {
                        // A missing Error node and an empty one both give "", so callers cannot
                        // tell the two apart.
                        _Error = ReadXml.ReadStringValue(_XmlDocument.FirstChild, "Error");
                    }
                    catch
                    {
                        _Error = "";
                    }
                }
                return _Error;
            }
        }//public string Error

        /// <summary>
        /// 升级文件数
        /// </summary>
        public string UpdateCount
        {
            get
            {
                if (_UpdateCount == null)
                {
                    try
                    {
                        // The value stays a string and is not converted to a number here, so
                        // non-numeric text passes through unchanged.
                        _UpdateCount = ReadXml.ReadStringValue(_XmlDocument.FirstChild, "UpdateCount");
                    }
                    catch
                    {
                        _UpdateCount = "";
                    }
                }
                return _UpdateCount;
            }
        }//public string UpdateCount

        /// <summary>
        /// 激活状态
        /// </summary>
        public string ActivateStatus
        {
            get
            {
                if (_ActivateStatus == null)
                {
                    try
                    {
                        _ActivateStatus = ReadXml.ReadStringValue(_XmlDocument.FirstChild, "ActivateStatus");
                    }
                    catch
                    {

                        _ActivateStatus = "";
                    }
                }
                return _ActivateStatus;
            }
        }//public string ActivateStatus

        /// <summary>
        /// SN
        /// </summary>
        public string SN
        {
            get
            {
                if (_SN == null)
                {
                    try
                    {
                        // XPath names are case-sensitive, so this matches only an element named
                        // Sn, not SN.
                        _SN = ReadXml.ReadStringValue(_XmlDocument.FirstChild, "Sn");
                    }
                    catch
                    {

                        _SN = "";
                    }
                }
                return _SN;
            }
        }//public string SN 

        /// <summary>
        /// 本机是否存在服务端的临时备份
        /// </summary>
        public bool Resume
        {
            get
            {
                // Not cached: each access reads the node again.
                try
                {
                    return ReadXml.ReadBoolValue(_XmlDocument.FirstChild, "Resume");
                }
                catch
                {
                    // Also reached when the text is not "true" or "false". For example, "1" makes
                    // ReadBoolValue throw and this returns false.
                    return false; //如果没有resume这个节点，直接返回false
                }
            }
        }//public bool Resume

        /// <summary>
        /// 现在的登录日期（标准时间）
        /// </summary>
        public string NoteDate
        {
            get
            {
                if (_NoteDate == null)
                {
                    try
                    {
                        _NoteDate = ReadXml.ReadStringValue(_XmlDocument.FirstChild, "NoteDate");
                    }
                    catch
                    {
                        _NoteDate = "";
                    }
                }
                return _NoteDate;
            }
        }//public string NoteDate

        /// <summary>
        /// 升级文件信息
        /// </summary>
        public string[] RegistResults
        {
            get
            {
                if (_RegistResults == null)
                {
                    try
                    {
                        // Operation values other than these two cases leave _RegistResults null,
                        // so the property returns null and runs the switch again on the next
                        // access.
                        switch (_enumOperation)
                        {
                            case Operation.GetResource:
                                // One slot per child of UpdateResource:
                                // <UpdateResource><F>a</F><F>b</F></UpdateResource> yields
                                // {"a","b"}. Each entry is the child's InnerText, so nested markup
                                // is flattened to text.
                                _RegistResults = new string[ReadXml.ReadNodeValue(_XmlDocument.FirstChild, "UpdateResource").ChildNodes.Count];
                                for (int i = 0; i < ReadXml.ReadNodeValue(_XmlDocument.FirstChild, "UpdateResource").ChildNodes.Count; i++)
                                {
                                    _RegistResults[i] = ReadXml.ReadNodeValue(_XmlDocument.FirstChild, "UpdateResource").ChildNodes[i].InnerText;
                                }
                                break;
                            case Operation.OtherInfo:
                                _RegistResults = new string[1];
                                // InnerXml keeps the markup inside Resource, so the single entry
                                // is an XML fragment rather than plain text.
                                _RegistResults[0] = ReadXml.ReadNodeValue(_XmlDocument.FirstChild, "Resource").InnerXml;
                                break;
                        }
                    }
                    catch
                    {
                        // Any failure, including a missing UpdateResource or Resource node, gives
                        // a one-element array holding "", which is then cached.
                        _RegistResults = new string[1];
                        _RegistResults[0] = "";
                    }
                }
                return _RegistResults;
            }
        }//public string[] RegistResults

        /// <summary>
        /// 获得广告图片的地址
        /// </summary>
        public string UrlADImage
        {
            get
            {
                if (_UrlADImage == null)
                {
                    try
                    {
                        // If the Url attribute is missing, the indexer returns null, and the
                        // resulting NullReferenceException is caught below, giving "".
                        _UrlADImage = ReadXml.ReadNodeValue(_XmlDocument.FirstChild, "Resource/AD/Image").Attributes["Url"].Value;
                    }
                    catch
                    {
                        _UrlADImage = "";
                    }
                }
                return _UrlADImage;
            }
        }//public string UrlADImage

        /// <summary>
        /// 返回Xml中广告文字的结点
        /// </summary>
        public XmlNode xnRollInfo
        {
            get
            {
                if (_xnRollInfo == null)
                {
                    try
                    {
                        _xnRollInfo = ReadXml.ReadNodeValue(_XmlDocument.FirstChild, "Resource/AD/RollInfo");
                    }
                    catch
                    {
                        // This second lookup returns null when the node is absent. The property
                        // then yields null, and because the field stays null it searches again on
                        // each access.
                        _xnRollInfo = _XmlDocument.FirstChild.SelectSingleNode("Resource/AD/RollInfo");
                    }
                }
                return _xnRollInfo;
            }
        }//public XmlNode xnRollInfo

        /// <summary>
        /// 邮箱密码
        /// </summary>
        public string MailPwd
        {
            get
            {
                if (this._MailPwd == null)
                {
                    try
                    {
                        // Reads the Password element. As with the other cached values, a missing
                        // node is stored as "".
                        this._MailPwd = ReadXml.ReadStringValue(this._XmlDocument.FirstChild, "Password");
                    }
                    catch
                    {
                        this._MailPwd = "";
                    }
                }
                return _MailPwd;
            }
        }
        /// <summary>
        /// 邮箱配置
        /// </summary>
        public string MailSet
        {
            get
            {
                if (this._MailSet == null)
                {
                    try
                    {
                        // Text of the MailSet element under the root node, cached as "" when the
                        // element is absent.
                        this._MailSet = ReadXml.ReadStringValue(this._XmlDocument.FirstChild, "MailSet");
                    }
                    catch
                    {
                        this._MailSet = "";
                    }
                }
                return this._MailSet;
            }
        }
    }//public class XMLObject
}//namespace SYRAVIO.DalvoLin.ConnectAppServer
