// Stand-in for the job-search server's data (jobs, companies, accounts) behind the QueryJob and
// Validate web services that JobSearch.dll calls. It reads them from jobs.xml and keeps what it
// is sent (résumé mailings) as files in a folder.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using StubServers;

namespace JobSearchServer
{
    /// <summary>
    /// 求职服务器的数据: 职位、企业、账号和页面地址
    /// </summary>
    public class JobData
    {
        private readonly XmlDocument m_Data = new XmlDocument();
        private readonly string m_SentFolder;

        public JobData(string DataFile, string SentFolder)
        {
            m_Data.Load(DataFile);
            m_SentFolder = SentFolder;
        }

        public XmlElement GetJob(string id)
        {
            return (XmlElement)m_Data.SelectSingleNode("/JobData/Jobs/Job[@ID=" + SoapServer.Quote(id.Trim()) + "]");
        }

        public XmlElement GetCompany(string id)
        {
            return (XmlElement)m_Data.SelectSingleNode("/JobData/Companies/Company[@ID=" + SoapServer.Quote(id.Trim()) + "]");
        }

        /// <summary>
        /// 序列号所对应的简历; 没有时为 null
        /// </summary>
        public XmlElement GetResume(string SN)
        {
            return (XmlElement)m_Data.SelectSingleNode("/JobData/Resumes/Resume[@SN=" + SoapServer.Quote(SN ?? "") + "]");
        }

        public XmlNodeList AllJobs
        {
            get { return m_Data.SelectNodes("/JobData/Jobs/Job"); }
        }

        public XmlElement GetPage(int Type)
        {
            return (XmlElement)m_Data.SelectSingleNode("/JobData/Pages/Page[@Type='" + Type + "']");
        }

        /// <summary>
        /// 按名称(不分大小写)找页面
        /// </summary>
        public XmlElement GetPage(string Name)
        {
            foreach (XmlElement page in m_Data.SelectNodes("/JobData/Pages/Page"))
                if (string.Equals(page.GetAttribute("Name"), Name, StringComparison.OrdinalIgnoreCase))
                    return page;
            return null;
        }

        /// <summary>
        /// GET_USER_CHECK: "1" 为账号和密码相符, "0" 为不符
        /// </summary>
        public string CheckUser(string uname, string pwd)
        {
            foreach (XmlElement user in m_Data.SelectNodes("/JobData/Users/User"))
            {
                if (user.GetAttribute("Name") == uname && user.GetAttribute("Password") == pwd)
                    return "1";
            }
            return "0";
        }

        /// <summary>
        /// GetItems: 以逗号分隔的职位编号所对应的职位
        /// </summary>
        public string GetItems(string ids)
        {
            return WriteJobs(ids, null);
        }

        /// <summary>
        /// GetJobInfo: 同 GetItems, 另有职位说明和职位页面地址(url 加职位编号)
        /// </summary>
        public string GetJobInfo(string ids, string url)
        {
            return WriteJobs(ids, url ?? "");
        }

        /// <summary>
        /// getEnterpriseMail: 各职位所属企业的邮箱, 与编号一一对应, 以逗号分隔, 没有邮箱的为空
        /// </summary>
        public string GetEnterpriseMail(string ids)
        {
            List<string> mails = new List<string>();
            foreach (string id in SplitIds(ids))
            {
                XmlElement job = GetJob(id);
                XmlElement company = job == null ? null : GetCompany(job.GetAttribute("CompanyID"));
                mails.Add(company == null ? "" : company.GetAttribute("Mail"));
            }
            return string.Join(",", mails.ToArray());
        }

        /// <summary>
        /// SendMail: 把简历投递记录存入文件夹, 返回投递到的职位数
        /// </summary>
        public string SendMail(string ids, string resumeinfo)
        {
            XmlDocument sent = new XmlDocument();
            XmlElement root = sent.CreateElement("SendMail");
            sent.AppendChild(root);
            root.SetAttribute("Time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            root.SetAttribute("Resume", resumeinfo ?? "");
            int count = 0;
            foreach (string id in SplitIds(ids))
            {
                if (GetJob(id) == null) continue;
                XmlElement job = sent.CreateElement("Job");
                job.SetAttribute("ID", id);
                root.AppendChild(job);
                count++;
            }
            SoapServer.Keep(sent, m_SentFolder, "SendMail");
            return count.ToString();
        }

        /// <summary>
        /// GetUrl: 类型对应的页面地址, {sn} 取自用户信息中的 sn, {param} 为参数; 没有这一类型时为空
        /// </summary>
        public string GetUrl(string BaseUrl, int Type, string Userinfo, string Param)
        {
            XmlElement page = GetPage(Type);
            if (page == null)
                return "";
            return BaseUrl + page.GetAttribute("Url").Replace("{sn}", Uri.EscapeDataString(ReadSN(Userinfo)))
                .Replace("{param}", Uri.EscapeDataString(Param ?? ""));
        }

        private static string ReadSN(string Userinfo)
        {
            if (string.IsNullOrEmpty(Userinfo))
                return "";
            XmlDocument info = new XmlDocument();
            info.LoadXml("<UserInfo>" + Userinfo + "</UserInfo>");
            XmlNode sn = info.DocumentElement.SelectSingleNode("sn");
            return sn == null ? "" : sn.InnerText;
        }

        private string WriteJobs(string ids, string url)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                w.WriteStartElement("Jobs");
                foreach (string id in SplitIds(ids))
                {
                    XmlElement job = GetJob(id);
                    if (job == null) continue;
                    XmlElement company = GetCompany(job.GetAttribute("CompanyID"));
                    w.WriteStartElement("Job");
                    foreach (string name in new string[] { "ID", "Title", "CompanyID", "City", "Salary", "ReleaseTime", "Type" })
                        w.WriteAttributeString(name, job.GetAttribute(name));
                    w.WriteAttributeString("Company", company == null ? "" : company.GetAttribute("Name"));
                    w.WriteAttributeString("Mail", company == null ? "" : company.GetAttribute("Mail"));
                    if (url != null)
                    {
                        w.WriteAttributeString("Url", url + id.Trim());
                        w.WriteString(job.InnerText);
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            return sb.ToString();
        }

        public static string[] SplitIds(string ids)
        {
            if (string.IsNullOrEmpty(ids))
                return new string[0];
            return ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
