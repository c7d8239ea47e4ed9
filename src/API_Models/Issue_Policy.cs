/*
 * Request and response shapes for two calls: each request carries string fields that name a
 * proposal, and each response holds one Response value.
 */
namespace Juspay_AutoDebit
{
    public class IssueQuote_Req
    {
        public string confirmFlag { get; set; }
        public string proposalNumber { get; set; }
        public string remarks { get; set; }
    }

    public class IssueQuote_Resp
    {
        public Response response { get; set; }
    }

    /// <summary>
    /// Names the proposal together with branch, product and role codes, where IssueQuote_Req pairs
    /// it with a confirm flag and remarks.
    /// </summary>
    public class IssuePolicyReq
    {
        public string branchCode { get; set; }
        public string productCode { get; set; }
        public string proposalNumber { get; set; }
        public string roleCode { get; set; }
    }

    public class IssuePolicyResp
    {
        public Response response { get; set; }
    }
}
