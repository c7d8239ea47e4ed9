/*
 * Describes a save-proposal request in which only roleCode, flag, policyTermUnit, proposalNumber
 * and the basic-detail attribute list can be set. Every other scalar property is get-only and
 * always returns an empty string. Every list property is get-only and builds a new empty list on
 * each read, so items added to a returned list are lost.
 */
using System.Collections.Generic;

namespace Juspay_AutoDebit
{
 public class BasicdetailAttribute
 {
  public List<object> multisetAttribute
  {
   get { return new List<object>(); }
  }



  public string name { get; set; }
  public string value { get; set; }
 }
 public class SaveProposalReq
 {
  public string roleCode { get; set; }
  public string flag { get; set; }
  public string productCode { get { return string.Empty; } }
  public string policyTermUnit { get; set; }
  public string policyInceptionDate { get { return string.Empty; } }
  public string policyStatus { get { return string.Empty; } }
  public string premiumDepositMode { get { return string.Empty; } }
  public string premiumFrequency { get { return string.Empty; } }
  public string proposalNumber { get; set; }
  public string policyNumber { get { return string.Empty; } }
  public string policyExpiryDate { get { return string.Empty; } }
  public string policyTerm { get { return string.Empty; } }
  public string baseCurrencyRate { get { return string.Empty; } }
  public string baseCurrency { get { return string.Empty; } }
  public string premiumCurrencyRate { get { return string.Empty; } }
  public string premiumCurrency { get { return string.Empty; } }
  public string entityType { get { return string.Empty; } }
  /// <summary>
  /// The only list property that keeps what is assigned to it, and it stays null until it is set.
  /// </summary>
  public List<BasicdetailAttribute> basicdetailAttribute { get; set; }
  public List<object> paymentInfo
  {
   get { return new List<object>(); }
  }
  public List<object> relations
  {
   get { return new List<object>(); }
  }
  public List<object> members
  {
   get { return new List<object>(); }
  }
  public List<object> documents
  {
   get { return new List<object>(); }
  }
  public List<object> notes
  {
   get { return new List<object>(); }
  }
 }
}
