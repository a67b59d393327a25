/*
 * A SOAP client for the user validation service that implements IQueryValidateServer.
 * GET_USER_CHECK sends a name and password and returns the service's reply string.
 * JobSearchFromServer.Login accepts the account only when that reply is exactly "1".
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace JobSearch.Validate
{
    /// <summary>
    /// 用户验证服务 ValidateService 的 Web 服务客户端代理
    /// </summary>
    [WebServiceBinding(Name = "ValidateServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class ValidateService : SoapHttpClientProtocol, global::SYRAVIO.DalvoLin.JobSearch.IQueryValidateServer
    {
        public ValidateService(string url)
        {
            this.Url = url;
        }

        [SoapDocumentMethod("http://tempuri.org/GET_USER_CHECK", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string GET_USER_CHECK(string uname, string pwd)
        {
            // Name and password travel as plain request elements to the URL set in the
            // constructor.
            object[] results = this.Invoke("GET_USER_CHECK", new object[] { uname, pwd });
            return ((string)(results[0]));
        }
    }
}
