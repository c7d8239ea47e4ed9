/*
 * Connects a payment gateway's mandate-execution API to a chain of insurance back-end services,
 * and logs each call it makes or receives through DAL stored procedures. ProcessRequest fills in
 * an auto-debit order, posts it to the endpoint in the juspay_endpoint setting and returns the
 * gateway's raw reply. ProcessWebHook parses the gateway's callback. For ORDER_SUCCEEDED it runs
 * CreateUpdateMandate, CollectPremium, IssueQuote and IssuePolicy in that order and stops at the
 * first step that does not succeed; any other event runs only CreateUpdateMandate. The generator
 * methods build each step's JSON and IssueApi sends the HTTP POST, while sp_TPA_InsertServiceLog
 * opens a log row per call whose id SP_UpdateLogs later fills with the response.
 */
using Juspay_AutoDebit;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Xml;
using System.Security.Policy;
using Newtonsoft.Json;

namespace Juspay_AutoDebit
{
    /// <summary>
    /// Service implementation behind IService1. It has no fields: each method builds its own DAL,
    /// Hashtable and HTTP client, so calls share no in-memory state and are linked only through the
    /// log row ids the database returns.
    /// </summary>
    public class Service1 : IService1
    {

        /// <summary>
        /// Runs one mandate debit. The caller's request is logged first. The order is then
        /// rewritten, logged again in the form that is sent, and posted with headers from
        /// configuration, and the gateway's reply text is returned unchanged. Two log rows take
        /// part: serviceId for the inbound call and serviceid2 for the outbound one.
        /// </summary>
        public string ProcessRequest(Juspay_Req_Struct reqStruct)
        {
            // One Hashtable is reused for every stored-procedure call. It is cleared before each
            // new set of parameters because Hashtable.Add throws when a key is already present.
            Hashtable hashParam = new Hashtable();
            DAL dal = new DAL();
            string reqMsg = string.Empty;
            int serviceId, serviceid2;
            // Header values are read from appSettings before the try; a missing key yields null.
            string version = ConfigurationManager.AppSettings["version"];
            string merchantId = ConfigurationManager.AppSettings["x-merchantid"];
            string authorization = ConfigurationManager.AppSettings["Authorization"];
            hashParam.Clear();
            hashParam.Add("@RequestUri", @"https://esb.example/Juspay_AutoDebit/Service1.svc/JusPay_MandateExecution");
            // The request is serialized before the order fields are rewritten below, so this row
            // holds the fields exactly as the caller sent them.
            hashParam.Add("@RequestMessage", Newtonsoft.Json.JsonConvert.SerializeObject(reqStruct, Newtonsoft.Json.Formatting.Indented));
            // serviceId names the inbound log row. Only the success path writes the gateway reply
            // into it; the inner catch updates the outbound row and leaves this one without a
            // response.
            serviceId = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
            string jsonResponse = string.Empty;
            JusPay_AutoDebit.JusPay_Success_Resp_Struct successResponse = new JusPay_AutoDebit.JusPay_Success_Resp_Struct();
            JusPay_Failure_Resp_Struct failureResponse = new JusPay_Failure_Resp_Struct();
            // Created outside the try so the finally block can dispose it on every exit, including
            // exceptions that escape the method.
            HttpClient httpClient = new HttpClient();

            // This outer try has only a finally, so an exception raised before the inner try, such
            // as a null order or a rejected header value, leaves the method with no log row
            // updated.
            try
            {
                // udf1 carries the proposal id and also starts order_id. ProcessWebHook reads udf1
                // back as the proposal number, udf2 as proposer name, udf3 as party code and udf4
                // as intermediary code, so these slots have to keep this layout.
                reqStruct.order.udf1 = reqStruct.order.proposal_id;
                // order_id is the proposal id plus the local time's minutes, seconds and four
                // fractional-second digits. For example, proposal P1 sent at 10:42:07.1234 gives
                // P1_42071234.
                reqStruct.order.order_id = reqStruct.order.udf1 + "_" + DateTime.Now.ToString("mmssffff");
                // The gateway's mandate_id is taken from the order's token_id.
                reqStruct.mandate_id = reqStruct.order.token_id;
                reqStruct.order.udf2 = reqStruct.order.proposer_name;
                reqStruct.order.udf3 = reqStruct.order.proposer_party_code;
                reqStruct.order.udf4 = reqStruct.order.intermediary_code;
                // This one serialized string is both the posted body and the outbound log message,
                // so the two always match.
                string requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(reqStruct, Newtonsoft.Json.Formatting.Indented);

                // DefaultRequestHeaders apply to every request this HttpClient sends. The client
                // is created per call, so headers never pile up across calls.
                httpClient.DefaultRequestHeaders.Add("version", version);
                httpClient.DefaultRequestHeaders.Add("x-merchantid", merchantId);
                httpClient.DefaultRequestHeaders.Add("Authorization", authorization);
                string uri = ConfigurationManager.AppSettings["juspay_endpoint"];

                hashParam.Clear();
                hashParam.Add("@RequestUri", uri);
                hashParam.Add("@RequestMessage", requestJson);
                // serviceid2 names the outbound log row. It is opened just before the POST, so the
                // request stays recorded even if the call hangs or fails.
                serviceid2 = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
                try
                {                    
                    // The body is sent as UTF-8 with an application/json content type.
                    StringContent content = new StringContent(requestJson, Encoding.UTF8, "application/json");
                    // Blocks on both async calls with .Result, so a transport or read failure
                    // arrives wrapped in an AggregateException and goes to the inner catch. A
                    // non-success HTTP status does not throw here, so an error body comes back
                    // like any other reply.
                    jsonResponse = httpClient.PostAsync(uri, content).Result.Content.ReadAsStringAsync().Result;
                    hashParam.Clear();
                    hashParam.Add("@Id", serviceid2);
                    hashParam.Add("@ResMessage", jsonResponse);
                    // The outbound row is given the raw reply before any parsing, so the reply is
                    // recorded even when the deserialization below throws.
                    dal.execute_sprc("SP_UpdateLogs", hashParam);

                    // The outcome is found by searching the text, not a parsed field. A reply
                    // containing CHARGED is read as the success shape, one containing
                    // DUPLICATE_ORDER_ID as the failure shape, and any other reply is left
                    // unparsed. If deserialization throws, the catch still returns the raw reply.
                    if (jsonResponse.Contains("CHARGED"))
                    {
                        successResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<JusPay_AutoDebit.JusPay_Success_Resp_Struct>(jsonResponse);
                    }
                    else if (jsonResponse.Contains("DUPLICATE_ORDER_ID"))
                    {
                        failureResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<JusPay_Failure_Resp_Struct>(jsonResponse);
                    }

                    hashParam.Clear();
                    hashParam.Add("@Id", serviceId);
                    hashParam.Add("@ResMessage", jsonResponse);
                    // The inbound row is closed with the same raw reply, so on this path both rows
                    // hold the same response.
                    dal.execute_sprc("SP_UpdateLogs", hashParam);

                    // Callers get the gateway's text as it came, not the parsed structures.
                    return jsonResponse;
                }
                catch (Exception ex)
                {
                    hashParam.Clear();
                    hashParam.Add("@Id", serviceid2);
                    // The outbound row gets whatever reply was read, which is empty if the POST
                    // itself failed, with the exception message appended to it.
                    hashParam.Add("@ResMessage", jsonResponse + ex.Message);
                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                    // Returns the reply, possibly empty, instead of rethrowing, so a caller sees
                    // an empty string when the POST failed before any reply was read.
                    return jsonResponse;
                }
            }
            finally
            {
                // Runs on every exit, including exceptions raised before the inner try.
                httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Handles the gateway's webhook. The raw WCF message is read as XML, mapped to WebHookReq
        /// and logged. Then either the full issuance chain (for ORDER_SUCCEEDED) or only the
        /// mandate update runs. Every exit inside the try returns a serialized ResponseBody and
        /// first writes it to the webhook's own log row, and each downstream call gets a log row of
        /// its own.
        /// </summary>
        public string ProcessWebHook(System.ServiceModel.Channels.Message req)
        {
            Hashtable hashParam = new Hashtable();
            DAL dal = new DAL();
            int serviceId, serviceId1, serviceId2;
            // WCF exposes a JSON body through its JSON-to-XML mapping, which is the form
            // DataContractJsonSerializer.ReadObject(XmlReader) expects below.
            XmlDictionaryReader reader = req.GetReaderAtBodyContents();
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(reader);
            // The body is copied into a string so it can be read again with a fresh XmlReader,
            // because a message body can be read only once.
            string xmlString = xmlDoc.InnerXml;
            WebHookReq webHookReq;
            // Only members that WebHookReq declares are kept. A body that does not fit the mapping
            // throws here, before any log row exists, and the exception leaves the method.
            using (StringReader textReader = new StringReader(xmlString)) { using (XmlReader xmlReader = XmlReader.Create(textReader)) { webHookReq = (WebHookReq)new DataContractJsonSerializer(typeof(WebHookReq)).ReadObject(xmlReader); } }
            string jsonMessage = string.Empty;
            using (var stream = new MemoryStream())
            {
                // The mapped object is written back to JSON only to get a text form for the log,
                // so the logged text shows the mapped members, not the raw body.
                new DataContractJsonSerializer(typeof(WebHookReq)).WriteObject(stream, webHookReq);
                // Rewinds the stream; without this, ReadToEnd would start at the end and return an
                // empty string.
                stream.Position = 0;
                using (var streamReader = new StreamReader(stream))
                {
                    jsonMessage = streamReader.ReadToEnd();
                }
            }
            hashParam.Clear();
            hashParam.Add("@RequestUri", @"https://esb.example/Juspay_AutoDebit/Service1.svc/JusPay_WebHook");
            // JsonConvert.SerializeObject on a string produces a quoted, escaped JSON string
            // literal, so the stored message is the JSON text wrapped in quotes.
            hashParam.Add("@RequestMessage", Newtonsoft.Json.JsonConvert.SerializeObject(jsonMessage));
            // serviceId names the webhook's log row. Every return path below, including the catch,
            // updates it with the final ResponseBody.
            serviceId = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
            // Each downstream endpoint comes from appSettings and is used both as the log
            // RequestUri and as the POST target.
            string collectPremium = ConfigurationManager.AppSettings["collectPremium"];
            string IssueQuote = ConfigurationManager.AppSettings["IssueQuote"];
            string IssuePolicy = ConfigurationManager.AppSettings["IssuePolicy"];
            string SaveProposal = ConfigurationManager.AppSettings["saveProposal"];
            string createMandateUpdate = ConfigurationManager.AppSettings["createMandateUpdate"];
            string savePropResp = string.Empty, colpreResp = string.Empty, issueQuoteResp = string.Empty, issuePolResp = string.Empty, createMandateUpdateResp = string.Empty;
            // These reads run before the try, so a payload without content, order or txn_detail
            // throws a NullReferenceException out of the method and the webhook row gets no
            // response.
            WebHookOrder order = webHookReq.content.order;
            PaymentGatewayResponse pgResp = order.payment_gateway_response;
            TxnDetail txnDetail = order.txn_detail;
            string eventName = webHookReq.event_name;
            // udf1 holds the proposal id that ProcessRequest put there. It serves as the proposal
            // number for every downstream request and response body.
            string propNo = order.udf1;
            // The gateway's transaction status is echoed as autoDebitStatus in the response
            // bodies.
            string debitStatus = txnDetail.status;

            try
            {
                // ToUpper makes the event check case-insensitive. A null event_name throws here,
                // and the catch answers with code 10001.
                if (eventName.ToUpper().Equals("ORDER_SUCCEEDED"))
                {
                    #region CreateUpdateMandate
                    // The debit date is the date part of txn_detail.created, reformatted by
                    // ReturnCollDate. A value it cannot parse throws and ends in the catch.
                    string createMandateUpdateReqStr = CreateUpdateMandateReqGen(txnDetail.status, order.udf1, ReturnCollDate(txnDetail.created), txnDetail.txn_amount.ToString(), order.bank_error_message, order.customer_id);
                    hashParam.Clear();
                    hashParam.Add("@RequestUri", createMandateUpdate);
                    hashParam.Add("@RequestMessage", createMandateUpdateReqStr);
                    // serviceId2 is kept for the mandate update's log row. The later steps share
                    // serviceId1, and each step overwrites it with its own new row id before
                    // updating that row.
                    serviceId2 = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
                    // IssueApi's bool result is ignored. On failure it puts the exception message
                    // into the response string, so the checks below judge success only from that
                    // text.
                    IssueApi(createMandateUpdateReqStr, ref createMandateUpdateResp, createMandateUpdate);
                    hashParam.Clear();
                    hashParam.Add("@Id", serviceId2);
                    hashParam.Add("@ResMessage", createMandateUpdateResp);
                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                    // A reply is rejected when it is null, empty or contains Not Found. Any other
                    // reply must parse as CreateUpdateMandateRespStruct; text that is not JSON
                    // throws and the catch answers with 10001.
                    if (createMandateUpdateResp != null && createMandateUpdateResp != string.Empty && !createMandateUpdateResp.Contains("Not Found"))
                    {
                        CreateUpdateMandateRespStruct createUpdateMandateResp = JsonConvert.DeserializeObject<CreateUpdateMandateRespStruct>(createMandateUpdateResp);
                        // string.Equals is called on responseCode itself, so a reply without a
                        // response object or a code throws and ends in the catch. The later steps
                        // compare with ==, which is just false for a null code.
                        if (createUpdateMandateResp.response.responseCode.Equals("200"))
                        {
                            #region CollectPremium 
                            // The debited amount fills every amount field of the premium request.
                            // The transaction uuid becomes the card transaction, cheque instrument
                            // and UTR number.
                            string amount = txnDetail.txn_amount.ToString();
                            string insNumber = txnDetail.txn_uuid.ToString();
                            string insDate = ReturnCollDate(txnDetail.created);
                            string currency = txnDetail.currency;
                            // ProcessRequest filled udf2 to udf4 from the proposer name, party
                            // code and intermediary code.
                            string imd = order.udf4;
                            string proposerName = order.udf2, proposerCode = order.udf3;
                            string collectPremiumReqStr = collectPremiumRequestGen(amount, insNumber, insDate, currency, propNo, imd, proposerName, proposerCode);
                            hashParam.Clear();
                            hashParam.Add("@RequestUri", collectPremium);
                            hashParam.Add("@RequestMessage", collectPremiumReqStr);
                            serviceId1 = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
                            // Same pattern as the mandate step: open a log row, post, then store
                            // the reply text in that row before judging it.
                            IssueApi(collectPremiumReqStr, ref colpreResp, collectPremium);
                            hashParam.Clear();
                            hashParam.Add("@Id", serviceId1);
                            hashParam.Add("@ResMessage", colpreResp);
                            dal.execute_sprc("SP_UpdateLogs", hashParam);
                            // Gate for the premium step. A missing or not-found reply returns code
                            // 501 with CollectPremium as the source.
                            if (colpreResp != null && colpreResp != string.Empty && !colpreResp.Contains("404 Not Found"))
                            {
                                // Parsing throws on text that is not JSON, and the catch turns
                                // that into code 10001.
                                CollectPremium_Resp collectPremiumResponse = JsonConvert.DeserializeObject<CollectPremium_Resp>(colpreResp);
                                if (collectPremiumResponse.response.responseCode == "200")
                                {
                                    #region ISSUE_QUOTE 
                                    // IssueQuote runs only after the premium step returns code
                                    // 200, and its request carries just the proposal number.
                                    string issueQuoteReqStr = IssueQuoteGen(propNo);
                                    hashParam.Clear();
                                    hashParam.Add("@RequestUri", IssueQuote);
                                    hashParam.Add("@RequestMessage", issueQuoteReqStr);
                                    serviceId1 = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
                                    IssueApi(issueQuoteReqStr, ref issueQuoteResp, IssueQuote);
                                    hashParam.Clear();
                                    hashParam.Add("@Id", serviceId1);
                                    hashParam.Add("@ResMessage", issueQuoteResp);
                                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                                    IssueQuote_Resp issueQuoteResponse;
                                    // A rejected IssueQuote reply returns code 502 further down.
                                    if (issueQuoteResp != null && issueQuoteResp != string.Empty && !issueQuoteResp.Contains("Not Found"))
                                    {
                                        issueQuoteResponse = JsonConvert.DeserializeObject<IssueQuote_Resp>(issueQuoteResp);
                                        if (issueQuoteResponse.response.responseCode == "200")
                                        {
                                            #region IssuePolicy 
                                            // IssuePolicy is the last step, and its request
                                            // likewise carries only the proposal number.
                                            string issuePolicyReqStr = IssuePolicyGen(propNo);
                                            hashParam.Clear();
                                            hashParam.Add("@RequestUri", IssuePolicy);
                                            hashParam.Add("@RequestMessage", issuePolicyReqStr);
                                            serviceId1 = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
                                            IssueApi(issuePolicyReqStr, ref issuePolResp, IssuePolicy);
                                            hashParam.Clear();
                                            hashParam.Add("@Id", serviceId1);
                                            hashParam.Add("@ResMessage", issuePolResp);
                                            dal.execute_sprc("SP_UpdateLogs", hashParam);

                                            IssuePolicyResp issuePolResponse;
                                            // A rejected IssuePolicy reply returns code 504
                                            // further down.
                                            if (issuePolResp != null && issuePolResp != string.Empty && !issuePolResp.Contains("404 Not Found"))
                                            {
                                                issuePolResponse = JsonConvert.DeserializeObject<IssuePolicyResp>(issuePolResp);
                                                // This is the only branch that reports the whole
                                                // chain as done. The body copies IssuePolicy's code
                                                // and message and names IssuePolicy as the source.
                                                if (issuePolResponse.response.responseCode == "200")
                                                {
                                                    var responseBody = new ResponseBody();
                                                    responseBody.responseCode = issuePolResponse.response.responseCode;
                                                    responseBody.responseMessage = issuePolResponse.response.responseMessage;
                                                    responseBody.responseSource = "IssuePolicy";
                                                    responseBody.proposalNumber = propNo;
                                                    responseBody.autoDebitStatus = debitStatus;
                                                    string res = JsonConvert.SerializeObject(responseBody);
                                                    hashParam.Clear();
                                                    hashParam.Add("@Id", serviceId);
                                                    hashParam.Add("@ResMessage", res);
                                                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                                                    return res;
                                                }
                                                else
                                                {
                                                    var responseBody = new ResponseBody();
                                                    // When the service returns a messages list, the code
                                                    // and description of its first entry replace the
                                                    // top-level ones. An empty list throws on index 0
                                                    // and ends in the catch with 10001.
                                                    if (issuePolResponse.response.messages != null)
                                                    {
                                                        responseBody.responseCode = issuePolResponse.response.messages[0].messageCode;
                                                        responseBody.responseMessage = issuePolResponse.response.messages[0].messageDescription;
                                                    }
                                                    else
                                                    {
                                                        responseBody.responseCode = issuePolResponse.response.responseCode;
                                                        responseBody.responseMessage = issuePolResponse.response.responseMessage;
                                                    }
                                                    responseBody.responseSource = "IssuePolicy";
                                                    responseBody.proposalNumber = propNo;
                                                    responseBody.autoDebitStatus = debitStatus;
                                                    string res = JsonConvert.SerializeObject(responseBody);
                                                    hashParam.Clear();
                                                    hashParam.Add("@Id", serviceId);
                                                    hashParam.Add("@ResMessage", res);
                                                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                                                    return res;
                                                }
                                            }
                                            else
                                            {
                                                var responseBody = new ResponseBody();
                                                // Fixed codes show which step got an unusable reply:
                                                // 501 for the mandate update and the premium step,
                                                // 502 for IssueQuote and 504 for IssuePolicy.
                                                responseBody.responseCode = "504";
                                                responseBody.responseMessage = "Received null response from IssuePolicy";
                                                responseBody.responseSource = "IssuePolicy";
                                                responseBody.proposalNumber = propNo;
                                                responseBody.autoDebitStatus = debitStatus;
                                                string res = JsonConvert.SerializeObject(responseBody);
                                                hashParam.Clear();
                                                hashParam.Add("@Id", serviceId);
                                                hashParam.Add("@ResMessage", res);
                                                dal.execute_sprc("SP_UpdateLogs", hashParam);
                                                return res;
                                            }
                                            #endregion IssuePolicy 
                                        }
                                        else
                                        {
                                            var responseBody = new ResponseBody();
                                            // Same first-message rule as in the IssuePolicy
                                            // branch.
                                            if (issueQuoteResponse.response.messages != null)
                                            {
                                                responseBody.responseCode = issueQuoteResponse.response.messages[0].messageCode;
                                                responseBody.responseMessage = issueQuoteResponse.response.messages[0].messageDescription;
                                            }
                                            else
                                            {
                                                responseBody.responseCode = issueQuoteResponse.response.responseCode;
                                                responseBody.responseMessage = issueQuoteResponse.response.responseMessage;
                                            }
                                            responseBody.responseSource = "IssueQuote";
                                            responseBody.proposalNumber = propNo;
                                            responseBody.autoDebitStatus = debitStatus;
                                            string res = JsonConvert.SerializeObject(responseBody);
                                            hashParam.Clear();
                                            hashParam.Add("@Id", serviceId);
                                            hashParam.Add("@ResMessage", res);
                                            dal.execute_sprc("SP_UpdateLogs", hashParam);
                                            return res;
                                        }
                                    }
                                    else
                                    {
                                        // The response body names IssueQuote as the source and
                                        // still carries the proposal number and debit status.
                                        string res = JsonConvert.SerializeObject(new ResponseBody { responseCode = "502", responseMessage = "Null response from IssueQuote", responseSource = "IssueQuote", proposalNumber = propNo, autoDebitStatus = debitStatus });
                                        hashParam.Clear();
                                        hashParam.Add("@Id", serviceId);
                                        hashParam.Add("@ResMessage", res);
                                        dal.execute_sprc("SP_UpdateLogs", hashParam);
                                        return res;
                                    }
                                    #endregion IssueQuote
                                }
                                else
                                {
                                    var responseBody = new ResponseBody();
                                    // Same first-message rule as in the later steps.
                                    if (collectPremiumResponse.response.messages != null)
                                    {
                                        responseBody.responseCode = collectPremiumResponse.response.messages[0].messageCode;
                                        responseBody.responseMessage = collectPremiumResponse.response.messages[0].messageDescription;

                                    }
                                    else
                                    {
                                        responseBody.responseCode = collectPremiumResponse.response.responseCode;
                                        responseBody.responseMessage = collectPremiumResponse.response.responseMessage;
                                    }
                                    responseBody.responseSource = "CollectPremium";
                                    responseBody.proposalNumber = propNo;
                                    responseBody.autoDebitStatus = debitStatus;
                                    string res = JsonConvert.SerializeObject(responseBody);
                                    hashParam.Clear();
                                    hashParam.Add("@Id", serviceId);
                                    hashParam.Add("@ResMessage", res);
                                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                                    return res;
                                }
                            }
                            else
                            {
                                // Unlike the other failure bodies, this one sets no proposal
                                // number or debit status, so those fields serialize as null.
                                string res = JsonConvert.SerializeObject(new ResponseBody { responseCode = "501", responseMessage = "Not received correct response from collectPremium", responseSource = "CollectPremium" });
                                hashParam.Clear();
                                hashParam.Add("@Id", serviceId);
                                hashParam.Add("@ResMessage", res);
                                dal.execute_sprc("SP_UpdateLogs", hashParam);
                                return res;
                            }
                            #endregion CollectPremium
                        }
                        else
                        {
                            // A mandate update that does not return 200 is answered with the
                            // service's own code and message, and no premium is collected.
                            string res = JsonConvert.SerializeObject(new ResponseBody { responseCode = createUpdateMandateResp.response.responseCode, responseMessage = createUpdateMandateResp.response.responseMessage, responseSource = "CreateUpdateMandate", proposalNumber = propNo, autoDebitStatus = debitStatus });
                            hashParam.Clear();
                            hashParam.Add("@Id", serviceId);
                            hashParam.Add("@ResMessage", res);
                            dal.execute_sprc("SP_UpdateLogs", hashParam);
                            return res;
                        }
                    }
                    else
                    {
                        string res = JsonConvert.SerializeObject(new ResponseBody { responseCode = "501", responseMessage = "Not received correct response from createMandateUpdate", responseSource = "createMandateUpdate", proposalNumber = propNo, autoDebitStatus = debitStatus });
                        hashParam.Clear();
                        hashParam.Add("@Id", serviceId);
                        hashParam.Add("@ResMessage", res);
                        dal.execute_sprc("SP_UpdateLogs", hashParam);
                        return res;
                    }
                    #endregion CreateUpdateMandate
                }
                else //Debit Status Success/Failure
                {
                    #region CreateUpdateMandate
                    // For any other event only the mandate update runs. It carries
                    // txn_detail.status as the debit status and bank_error_message as the failure
                    // reason.
                    string createMandateUpdateReqStr = CreateUpdateMandateReqGen(txnDetail.status, order.udf1, ReturnCollDate(txnDetail.created), txnDetail.txn_amount.ToString(), order.bank_error_message, order.customer_id);
                    hashParam.Clear();
                    hashParam.Add("@RequestUri", createMandateUpdate);
                    hashParam.Add("@RequestMessage", createMandateUpdateReqStr);
                    serviceId2 = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", hashParam);
                    IssueApi(createMandateUpdateReqStr, ref createMandateUpdateResp, createMandateUpdate);
                    hashParam.Clear();
                    hashParam.Add("@Id", serviceId2);
                    hashParam.Add("@ResMessage", createMandateUpdateResp);
                    dal.execute_sprc("SP_UpdateLogs", hashParam);
                    // Same gate as the mandate step in the success chain. A reply that passes it
                    // but is not JSON throws and ends in the catch.
                    if (createMandateUpdateResp != null && createMandateUpdateResp != string.Empty && !createMandateUpdateResp.Contains("404 Not Found"))
                    {
                        CreateUpdateMandateRespStruct createUpdateMandateResp = JsonConvert.DeserializeObject<CreateUpdateMandateRespStruct>(createMandateUpdateResp);

                        ResponseBody responseBody = new ResponseBody();
                        // On 200, responseSource is left unset and serializes as null; any other
                        // code names the mandate step as the source.
                        if (createUpdateMandateResp.response.responseCode == "200")
                        {
                            responseBody.responseCode = createUpdateMandateResp.response.responseCode;
                            responseBody.responseMessage = createUpdateMandateResp.response.responseMessage;
                            responseBody.proposalNumber = propNo;
                            responseBody.autoDebitStatus = debitStatus;
                            string res = JsonConvert.SerializeObject(responseBody);
                            hashParam.Clear();
                            hashParam.Add("@Id", serviceId);
                            hashParam.Add("@ResMessage", res);
                            dal.execute_sprc("SP_UpdateLogs", hashParam);
                            return res;
                        }
                        else
                        {
                            responseBody.responseCode = createUpdateMandateResp.response.responseCode;
                            responseBody.responseMessage = createUpdateMandateResp.response.responseMessage;
                            responseBody.responseSource = "Create Update Mandate";
                            responseBody.proposalNumber = propNo;
                            responseBody.autoDebitStatus = debitStatus;
                            string res = JsonConvert.SerializeObject(responseBody);
                            hashParam.Clear();
                            hashParam.Add("@Id", serviceId);
                            hashParam.Add("@ResMessage", res);
                            dal.execute_sprc("SP_UpdateLogs", hashParam);
                            return res;
                        }

                    }
                    else
                    {
                        // The rejected reply text, such as an exception message from IssueApi, is
                        // appended to the message so the caller can see what came back.
                        string res = JsonConvert.SerializeObject(new ResponseBody { responseCode = "501", responseMessage = "Not received correct response from CreateUpdateMandate " + createMandateUpdateResp, responseSource = "CreateUpdateMandate", proposalNumber = propNo, autoDebitStatus = debitStatus });
                        hashParam.Clear();
                        hashParam.Add("@Id", serviceId);
                        hashParam.Add("@ResMessage", res);
                        dal.execute_sprc("SP_UpdateLogs", hashParam);
                        return res;
                    }
                    #endregion CreateUpdateMandate
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including parse failures and null fields in
                // downstream replies, is reported as code 10001 with the exception message, and
                // the webhook log row is still closed.
                string res = JsonConvert.SerializeObject(new ResponseBody { responseCode = "10001", responseMessage = ex.Message, proposalNumber = propNo, autoDebitStatus = debitStatus });
                hashParam.Clear();
                hashParam.Add("@Id", serviceId);
                hashParam.Add("@ResMessage", res);
                dal.execute_sprc("SP_UpdateLogs", hashParam);
                return res;
            }
        }


        #region

        /// <summary>
        /// Builds the CollectPremium JSON for one auto-debit receipt. The single amount fills
        /// balanceAmount, instrumentAmount and toBeCollectedAmount on the payment, and amount,
        /// instrumentAmount and toBeCollectedAmount on the detail; collectedAmount is fixed at 0.
        /// One transaction number and one date fill all the number and date fields. Example: an
        /// amount of 4500 sets all six amount fields to 4500, while collectedAmount stays 0.
        /// </summary>
        public string collectPremiumRequestGen(string insAmount, string insNumber,string insDate, string currency, string quotationNum, string imdCode, string proposerName, string proposerCode)
        {
            #region JsonGeneration
            CollectPremium collectPremium = new CollectPremium();
            ColPayment colPayment = new ColPayment();
            CollectionPaymentDetail collectionPaymentDetail = new CollectionPaymentDetail();
            // The request always has exactly one payment detail.
            List<CollectionPaymentDetail> lstCollectionPaymentDetail = new List<CollectionPaymentDetail>();

            colPayment.balanceAmount = insAmount;
            colPayment.businessChannel = "ABHIR";
            colPayment.collectedAmount = "0";

            collectionPaymentDetail.amount = insAmount;
            collectionPaymentDetail.instrumentAmount = insAmount;
            collectionPaymentDetail.toBeCollectedAmount = insAmount;
            // insNumber fills the card transaction, cheque instrument and UTR numbers, so all
            // three carry the same value.
            collectionPaymentDetail.cardTransactionNumber = insNumber;
            // insDate is already in dd/MM/yyyy form from ReturnCollDate, and it is reused for
            // every date field.
            collectionPaymentDetail.cardTransactionDate = insDate;
            collectionPaymentDetail.intermediaryCode = imdCode;
            collectionPaymentDetail.proposerName = proposerName;
            collectionPaymentDetail.cardholderName = proposerName;
            collectionPaymentDetail.onlineOfflineIndicator = "ON";
            collectionPaymentDetail.chequeInsDate = insDate;
            collectionPaymentDetail.chequeInsNumber = insNumber;
            collectionPaymentDetail.utrNumber = insNumber;
            collectionPaymentDetail.collectionMode = "OP";
            collectionPaymentDetail.creditAccountCode = "ABHIR.1501050010.HO";
            // A null or empty currency defaults to INR, and currencyRate stays 1.00 whatever the
            // currency is.
            if (string.IsNullOrEmpty(currency))
            {
                collectionPaymentDetail.currency = "INR";
            }
            else
            {
                collectionPaymentDetail.currency = currency;
            }
            collectionPaymentDetail.currencyRate = "1.00";
            collectionPaymentDetail.effectiveDate = insDate;
            collectionPaymentDetail.narration = "Auto Debit Remarks";
            collectionPaymentDetail.receivedDate = insDate;
            // The quotation number passed in is the proposal number from the webhook.
            collectionPaymentDetail.referenceNo = quotationNum;
            collectionPaymentDetail.channelCode = "HP";
            collectionPaymentDetail.utilizedPoints = ".00";
            collectionPaymentDetail.availablePoints = ".00";
            collectionPaymentDetail.terminalID = "76006448";
            collectionPaymentDetail.subCode = "ABHIR.HO.BN00000155.2502020092-BANK";

            colPayment.collectionType = "A";

            colPayment.colllectionSubType = "Permanent";
            colPayment.instrumentAmount = insAmount;
            colPayment.narration = "Auto Debit Remarks";
            colPayment.otherApprovedSrc = "357";
            colPayment.payableAt = "Mumbai";
            colPayment.paymentDate = insDate;
            // The payment's proposalNumber is copied from referenceNo, so the two always match.
            colPayment.proposalNumber = collectionPaymentDetail.referenceNo;
            colPayment.receiptType = "R";
            colPayment.roleCode = "COPS";
            colPayment.sourceofCollection = "HP";
            colPayment.toBeCollectedAmount = insAmount;
            colPayment.receivedFrom = proposerName;

            lstCollectionPaymentDetail.Add(collectionPaymentDetail);
            colPayment.collectionPaymentDetail = lstCollectionPaymentDetail;
            collectPremium.colPayment = colPayment;

            // Indented formatting only adds whitespace; the same text is posted and logged.
            string requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(collectPremium, Newtonsoft.Json.Formatting.Indented);
            return requestJson;

            #endregion JsonGeneration
        }

        /// <summary>
        /// Builds a SaveProposalReq with role COPS and flag U, plus a list of name/value
        /// basic-detail attributes, one per mandate field, serialized as indented JSON.
        /// </summary>
        public string saveProposalGen(WebHookReq request)
        {
            #region JsonGeneration 
            SaveProposalReq saveProposal = new SaveProposalReq();
            List<BasicdetailAttribute> lstbasicdetailAttribute = new List<BasicdetailAttribute>();
            BasicdetailAttribute basicdetailAttribute = new BasicdetailAttribute();
            saveProposal.roleCode = "COPS";
            saveProposal.flag = "U";
            saveProposal.proposalNumber = "230001116437";

            basicdetailAttribute.name = "Auto-Debit Flag";
            basicdetailAttribute.value = "Y";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            // A new attribute object is made before each Add. Reusing the previous object would
            // put one reference in the list again and again, so every entry would show the last
            // values set.
            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Mandate Type";
            basicdetailAttribute.value = "EMAND";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Name of Account Holder";
            basicdetailAttribute.value = "Name of Account holder";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Account Number";
            basicdetailAttribute.value = "Acc Number";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Bank Name";
            basicdetailAttribute.value = "asdad";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Account Type";
            basicdetailAttribute.value = "acc type";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Mandate Start Date";
            basicdetailAttribute.value = "10/03/2024";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "MICR Code";
            basicdetailAttribute.value = "4357893456";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Bank City";
            basicdetailAttribute.value = "KOL";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Bank Branch";
            basicdetailAttribute.value = "JJPP";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Registration Status";
            basicdetailAttribute.value = "PEN";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Order Id";
            basicdetailAttribute.value = "324656";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Pay Id";
            basicdetailAttribute.value = "W46567";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Token Id";
            basicdetailAttribute.value = "E456878";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Mandate End Date";
            basicdetailAttribute.value = "31/12/2024";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "UMRN Number";
            basicdetailAttribute.value = "4567IYHG";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Utility Code";
            basicdetailAttribute.value = "E45687I";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Card Network";
            basicdetailAttribute.value = "VSA";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Card Type2";
            basicdetailAttribute.value = "DEBT";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Cards Issuer";
            basicdetailAttribute.value = "E45687I";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Token Authorization Type New";
            basicdetailAttribute.value = "E45687I";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Mandate Category";
            basicdetailAttribute.value = "Manual";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Expected Debit Date";
            basicdetailAttribute.value = "20/10/2022";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Debit Date";
            basicdetailAttribute.value = "20/10/2022";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Debit Amount";
            basicdetailAttribute.value = "4500";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Debit Status";
            basicdetailAttribute.value = "Success";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Debit failure Reason";
            basicdetailAttribute.value = "NA";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Debit Frequency";
            basicdetailAttribute.value = "B";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Customer ID";
            basicdetailAttribute.value = "ABC1234";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            basicdetailAttribute = new BasicdetailAttribute();
            basicdetailAttribute.name = "Source Updated By";
            basicdetailAttribute.value = "OPSUSER";
            lstbasicdetailAttribute.Add(basicdetailAttribute);

            saveProposal.basicdetailAttribute = lstbasicdetailAttribute;


            // The list is attached before serialization, so the JSON holds every attribute in the
            // order added.
            string requestJson = Newtonsoft.Json.JsonConvert.SerializeObject(saveProposal, Newtonsoft.Json.Formatting.Indented);
            return requestJson;

            #endregion JsonGeneration
        }

        /// <summary>
        /// Turns a timestamp into dd/MM/yyyy by taking the text before the first T and parsing it
        /// with DateTime.Parse. For example, 2024-03-10T05:30:00Z gives 10/03/2024, and a value
        /// with no T is parsed whole. A null input throws on Split and an unreadable date throws
        /// FormatException; ProcessWebHook's catch handles both.
        /// </summary>
        public string ReturnCollDate(string date) 
        {
            string[] strArr = date.Split('T');
            if (strArr[0] != null)
            {
                DateTime dateVal = DateTime.Parse(strArr[0]);
                return dateVal.ToString("dd/MM/yyyy");
            }
            return DateTime.Now.ToString("dd/MM/YYYY");
        }

        /// <summary>
        /// Builds the IssueQuote request. Only proposalNumber varies: confirmFlag is a fixed
        /// literal and remarks is an empty string.
        /// </summary>
        public string IssueQuoteGen(string proposalNumber)
        {
            #region jsonGeneration
            IssueQuote_Req issueQuoteReq = new IssueQuote_Req();
            issueQuoteReq.confirmFlag = "BLANK~Y";
            issueQuoteReq.proposalNumber = proposalNumber;
            issueQuoteReq.remarks = "";

            string serializeJson = Newtonsoft.Json.JsonConvert.SerializeObject(issueQuoteReq, Newtonsoft.Json.Formatting.Indented);

            return serializeJson;
            #endregion
        }

        /// <summary>
        /// Builds the IssuePolicy request. Branch HO and role COPS are fixed, productCode is sent
        /// empty, and only the proposal number varies.
        /// </summary>
        public string IssuePolicyGen(string proposalNumber)
        {
            #region jsonGeneration
            IssuePolicyReq issuePolicyReq = new IssuePolicyReq();
            issuePolicyReq.branchCode = "HO";
            issuePolicyReq.productCode = "";
            issuePolicyReq.proposalNumber = proposalNumber;
            issuePolicyReq.roleCode = "COPS";

            string serializeJson = Newtonsoft.Json.JsonConvert.SerializeObject(issuePolicyReq, Newtonsoft.Json.Formatting.Indented);

            return serializeJson;
            #endregion
        }

        #endregion Request Generation

        #region Api Call
        private string ConvertStreamToString(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// POSTs requestJson to endpoint synchronously and returns the body through responseJson.
        /// It returns true with the body when the server answers without error. On any exception,
        /// including the WebException that GetResponse throws for a non-success HTTP status, it
        /// returns false and puts the exception message into responseJson, so responseJson is set
        /// on every path except a null request stream.
        /// </summary>
        public bool IssueApi(string requestJson, ref string responseJson, string endpoint)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(endpoint);
                httpWebRequest.Method = "POST";
                // A null Proxy sends the request straight to the endpoint without any configured
                // or system proxy.
                httpWebRequest.Proxy = null;
                httpWebRequest.ProtocolVersion = HttpVersion.Version11;
                httpWebRequest.ContentType = "application/json";
                // ContentLength must equal the number of bytes written below. Both use UTF-8, so
                // multibyte characters are counted correctly.
                httpWebRequest.ContentLength = Encoding.UTF8.GetByteCount(requestJson);
                // Timeout is in milliseconds: 300 * 1000 is 300000 ms, or five minutes, and it
                // applies to GetRequestStream and GetResponse.
                httpWebRequest.Timeout = 300 * 1000;
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    if (requestStream == null)
                        return false;
                    byte[] bytes = Encoding.UTF8.GetBytes(requestJson);
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
                // GetResponse throws for 4xx and 5xx statuses, so only successful replies reach
                // the read below.
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                // The body is read in full as UTF-8 before the response is closed.
                string jsonResponse = new StreamReader((response.GetResponseStream()), Encoding.UTF8).ReadToEnd();
                response.Close();
                responseJson = jsonResponse;
                return true;
            }
            catch (Exception ex)
            {
                // The exception text replaces the response, and callers search it for Not Found
                // and then try to parse it.
                responseJson = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds the mandate update request. The chained assignment gives both customerID and
        /// proposalNumber the proposal number. autoDebitFlag Y and flag U are fixed, and the debit
        /// status, date, amount and failure reason pass through unchanged.
        /// </summary>
        public string CreateUpdateMandateReqGen(string debitStatus, string proposalNumber, string debitDate, string debitAmount,
            string failureReason, string custId)
        {
            #region jsonGeneration

            CreateUpdateMandateReqStruct createUpdateMandate = new CreateUpdateMandateReqStruct();

            createUpdateMandate.customerID = createUpdateMandate.proposalNumber = proposalNumber;
            createUpdateMandate.debitStatus = debitStatus;

            createUpdateMandate.autoDebitFlag = "Y";
            createUpdateMandate.debitDate = debitDate;
            createUpdateMandate.debitAmount = debitAmount;
            createUpdateMandate.debitFailureReason = failureReason;
            createUpdateMandate.flag = "U";
            string serializeJson = Newtonsoft.Json.JsonConvert.SerializeObject(createUpdateMandate, Newtonsoft.Json.Formatting.Indented);

            return serializeJson;

            #endregion

        }

        #endregion
    }

    #region Classes

    /// <summary>
    /// Wraps the webhook's order; ProcessWebHook reaches it through WebHookReq.content.order.
    /// </summary>
    public class Content
    {
        public WebHookOrder order { get; set; }
    }

    public class AdditionalInfo
    {
    }

    /// <summary>
    /// Shape of a mandate object in the gateway's JSON. The property names are the snake-case JSON
    /// keys themselves, so the serializers' default name-based binding matches them.
    /// </summary>
    public class Mandate
    {
        public int max_amount { get; set; }
        public string mandate_id { get; set; }
        public string start_date { get; set; }
        public string frequency { get; set; }
        public string mandate_type { get; set; }
        public string mandate_token { get; set; }
        public bool revokable_by_customer { get; set; }
        public string amount_rule { get; set; }
        public bool block_fund { get; set; }
        public string mandate_status { get; set; }
        public string end_date { get; set; }
    }

    /// <summary>
    /// Holds the payment page client id and the payment_links object from the gateway's JSON.
    /// </summary>
    public class Metadata
    {
        public string payment_page_client_id { get; set; }
        public PaymentLinks payment_links { get; set; }
    }
    #endregion
}
