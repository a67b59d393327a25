// Stand-in for the CMS behind the CPMService web service that UploadToCMS.dll calls: the clients
// it accepts (SN and hardware pairs) and its class tree come from cms.xml; each upload it
// accepts is kept as a file in a folder. Requests and answers are the xml strings the client
// builds and reads: <xml><returnvalue>1|0|2</returnvalue>...</xml>.
using System;
using System.Text;
using System.Xml;
using StubServers;

namespace CMSServer
{
    /// <summary>
    /// CMS 的数据: 客户端、栏目树和收到的上传
    /// </summary>
    public class CMSData
    {
        private const string Success = "1";
        private const string Fail = "0";
        private const string UnUpdate = "2";
        private const string FileError = "$FileError$";

        /// <summary>
        /// 每条信息必须带的元素(与客户端 CreateUploadData 写出的相同)
        /// </summary>
        private static readonly string[] ItemFields = { "title", "url", "author", "source", "releasetime", "desc", "content", "images", "appendixs" };

        private readonly XmlDocument m_Data = new XmlDocument();
        private readonly string m_ReceivedFolder;

        public CMSData(string DataFile, string ReceivedFolder)
        {
            m_Data.Load(DataFile);
            m_ReceivedFolder = ReceivedFolder;
        }

        /// <summary>
        /// Validate: &lt;Upload&gt;&lt;sn/&gt;&lt;hardware/&gt;&lt;webservice/&gt;&lt;/Upload&gt;, "1" 为列出的 SN 与硬件信息, 否则 "0"
        /// </summary>
        public string Validate(string xml)
        {
            XmlElement request = Load(xml);
            if (request == null)
                return Answer(Fail, "验证信息格式不对");
            if (!IsClient(Text(request, "sn"), Text(request, "hardware"), true))
                return Answer(Fail, "SN或硬件信息不符");
            return Answer(Success, null);
        }

        /// <summary>
        /// GetClassInfo: &lt;xml&gt;&lt;sn/&gt;&lt;updatetime/&gt;&lt;/xml&gt;; 栏目树的时间相同时为 "2",
        /// 否则 "1" 带 updatetime 和 UpdateInfo(class 元素, 带 id 与 name, 可嵌套)
        /// </summary>
        public string GetClassInfo(string xml)
        {
            XmlElement request = Load(xml);
            if (request == null)
                return Answer(Fail, "请求格式不对");
            if (!IsClient(Text(request, "sn"), null, false))
                return Answer(Fail, "SN不符");
            XmlElement classes = (XmlElement)m_Data.SelectSingleNode("/CMSData/Classes");
            string updateTime = classes.GetAttribute("updatetime");
            if (Text(request, "updatetime") == updateTime)
                return Answer(UnUpdate, null);

            XmlDocument answer = new XmlDocument();
            XmlElement root = answer.CreateElement("xml");
            answer.AppendChild(root);
            Append(root, "returnvalue", Success);
            Append(root, "updatetime", updateTime);
            XmlElement info = answer.CreateElement("UpdateInfo");
            root.AppendChild(info);
            foreach (XmlNode node in classes.ChildNodes)
                if (node.NodeType == XmlNodeType.Element)
                    info.AppendChild(answer.ImportNode(node, true));
            return root.OuterXml;
        }

        /// <summary>
        /// TransfersInfo: &lt;xml&gt;&lt;sn/&gt;&lt;DirID/&gt;&lt;items&gt;&lt;item&gt;...&lt;/item&gt;&lt;/items&gt;&lt;/xml&gt;;
        /// 检查后存入文件夹, "1" 的 msg 为收到的条数
        /// </summary>
        public string TransfersInfo(string xml)
        {
            XmlElement request = Load(xml);
            if (request == null)
                return Answer(Fail, "上传信息格式不对");
            if (!IsClient(Text(request, "sn"), null, false))
                return Answer(Fail, "SN不符");
            string dirID = Text(request, "DirID");
            XmlElement dir = dirID == null ? null : (XmlElement)m_Data.SelectSingleNode("/CMSData/Classes//class[@id=" + SoapServer.Quote(dirID.Trim()) + "]");
            if (dir == null)
                return Answer(Fail, "没有这个栏目: " + dirID);
            XmlNode items = request.SelectSingleNode("items");
            if (items == null || items.SelectNodes("item").Count == 0)
                return Answer(Fail, "没有要上传的信息");

            int count = 0;
            foreach (XmlElement item in items.SelectNodes("item"))
            {
                foreach (string field in ItemFields)
                    if (item.SelectSingleNode(field) == null)
                        return Answer(Fail, "第" + (count + 1) + "条信息缺少 " + field);
                if (!CheckFiles(item.SelectSingleNode("images"), "image") || !CheckFiles(item.SelectSingleNode("appendixs"), "appendix"))
                    return Answer(Fail, "第" + (count + 1) + "条信息的文件不对");
                count++;
            }

            SoapServer.Keep(request.OwnerDocument, m_ReceivedFolder, "TransfersInfo_" + dirID.Trim());
            Console.WriteLine("TransfersInfo: " + count + " -> " + dir.GetAttribute("name"));
            return Answer(Success, "已接收" + count + "条信息");
        }

        /// <summary>
        /// 图片与附件: 每个都带 link, 内容为客户端编码的文件(UTF-16 文本经 UTF-8 再 Base64), 或客户端读不到时的 $FileError$
        /// </summary>
        private static bool CheckFiles(XmlNode group, string name)
        {
            foreach (XmlNode file in group.ChildNodes)
            {
                if (file.NodeType != XmlNodeType.Element)
                    continue;
                if (file.Name != name || file.Attributes["link"] == null)
                    return false;
                if (file.InnerText == FileError)
                    continue;
                try
                {
                    Encoding.Unicode.GetBytes(Encoding.UTF8.GetString(Convert.FromBase64String(file.InnerText)));
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// SN(以及给出时的硬件信息)是否为 cms.xml 中列出的客户端
        /// </summary>
        private bool IsClient(string SN, string HardWare, bool CheckHardWare)
        {
            if (string.IsNullOrEmpty(SN))
                return false;
            foreach (XmlElement client in m_Data.SelectNodes("/CMSData/Clients/Client"))
            {
                if (client.GetAttribute("SN") == SN && (!CheckHardWare || client.GetAttribute("HardWare") == HardWare))
                    return true;
            }
            return false;
        }

        private static XmlElement Load(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return null;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(xml);
            }
            catch (XmlException)
            {
                return null;
            }
            return doc.DocumentElement;
        }

        private static string Text(XmlElement parent, string name)
        {
            XmlNode node = parent.SelectSingleNode(name);
            return node == null ? null : node.InnerText;
        }

        private static void Append(XmlElement parent, string name, string text)
        {
            XmlElement e = parent.OwnerDocument.CreateElement(name);
            e.InnerText = text;
            parent.AppendChild(e);
        }

        /// <summary>
        /// 回答: &lt;xml&gt;&lt;returnvalue/&gt;&lt;msg/&gt;&lt;/xml&gt;, 没有声明, 客户端取 FirstChild
        /// </summary>
        private static string Answer(string ReturnValue, string Msg)
        {
            XmlDocument answer = new XmlDocument();
            XmlElement root = answer.CreateElement("xml");
            answer.AppendChild(root);
            Append(root, "returnvalue", ReturnValue);
            if (Msg != null)
                Append(root, "msg", Msg);
            return root.OuterXml;
        }
    }
}
