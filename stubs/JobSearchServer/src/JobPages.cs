// Stand-in for the job-search server's web pages (the addresses GetUrl hands out, and the
// register and forgot-password pages of the login dialog). Pages are built from jobs.xml.
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Xml;
using SYRAVIO.VALBETOR.UI;

namespace JobSearchServer
{
    /// <summary>
    /// 求职服务器的页面
    /// </summary>
    public class JobPages
    {
        private readonly JobData m_Data;
        private readonly string m_BaseUrl;

        public JobPages(JobData Data, string BaseUrl)
        {
            m_Data = Data;
            m_BaseUrl = BaseUrl;
        }

        /// <summary>
        /// 按页面名称(名称.aspx 或 名称.htm, 不分大小写)生成页面; 没有这个页面时返回 null
        /// </summary>
        public string Build(string Name, NameValueCollection Query, string PostData)
        {
            XmlElement page = m_Data.GetPage(Name);
            StringBuilder body = new StringBuilder();
            string title;
            switch (Name.ToLowerInvariant())
            {
                case "positioninfo":
                    title = "职位信息";
                    XmlElement job = m_Data.GetJob(Query["id"] ?? "");
                    if (job == null)
                        body.Append("<p>没有这个职位</p>");
                    else
                        AppendJob(body, job, true);
                    break;
                case "companyinfo":
                    title = "企业信息";
                    XmlElement company = m_Data.GetCompany(Query["id"] ?? "");
                    if (company == null)
                    {
                        body.Append("<p>没有这个企业</p>");
                        break;
                    }
                    body.Append("<h2 id=\"company\">").Append(Html(company.GetAttribute("Name"))).Append("</h2>");
                    body.Append("<p>").Append(Html(company.GetAttribute("City"))).Append(" ").Append(Html(company.InnerText)).Append("</p><ul>");
                    foreach (XmlElement j in m_Data.AllJobs)
                        if (j.GetAttribute("CompanyID") == company.GetAttribute("ID"))
                            body.Append("<li><a href=\"actiondo:JobSearch_GoPosition=").Append(j.GetAttribute("ID")).Append("\">")
                                .Append(Html(j.GetAttribute("Title"))).Append("</a></li>");
                    body.Append("</ul>");
                    break;
                case "searchresult":
                    title = "职位搜索结果";
                    // 条件: 主程序以 SymmetricMethod 加密的搜索页字段
                    // (city=地区^地区名&...&jobtype=职位类型&...&KEYWORD=关键字)
                    string text = Query["condition"];
                    NameValueCollection condition = HttpUtility.ParseQueryString(string.IsNullOrEmpty(text) ? "" : SymmetricMethod.Decrypt(text), Encoding.UTF8);
                    string keyword = condition["KEYWORD"] ?? "", jobtype = (condition["jobtype"] ?? "").Replace("-不限-", "");
                    string[] area = (condition["city"] ?? "").Split(new char[] { '^' }, StringSplitOptions.RemoveEmptyEntries);
                    string ids = "";
                    body.Append("<table id=\"joblist\">");
                    foreach (XmlElement j in m_Data.AllJobs)
                    {
                        if (keyword.Length > 0 && j.GetAttribute("Title").IndexOf(keyword) == -1 && j.InnerText.IndexOf(keyword) == -1)
                            continue;
                        if ((jobtype.Length > 0 && j.GetAttribute("Type") != jobtype) || (area.Length > 0 && Array.IndexOf(area, j.GetAttribute("City")) == -1))
                            continue;
                        ids += (ids.Length > 0 ? "," : "") + j.GetAttribute("ID");
                        AppendJob(body, j, false);
                    }
                    body.Append("</table>");
                    body.Append("<p><a href=\"actiondo:meldeza_task_update=").Append(ids).Append("\">保存到文件夹</a> ");
                    body.Append("<a href=\"actiondo:meldeza_task_go_sendmail=").Append(ids).Append("\">发送简历</a></p>");
                    break;
                case "search":
                    title = "职位搜索条件";
                    body.Append("<form action=\"Search.aspx\" method=\"get\">");
                    body.Append("<input type=\"hidden\" id=\"chk\" name=\"chk\" value=\"1\" />");
                    body.Append("<input type=\"hidden\" id=\"jobarea\" name=\"jobarea\" value=\"\" /><input type=\"hidden\" id=\"hidJobArea\" name=\"hidJobArea\" value=\"\" />");
                    body.Append("<input type=\"hidden\" id=\"industrytype\" name=\"industrytype\" value=\"\" />");
                    body.Append("<input type=\"hidden\" id=\"funtype\" name=\"funtype\" value=\"\" /><input type=\"hidden\" id=\"hidFuntype\" name=\"hidFuntype\" value=\"\" />");
                    body.Append("职位类型 <select id=\"TypeDrop1\" name=\"TypeDrop1\"><option>-不限-</option><option>全职</option><option>兼职</option></select> ");
                    body.Append("发布时间 <select id=\"TimeDrop1\" name=\"TimeDrop1\"><option>-不限-</option><option>3,三天内</option><option>7,一周内</option></select><br/>");
                    body.Append("任务名称 <input type=\"text\" id=\"searchtxt\" name=\"searchtxt\" value=\"\" /> ");
                    body.Append("关键字 <input type=\"text\" id=\"keyword\" name=\"keyword\" value=\"\" /><br/>");
                    body.Append("</form>");
                    // 提交由主程序截下(地址中的 SubmitType: 0 保存, 1 保存并搜索), 它从本页的字段读出条件
                    if (Query["SubmitType"] != null)
                        body.Append("<p id=\"submitted\">条件已提交</p>");
                    string submit = m_BaseUrl + "page/Search.aspx?sn=" + Uri.EscapeDataString(Query["sn"] ?? "") + "&SubmitType=";
                    body.Append("<p><a href=\"").Append(Html(submit + "0")).Append("\">保存</a> ");
                    body.Append("<a href=\"").Append(Html(submit + "1")).Append("\">保存并搜索</a></p>");
                    break;
                case "sendmail":
                    title = "发送简历";
                    AppendSendMail(body, Query["userinfo"]);
                    break;
                case "regist":
                    title = "申请账号";
                    body.Append("<p>请与求职服务的管理员联系申请账号。</p>");
                    break;
                case "forgetpassword":
                    title = "忘记密码";
                    body.Append("<p>请与求职服务的管理员联系重设密码。</p>");
                    break;
                case "resume":
                    title = "编辑简历";
                    body.Append("<p>简历编号: ").Append(Html(Query["sn"])).Append("</p>");
                    XmlElement resume = m_Data.GetResume(Query["sn"]);
                    if (resume != null)
                        body.Append("<h2>").Append(Html(resume.GetAttribute("Name"))).Append("</h2><p>").Append(Html(resume.InnerText)).Append("</p>");
                    break;
                default:
                    if (page == null)
                        return null;
                    title = page.GetAttribute("Title");
                    // 其余页面列出收到的参数和提交的内容
                    body.Append("<dl>");
                    foreach (string key in Query.AllKeys)
                        body.Append("<dt>").Append(Html(key)).Append("</dt><dd>").Append(Html(Query[key])).Append("</dd>");
                    body.Append("</dl>");
                    if (!string.IsNullOrEmpty(PostData))
                        body.Append("<pre id=\"postdata\">").Append(Html(PostData)).Append("</pre>");
                    break;
            }
            return "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><title>" + Html(title)
                + "</title></head><body><h1>" + Html(title) + "</h1>" + body + "</body></html>";
        }

        /// <summary>
        /// 发送简历页: userinfo 为主程序发来的职位列表(JobList, 见 EntityJob.GetMaliXmlTable), 其中 Items
        /// 为本服务器 GetItems 给出的职位. 每个职位一个 check1 选框, 值为 编号^职位^来源; mod 为简历地址,
        /// iframehtml 为简历的内容
        /// </summary>
        private void AppendSendMail(StringBuilder body, string Userinfo)
        {
            XmlDocument list = new XmlDocument();
            try
            {
                list.LoadXml(Userinfo ?? "");
            }
            catch (XmlException)
            {
                body.Append("<p>没有职位列表</p>");
                return;
            }
            string sn = list.DocumentElement.GetAttribute("SN");
            XmlElement resume = m_Data.GetResume(sn);
            if (resume == null)
            {
                body.Append("<p>没有这个用户的简历</p>");
                return;
            }
            body.Append("<input type=\"hidden\" id=\"mod\" name=\"mod\" value=\"").Append(Html("resume.htm?sn=" + Uri.EscapeDataString(sn))).Append("\" />");
            body.Append("<input type=\"hidden\" id=\"iframehtml\" name=\"iframehtml\" value=\"")
                .Append(Html("<DIV><SPAN id=resume_username>" + HttpUtility.HtmlEncode(resume.GetAttribute("Name")) + "</SPAN><P>" + HttpUtility.HtmlEncode(resume.InnerText) + "</P></DIV>")).Append("\" />");
            body.Append("<p>简历: ").Append(Html(resume.GetAttribute("Name"))).Append("</p><table id=\"joblist\">");
            XmlDocument items = new XmlDocument();
            items.LoadXml(list.DocumentElement.SelectSingleNode("Items").InnerText);
            foreach (XmlElement item in items.DocumentElement.SelectNodes("Job"))
            {
                XmlElement job = m_Data.GetJob(item.GetAttribute("ID"));
                string source = job.GetAttribute("Source").Length > 0 ? job.GetAttribute("Source") : "oracle";
                body.Append("<tr><td><input type=\"checkbox\" name=\"check1\" value=\"")
                    .Append(Html(item.GetAttribute("ID") + "^" + item.GetAttribute("Title") + "^" + source)).Append("\" /></td>");
                body.Append("<td>").Append(Html(item.GetAttribute("Title"))).Append("</td><td>").Append(Html(item.GetAttribute("Company"))).Append("</td></tr>");
            }
            body.Append("</table>附件 <input type=\"file\" id=\"uploadfile\" name=\"uploadfile\" />");
            body.Append("<p><a href=\"actiondo:meldeza_task_go_sendmailsumbit\">发送简历</a></p>");
        }

        private void AppendJob(StringBuilder body, XmlElement job, bool Detail)
        {
            XmlElement company = m_Data.GetCompany(job.GetAttribute("CompanyID"));
            string name = company == null ? "" : company.GetAttribute("Name");
            if (Detail)
            {
                body.Append("<h2 id=\"title\">").Append(Html(job.GetAttribute("Title"))).Append("</h2>");
                body.Append("<p><a href=\"actiondo:JobSearch_GoEnterprise=").Append(job.GetAttribute("CompanyID")).Append("\">").Append(Html(name)).Append("</a></p>");
                body.Append("<p>").Append(Html(job.GetAttribute("City"))).Append(" ").Append(Html(job.GetAttribute("Type"))).Append(" ")
                    .Append(Html(job.GetAttribute("Salary"))).Append(" ").Append(Html(job.GetAttribute("ReleaseTime"))).Append("</p>");
                body.Append("<p id=\"desc\">").Append(Html(job.InnerText)).Append("</p>");
                return;
            }
            body.Append("<tr><td><input type=\"checkbox\" name=\"check1\" value=\"").Append(job.GetAttribute("ID")).Append("\" /></td>");
            body.Append("<td><a href=\"actiondo:JobSearch_GoPosition=").Append(job.GetAttribute("ID")).Append("\">").Append(Html(job.GetAttribute("Title"))).Append("</a></td>");
            body.Append("<td><a href=\"actiondo:JobSearch_GoEnterprise=").Append(job.GetAttribute("CompanyID")).Append("\">").Append(Html(name)).Append("</a></td>");
            body.Append("<td>").Append(Html(job.GetAttribute("City"))).Append("</td><td>").Append(Html(job.GetAttribute("Salary")))
                .Append("</td><td>").Append(Html(job.GetAttribute("ReleaseTime"))).Append("</td></tr>");
        }

        private static string Html(string text)
        {
            return HttpUtility.HtmlEncode(text ?? "");
        }
    }
}
