/*
 * Plain data shapes with public get/set properties and no logic: an auto-debit request, a failure
 * reply with status and error fields, and a result body.
 */
namespace Juspay_AutoDebit
{
 public class Juspay_Req_Struct
 {
  public Order order { get; set; }
  public string merchant_id { get; set; }
  public string mandate_id { get; set; }
  public string format { get; set; }
 }
 public class JusPay_Failure_Resp_Struct
 {
  public string status { get; set; }
  public string error_code { get; set; }
  public string error_message { get; set; }
 }
 /// <summary>
 /// Carries proposalNumber, which links an auto-debit status back to its proposal.
 /// </summary>
 public class ResponseBody
 {
  public string responseCode { get; set; }
  public string responseMessage { get; set; }
  public string responseSource { get; set; }
  public string proposalNumber { get; set; }
  public string autoDebitStatus { get; set; }
 }
}
