/*
 * Request and reply shapes for creating or updating a payment mandate.
 * CreateUpdateMandateReqStruct carries customer, proposal, debit, card-token and bank-account
 * details as strings. CreateUpdateMandateRespStruct repeats the same fields and adds a nested
 * MandateResponse holding the result code and message. The two types share no base type and no
 * conversion here, so moving data between them goes field by field.
 */
namespace Juspay_AutoDebit
{
    public class CreateUpdateMandateReqStruct
    {
        /// <summary>
        /// The type does not require or validate any field, and a property that nothing sets stays
        /// null.
        /// </summary>
        public string customerID { get; set; }
        public string flag { get; set; }
        public string mandateEndDate { get; set; }
        public string registrationStatus { get; set; }
        public string debitStatus { get; set; }
        public string proposalNumber { get; set; }
        public string debitDate { get; set; }
        public string autoDebitFlag { get; set; }
        public string debitAmount { get; set; }
        public string debitFailureReason { get; set; }
        public string remarks { get; set; }
        public string reason { get; set; }
        public string paymentGatewayName { get; set; }
        public string orderId { get; set; }
        public string payId { get; set; }
        public string tokenId { get; set; }
        public string utilityCode { get; set; }
        public string uMRNNumber { get; set; }
        public string sourceUpdatedBy { get; set; }
        public string debitFrequency { get; set; }
        public string expectedDebitDate { get; set; }
        public string mandateCategory { get; set; }
        public string cardNetwork { get; set; }
        public string cardType2 { get; set; }
        public string cardsIssuer { get; set; }
        public string tokenAuthorizationTypeNew { get; set; }
        public string mandateType { get; set; }
        public string nameofAccountHolder { get; set; }
        public string accountNumber { get; set; }
        public string accountType { get; set; }
        public string bankName { get; set; }
        public string bankCity { get; set; }
        public string bankBranch { get; set; }
        public string iFSCCode { get; set; }
        public string mICRCode { get; set; }
        public string mandateStartDate { get; set; }
    }

    /// <summary>
    /// MandateResponse mirrors the code and message of Response in the collection shapes. Its
    /// messages member is typed object rather than a list of Message, so it can hold whatever shape
    /// the reply supplies.
    /// </summary>
    public class MandateResponse
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public object messages { get; set; }
    }
    
    public class CreateUpdateMandateRespStruct
    {
        public string flag { get; set; }
        public string debitStatus { get; set; }
        public string proposalNumber { get; set; }
        public string debitDate { get; set; }
        public string autoDebitFlag { get; set; }
        public string debitAmount { get; set; }
        /// <summary>
        /// debitFailureReason, reason, utilityCode, cardType2 and accountType are object here but
        /// string in the request. A value read from a reply must be converted before it goes into
        /// the matching request field, for example with ToString after a null check.
        /// </summary>
        public object debitFailureReason { get; set; }
        public string remarks { get; set; }
        public object reason { get; set; }
        public string paymentGatewayName { get; set; }
        public string orderId { get; set; }
        public string payId { get; set; }
        public string tokenId { get; set; }
        public object utilityCode { get; set; }
        public string uMRNNumber { get; set; }
        public string sourceUpdatedBy { get; set; }
        public string debitFrequency { get; set; }
        public string expectedDebitDate { get; set; }
        public string mandateCategory { get; set; }
        public string cardNetwork { get; set; }
        public object cardType2 { get; set; }
        public string cardsIssuer { get; set; }
        public string tokenAuthorizationTypeNew { get; set; }
        public string mandateType { get; set; }
        public string nameofAccountHolder { get; set; }
        public string accountNumber { get; set; }
        public object accountType { get; set; }
        public string bankName { get; set; }
        public string bankCity { get; set; }
        public string bankBranch { get; set; }
        public string iFSCCode { get; set; }
        public string mICRCode { get; set; }
        public string mandateStartDate { get; set; }
        /// <summary>
        /// response is null unless it is set, so reading responseCode needs a null check on it
        /// first.
        /// </summary>
        public MandateResponse response { get; set; }
        public string customerID { get; set; }
        public string mandateEndDate { get; set; }
        public string registrationStatus { get; set; }
    }

}
