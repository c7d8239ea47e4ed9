/*
 * Nested property classes, with no logic, that describe a saved-proposal reply. SavePropResp is at
 * the top and holds premium details, a member list and a response block. Each member holds party
 * details, which are made of attributes and numbered attribute sets. Several fields are typed
 * object, so they can hold any value or null without conversion, and readers must check what they
 * get.
 */
using System;
using System.Collections.Generic;

namespace Juspay_AutoDebit
{
 public class Attributes
 {
  public string attributeName { get; set; }
  /// <summary>
  /// Typed object, so the runtime type of the value depends on whatever fills it, and callers must
  /// test or cast it before use.
  /// </summary>
  public object attributeValue { get; set; }
 }
 /// <summary>
 /// Declares no members, so an entry in contactDetails carries no data here and only the number of
 /// entries can be read.
 /// </summary>
 public class ContactDetail
 {
 }
 public class Member
 {
  public string indvOrOrg { get; set; }
  public string partyCode { get; set; }
  public string initial { get; set; }
  public string firstName { get; set; }
  public object middleName { get; set; }
  public string lastName { get; set; }
  public object otherName { get; set; }
  public object businessName { get; set; }
  public string dateofBirth { get; set; }
  public object citizenshipId { get; set; }
  public string sex { get; set; }
  public string nationality { get; set; }
  public string occupation { get; set; }
  public object parentPartyCode { get; set; }
  public object effectiveDate { get; set; }
  public object company { get; set; }
  public string fullName { get; set; }
  public string partyStatus { get; set; }
  public List<ContactDetail> contactDetails { get; set; }
  public List<PartyDetail> partyDetails { get; set; }
 }
 /// <summary>
 /// setNo is a string, so set numbers compare as text and not as numbers.
 /// </summary>
 public class MultiSetAttribute
 {
  public string setNo { get; set; }
  public List<Attribute> attributes { get; set; }
 }
 public class PartyDetail
 {
  public Attributes attributes { get; set; }
  public List<MultiSetAttribute> multiSetAttribute { get; set; }
 }
 public class PemiumDetails
 {
  public List<PremiumDetail> premiumDetails { get; set; }
 }
 public class PremiumDetail
 {
  public string name { get; set; }
  public string value { get; set; }
 }
 public class ProposalResponse
 {
  public string responseCode { get; set; }
  public string responseMessage { get; set; }
  public object messages { get; set; }
 }
 public class SavePropResp
 {
  public string proposalNumber { get; set; }
  public object policyNumber { get; set; }
  public string policyStatus { get; set; }
  public string proposerPartyCode { get; set; }
  public string productName { get; set; }
  public string productCode { get; set; }
  public string lineOfBusiness { get; set; }
  public string policyTenure { get; set; }
  public string sourceName { get; set; }
  public string planCode { get; set; }
  public object crossSellReferenceNumber { get; set; }
  public string quoteValidStartDate { get; set; }
  public string quoteValidEndDate { get; set; }
  /// <summary>
  /// The single wrapper whose premiumDetails list holds name/value string pairs.
  /// </summary>
  public PemiumDetails pemiumDetails { get; set; }
  public object issueQuoteResponse { get; set; }
  public List<Member> members { get; set; }
  public ProposalResponse response { get; set; }
 }
}
