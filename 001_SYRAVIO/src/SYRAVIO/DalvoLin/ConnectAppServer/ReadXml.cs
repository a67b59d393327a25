/*
 * Static helpers find a child of an XmlNode by XPath and return its text as a string, int,
 * DateTime or bool. A missing node raises ReadXmlException, and any failure in the typed readers
 * raises ReadXmlNodeException. Because ReadXmlNodeException derives from ReadXmlException,
 * catching the base type handles both.
 */
using System;
using System.Xml;

namespace SYRAVIO.DalvoLin.ConnectAppServer
{
    class ReadXml
    {
        #region 静态方法
        public static XmlNode ReadNodeValue(XmlNode node, string selectvalue)
        {
            // The XPath is evaluated relative to node, and a null result throws instead of being
            // returned.
            if (node.SelectSingleNode(selectvalue) != null)
                return node.SelectSingleNode(selectvalue);
            else
                throw new ReadXmlException();
        }

        public static object ReadObjectValue(XmlNode node, string selectvalue)
        {
            return ReadNodeValue(node, selectvalue).InnerText;
        }

        public static string ReadStringValue(XmlNode node, string selectvalue)
        {
            return ReadObjectValue(node, selectvalue).ToString();
        }

        public static int ReadIntValue(XmlNode node, string selectvalue)
        {
            // The catch wraps every failure, so a missing node also comes out of here as
            // ReadXmlNodeException, not ReadXmlException.
            try
            {
                return Convert.ToInt32(ReadObjectValue(node, selectvalue));
            }
            catch
            {
                throw new ReadXmlNodeException();
            }
        }

        public static DateTime ReadDateTimeValue(XmlNode node, string selectvalue)
        {
            try
            {
                return Convert.ToDateTime(ReadObjectValue(node, selectvalue));
            }
            catch
            {
                throw new ReadXmlNodeException();
            }
        }

        public static bool ReadBoolValue(XmlNode node, string selectvalue)
        {
            try
            {
                // Convert.ToBoolean on a string accepts only "true" or "false", ignoring case, so
                // text such as "1" throws and becomes ReadXmlNodeException.
                return Convert.ToBoolean(ReadObjectValue(node, selectvalue));
            }
            catch
            {
                throw new ReadXmlNodeException();
            }
        }
        #endregion
    }

    class ReadXmlException : Exception
    {
        public override string Message
        {
            get
            {
                return "对不起,你访问的节点不存在！";
            }
        }
    }

    class ReadXmlNodeException : ReadXmlException
    {
        public override string Message
        {
            get
            {
                return "对不起,你访问的节点类型转换出错！";
            }
        }
    }
}
