/*
 * Shapes for a premium collection call and its reply. CollectPremium wraps one ColPayment, which
 * holds payment totals and a list of CollectionPaymentDetail rows. CollectPremium_Resp returns
 * collection, voucher and receipt numbers with a Response that carries a code, a message and a
 * list of Message entries. Many members are fixed to an empty string: their getter returns
 * string.Empty and their setter discards the value, so those fields carry nothing, whatever a
 * caller assigns. All amounts and dates are strings, which leaves their format to the caller.
 */
using System.Collections.Generic;

namespace Juspay_AutoDebit
{
    public class CollectionPaymentDetail
    {
        /// <summary>
        /// amount is stored as given, and the class does not check it against instrumentAmount or
        /// toBeCollectedAmount.
        /// </summary>
        public string amount { get; set; }
        /// <summary>
        /// Many members below follow this pattern: assigning bankCode = "X" and reading it back
        /// gives "", because the setter body is empty and the getter returns string.Empty. A
        /// serializer that reads the getter writes an empty string here rather than null, and one
        /// that deserializes into it drops the incoming value.
        /// </summary>
        public string bankCode { get { return string.Empty; } set { } }
        public string bankName { get { return string.Empty; } set { } }
        public string cardExpiryDate { get { return string.Empty; } set { } }
        public string cardNumber { get { return string.Empty; } set { } }
        public string instrumentAmount { get; set; }
        public string toBeCollectedAmount { get; set; }
        /// <summary>
        /// The card transaction number and date can still be set, unlike the card number, expiry
        /// and type fields around them, which are fixed to empty.
        /// </summary>
        public string cardTransactionNumber { get; set; }
        public string cardTransactionDate { get; set; }
        public string intermediaryCode { get; set; }
        public string onlineOfflineIndicator { get; set; }
        public string cardType { get { return string.Empty; } set { } }
        public string proposerName { get; set; }
        public string cardholderName { get; set; }
        public string chequeInsDate { get; set; }
        public string chequeInsNumber { get; set; }
        public string chequeIssuedbyName { get { return string.Empty; } set { } }
        public string chequeType { get { return string.Empty; } set { } }
        public string utrNumber { get; set; }
        public string draweeBankBranch { get { return string.Empty; } set { } }
        public string bankBranchName { get { return string.Empty; } set { } }
        public string draweeBankName { get { return string.Empty; } set { } }
        public string cityName { get { return string.Empty; } set { } }
        public string city { get { return string.Empty; } set { } }
        public string collectionMode { get; set; }
        public string creditAccountCode { get; set; }
        public string currency { get; set; }
        public string currencyRate { get; set; }
        public string debitOrCreditCard { get { return string.Empty; } set { } }
        public string effectiveDate { get; set; }
        public string ifscCode { get { return string.Empty; } set { } }
        public string issuingBank { get { return string.Empty; } set { } }
        public string micrCode { get { return string.Empty; } set { } }
        public string narration { get; set; }
        public string payerBankAccountNo { get { return string.Empty; } set { } }
        public string receivedDate { get; set; }
        public string referenceNo { get; set; }
        public string scrollDate { get { return string.Empty; } set { } }
        public string channelCode { get; set; }
        public string utilizedPoints { get; set; }
        public string availablePoints { get; set; }
        public string terminalID { get; set; }
        public string subCode { get; set; }
    }

    public class ColPayment
    {
        /// <summary>
        /// activityCode has a getter and no setter, so it cannot be assigned, not even in an object
        /// initializer, and it always reads as an empty string. A deserializer has no setter to
        /// write it through.
        /// </summary>
        public string activityCode { get { return string.Empty; } }
        public string approvalCode { get { return string.Empty; } set { } }
        public string balanceAmount { get; set; }
        public string businessChannel { get; set; }
        public string collectedAmount { get; set; }
        /// <summary>
        /// Holds the per-instrument rows. It stays null until a list is assigned, so code that adds
        /// rows must create the list first.
        /// </summary>
        public List<CollectionPaymentDetail> collectionPaymentDetail { get; set; }
        public string collectionType { get; set; }
        public string colllectionSubType { get; set; }
        public string creditedOn { get { return string.Empty; } set { } }
        public string excessAmount { get { return string.Empty; } set { } }
        public string expiryDate { get { return string.Empty; } set { } }
        public string instrumentAmount { get; set; }
        public string lodgementDate { get { return string.Empty; } set { } }
        public string narration { get; set; }
        public string otherApprovedSrc { get; set; }
        public string payableAt { get; set; }
        public string paymentDate { get; set; }
        public string proposalNumber { get; set; }
        public string proposalType { get { return string.Empty; } set { } }
        public string receivedFrom { get; set; }
        public string receiptType { get; set; }
        public string roleCode { get; set; }
        public string scrollDate { get { return string.Empty; } set { } }
        public string serviceTransactionId { get { return string.Empty; } set { } }
        public string sourceofCollection { get; set; }
        public string toBeCollectedAmount { get; set; }
        public string transactionDate { get { return string.Empty; } set { } }
        public string transactionNumber { get { return string.Empty; } set { } }
        public string transferDate { get { return string.Empty; } set { } }
        public string userCode { get { return string.Empty; } set { } }
    }

    public class CollectPremium
    {
        public ColPayment colPayment { get; set; }
    }

    public class Message
    {
        public string messageCode { get; set; }
        public string messageType { get; set; }
        public string messageDescription { get; set; }
    }

    public class Response
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        /// <summary>
        /// messages stays null when nothing assigns it, so readers can meet null as well as an
        /// empty list.
        /// </summary>
        public List<Message> messages { get; set; }
    }

    public class CollectPremium_Resp
    {
        public string proposalNumber { get; set; }
        public string policyNumber { get; set; }
        public string collectionNumber { get; set; }
        public string voucherNumber { get; set; }
        public string receiptAmount { get; set; }
        public Response response { get; set; }
    }

}
