/*
 * Data shapes for a payment order's success reply: order and transaction identifiers, a status
 * string, a nested payment carrying one authentication URL and method, and offer details whose
 * offers stay untyped objects.
 */
using System.Collections.Generic;

namespace JusPay_AutoDebit
{   
    public class Authentication
    {
        public string url { get; set; }
        public string method { get; set; }
    }

    public class OfferDetails
    {
        public List<object> offers { get; set; }
    }

    public class Payment
    {
        public Authentication authentication { get; set; }
    }

    public class JusPay_Success_Resp_Struct
    {
        public string order_id { get; set; }
        public string status { get; set; }
        public Payment payment { get; set; }
        public string txn_uuid { get; set; }
        public OfferDetails offer_details { get; set; }
        public string txn_id { get; set; }
    }

}
