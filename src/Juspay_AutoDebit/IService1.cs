/*
 * WCF contract for a web service with two JSON POST operations: one bound to a typed request, one
 * taking the raw message.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;



namespace Juspay_AutoDebit
{
    [ServiceContract]
    public interface IService1
    {
        [OperationContract]
        [WebInvoke(UriTemplate = "/JusPay_MandateExecution", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        string ProcessRequest(Juspay_Req_Struct request);

        /// <summary>
        /// Taking a Message leaves the body unbound, so the implementation receives it unparsed.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "/JusPay_WebHook", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        string ProcessWebHook(System.ServiceModel.Channels.Message req);
    }
}
