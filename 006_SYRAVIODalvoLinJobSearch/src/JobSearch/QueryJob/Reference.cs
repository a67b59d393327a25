/*
 * A SOAP client for the job query service that also implements IQueryJobServer, so
 * JobSearchFromServer can call it through that interface. Every method follows the same path. It
 * packs its arguments in parameter order into an object array. Invoke posts the request for the
 * named SOAP action to the URL given to the constructor. The method then casts the first element
 * of the reply to a string. All calls here are synchronous and block until the service answers or
 * throws.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace JobSearch.QueryJob
{
    /// <summary>
    /// 职位查询服务 QueryJobService 的 Web 服务客户端代理
    /// </summary>
    [WebServiceBinding(Name = "QueryJobServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class QueryJobService : SoapHttpClientProtocol, global::SYRAVIO.DalvoLin.JobSearch.IQueryJobServer
    {
        /// <summary>
        /// The URL comes from the caller (the JobSearch settings) and is the endpoint for all five
        /// operations.
        /// </summary>
        public QueryJobService(string url)
        {
            this.Url = url;
        }

        [SoapDocumentMethod("http://tempuri.org/GetJobInfo", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetJobInfo(string ids, string url)
        {
            // The argument array follows this method's parameter order, ids then url, which Invoke
            // maps onto the request elements.
            object[] results = this.Invoke("GetJobInfo", new object[] { ids, url });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/SendMail", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string SendMail(string ids, string resumeinfo)
        {
            // The resume text is sent as given, with no encoding beyond the standard XML
            // serialization.
            object[] results = this.Invoke("SendMail", new object[] { ids, resumeinfo });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetItems", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetItems(string mParms)
        {
            // mParms is passed through unchanged as the single request element.
            object[] results = this.Invoke("GetItems", new object[] { mParms });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/getEnterpriseMail", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string getEnterpriseMail(string ids)
        {
            object[] results = this.Invoke("getEnterpriseMail", new object[] { ids });
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/GetUrl", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GetUrl(int Type, string Userinfo, string Param)
        {
            // The order is Type, Userinfo, Param. JobSearchFromServer passes the fourth request
            // line as Userinfo and the third as Param.
            object[] results = this.Invoke("GetUrl", new object[] { Type, Userinfo, Param });
            return ((string)(results[0]));
        }
    }

    public partial class GetItemsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal GetItemsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                // Throws the stored error before the results array is read, so a failed call never
                // returns a value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
