/*
 * Plain data classes that mirror the JSON of incoming webhook notifications, so a body can be
 * deserialized into typed objects. WebHookReq is the outer envelope, carrying the event name and
 * id beside a Content payload; WebHookOrder describes an order with its nested gateway response,
 * transaction detail and payment links. No property carries a JsonProperty attribute, so each
 * binds to the JSON key spelled like its name, and the snake_case names must stay as they are for
 * binding to work.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;

#region   Structures
namespace Juspay_AutoDebit
{
    /// <summary>
    /// Order record inside a webhook; keys absent from the JSON leave reference properties null and
    /// numeric or boolean ones at their defaults, such as 0 or false.
    /// </summary>
    public class WebHookOrder
    {
        public string payment_method { get; set; }
        public string customer_phone { get; set; }
        public PaymentGatewayResponse payment_gateway_response { get; set; }
        public string udf8 { get; set; }
        public string txn_id { get; set; }
        public string order_id { get; set; }
        /// <summary>
        /// Typed as object so the key may hold null, a string or a number without breaking
        /// deserialization; the same holds for the other object properties.
        /// </summary>
        public object gateway_reference_id { get; set; }
        public string maximum_eligible_refund_amount { get; set; }
        public string udf9 { get; set; }
        public TxnDetail txn_detail { get; set; }
        public string customer_id { get; set; }
        /// <summary>
        /// Numeric amounts bind to double, while maximum_eligible_refund_amount is a string and
        /// holds its value as text.
        /// </summary>
        public double amount { get; set; }
        public string udf4 { get; set; }
        public string status { get; set; }
        public string udf5 { get; set; }
        public string udf6 { get; set; }
        public int status_id { get; set; }
        public List<object> offers { get; set; }
        public string udf7 { get; set; }
        public object resp_message { get; set; }
        public string product_id { get; set; }
        public bool refunded { get; set; }
        public string udf10 { get; set; }
        public int gateway_id { get; set; }
        public string udf1 { get; set; }
        public string udf2 { get; set; }
        public string udf3 { get; set; }
        public string date_created { get; set; }
        public string id { get; set; }
        public string merchant_id { get; set; }
        public string return_url { get; set; }
        public double effective_amount { get; set; }
        public string currency { get; set; }
        public string auth_type { get; set; }
        public string customer_email { get; set; }
        public object resp_code { get; set; }
        public string payment_method_type { get; set; }
        public AdditionalInfo additional_info { get; set; }
        public string txn_uuid { get; set; }
        public object resp_category { get; set; }
        public Mandate mandate { get; set; }
        public PaymentLinks payment_links { get; set; }
        public int amount_refunded { get; set; }
        public string bank_error_code { get; set; }
        public Metadata metadata { get; set; }
        public string bank_error_message { get; set; }
    }

    /// <summary>
    /// Gateway-level result for the order's transaction; every field, amounts and codes included,
    /// is held as a string.
    /// </summary>
    public class PaymentGatewayResponse
    {
        public string network_error_message { get; set; }
        public string txn_id { get; set; }
        public string rrn { get; set; }
        public string debit_amount { get; set; }
        public string auth_id_code { get; set; }
        public string resp_message { get; set; }
        public string epg_txn_id { get; set; }
        public string resp_code { get; set; }
        public string created { get; set; }
        public string network_error_code { get; set; }
    }

    public class PaymentLinks
    {
        public string mobile { get; set; }
        public string web { get; set; }
        public string iframe { get; set; }
    }

    /// <summary>
    /// Outermost object of a webhook body; content holds the event payload and date_created is kept
    /// as text.
    /// </summary>
    public class WebHookReq
    {
        public string event_name { get; set; }
        public Content content { get; set; }
        public string date_created { get; set; }
        public string id { get; set; }
    }
    /// <summary>
    /// Transaction detail nested under txn_detail; txn_amount and net_amount are doubles, while the
    /// optional charge amounts are object so either a null or a numeric value binds.
    /// </summary>
    public class TxnDetail
    {
        public string txn_id { get; set; }
        public string order_id { get; set; }
        public object error_code { get; set; }
        public string source_object { get; set; }
        public string txn_object_type { get; set; }
        public string status { get; set; }
        public bool express_checkout { get; set; }
        public int gateway_id { get; set; }
        public string error_message { get; set; }
        public object offer_deduction_amount { get; set; }
        public object tax_amount { get; set; }
        public string currency { get; set; }
        public string source_object_id { get; set; }
        public double txn_amount { get; set; }
        public string created { get; set; }
        public string gateway { get; set; }
        public object surcharge_amount { get; set; }
        public string txn_uuid { get; set; }
        public double net_amount { get; set; }
        public bool redirect { get; set; }
    }
    #endregion




}
