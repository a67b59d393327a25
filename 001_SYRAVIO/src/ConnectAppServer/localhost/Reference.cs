/*
 * A SOAP client for the registration service's single NewRegistService operation, which sends one
 * XML string and returns one string. The synchronous call goes straight through Invoke. The
 * asynchronous call passes a cached SendOrPostCallback to InvokeAsync. When the call finishes,
 * OnNewRegistServiceOperationCompleted repacks the base class's InvokeCompletedEventArgs as
 * NewRegistServiceCompletedEventArgs and raises NewRegistServiceCompleted. Reading Result from
 * those args rethrows the call's error, or reports cancellation, before it returns the string.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace ConnectAppServer.localhost
{
    /// <summary>
    /// 注册服务器 Service1 的 Web 服务客户端代理
    /// </summary>
    [WebServiceBinding(Name = "Service1Soap", Namespace = "http://tempuri.org/")]
    public partial class Service1 : SoapHttpClientProtocol
    {
        /// <summary>
        /// Created on the first asynchronous call and reused for every later one.
        /// </summary>
        private System.Threading.SendOrPostCallback NewRegistServiceOperationCompleted;

        public event NewRegistServiceCompletedEventHandler NewRegistServiceCompleted;

        public Service1(string url)
        {
            // Every call made through this proxy goes to this endpoint.
            this.Url = url;
        }

        [SoapDocumentMethod("http://tempuri.org/NewRegistService", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string NewRegistService(string xmlParam)
        {
            // With the wrapped literal style the response carries one return value, so the array
            // has the string at index 0.
            object[] results = this.Invoke("NewRegistService", new object[] { xmlParam });
            return ((string)(results[0]));
        }

        public void NewRegistServiceAsync(string xmlParam)
        {
            // Builds the callback only once per proxy instance.
            if ((this.NewRegistServiceOperationCompleted == null))
                this.NewRegistServiceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnNewRegistServiceOperationCompleted);
            // The user state is null, so a handler cannot tell overlapping calls apart by
            // e.UserState.
            this.InvokeAsync("NewRegistService", new object[] { xmlParam }, this.NewRegistServiceOperationCompleted, null);
        }

        private void OnNewRegistServiceOperationCompleted(object arg)
        {
            // If nothing has subscribed, the completed result is discarded.
            if ((this.NewRegistServiceCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.NewRegistServiceCompleted(this, new NewRegistServiceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }

    public delegate void NewRegistServiceCompletedEventHandler(object sender, NewRegistServiceCompletedEventArgs e);

    public partial class NewRegistServiceCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;

        internal NewRegistServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public string Result
        {
            get
            {
                // Throws the stored error, or reports cancellation, so results are read only from
                // a call that completed normally.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
