/*
 * Request shape that nests one Order inside Bancs_Req_Struct, next to merchant, mandate and format
 * strings. Every value, the amount included, is a string, so numeric and date formatting is up to
 * whoever fills it in.
 */
namespace Juspay_AutoDebit
{
    public class Order
    {
        public string proposal_id { get; set; }
        public string order_id { get; set; }
        public string amount { get; set; }
        public string customer_id { get; set; }
        public string token_id { get; set; }
        public string proposer_name { get; set; }
        public string intermediary_code { get; set; }
        public string proposer_party_code { get; set; }
        /// <summary>
        /// udf1 to udf10 are ten interchangeable string slots, and this class sets no rule on what
        /// each one holds.
        /// </summary>
        public string udf1 { get; set; }
        public string udf2 { get; set; }
        public string udf3 { get; set; }
        public string udf4 { get; set; }
        public string udf5 { get; set; }
        public string udf6 { get; set; }
        public string udf7 { get; set; }
        public string udf8 { get; set; }
        public string udf9 { get; set; }
        public string udf10 { get; set; }
        public string gateway_id { get; set; }
    }

    public class Bancs_Req_Struct
    {
        public Order order { get; set; }
        public string merchant_id { get; set; }
        public string mandate_id { get; set; }
        public string format { get; set; }
    }
}
