namespace SYRAVIO.DalvoLin.JobSearch
{
    using System;
    using System.CodeDom.Compiler;
    using global::System.Web.Services;
    /// <summary>
    /// 定义到接口层上
    /// </summary>
    internal interface IQueryJobServer
    {
        string GetJobInfo(string ids, string url);

        string SendMail(string ids, string resumeinfo);

        string GetItems(string mParms);

        string getEnterpriseMail(string ids);

        string GetUrl(int Type, string Userinfo, string Param);


    }
}
namespace JobSearch.QueryJob
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.CodeDom.Compiler;

    [GeneratedCodeAttribute("System.Web.Services", "2.0.50727.4927")]
    public delegate void GetItemsCompletedEventHandler(object sender, GetItemsCompletedEventArgs e);
}
