/*
 * Drives the hosted service end to end over HTTP and checks both its JSON answer and the rows it
 * writes to TPA_ServiceLog. Each test makes a fresh proposal number and records the highest log id
 * before posting. It then reads only the rows written after that id, so rows from earlier runs
 * never enter the checks. In these tests the first new row is the operation's own log entry and
 * later rows are its outgoing calls. KeyOf maps each outgoing URI back to the appSettings key that
 * configures it, so the order of calls can be compared by name.
 */
using System.Collections.Generic;
using System.Configuration;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Juspay_AutoDebit.Tests
{
    /// <summary>
    /// Joins the Service collection, so it shares one ServiceFixture host with the other classes in
    /// that collection, and the assembly runs its tests serially.
    /// </summary>
    [Collection("Service")]
    public class JobTests
    {
        ServiceFixture service;

        /// <summary>
        /// xUnit injects the collection fixture, so the host is opened once for the collection and
        /// not once per test.
        /// </summary>
        public JobTests(ServiceFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void MandateExecution_SendsTheOrderMadeFromTheProposalAndReturnsTheGatewayAnswer()
        {
            string proposal = ServiceFixture.NewProposal();
            // The mark is taken before the post; LogRowsAfter returns only rows with a larger
            // ServiceId, which are the rows this call writes as long as no other test runs at the
            // same time.
            int last = ServiceFixture.LastLogId();

            JObject answer = service.Post("JusPay_MandateExecution", new { order = new { proposal_id = proposal, token_id = "TK" + proposal, amount = "1500", proposer_name = "Asha Rao", proposer_party_code = "PC200", intermediary_code = "IMD9" } });

            // The gateway order id is the proposal, an underscore and eight digits, e.g.
            // P42_12345678.
            Assert.Matches("^" + proposal + "_[0-9]{8}$", (string)answer["order_id"]);
            Assert.Equal("PENDING_VBV", (string)answer["status"]);
            List<object[]> rows = ServiceFixture.LogRowsAfter(last);
            // Exactly two rows are expected: the operation's own log entry and one gateway call.
            Assert.Equal(2, rows.Count);
            Assert.EndsWith("/JusPay_MandateExecution", (string)rows[0][1]);
            Assert.Equal(ConfigurationManager.AppSettings["juspay_endpoint"], rows[1][1]);
            JObject sent = JObject.Parse((string)rows[1][2]);
            // The incoming token_id is sent to the gateway as mandate_id.
            Assert.Equal("TK" + proposal, (string)sent["mandate_id"]);
            Assert.Equal((string)answer["order_id"], (string)sent["order"]["order_id"]);
            // udf1 to udf4 carry the proposal, proposer name, party code and intermediary code in
            // that order, the same slots the WebHook payload fills.
            Assert.Equal(new[] { proposal, "Asha Rao", "PC200", "IMD9" }, new[] { (string)sent["order"]["udf1"], (string)sent["order"]["udf2"], (string)sent["order"]["udf3"], (string)sent["order"]["udf4"] });
            // Both log rows store the answer that was returned; parsing and re-serialising removes
            // formatting differences before the comparison.
            Assert.Equal(answer.ToString(), JObject.Parse((string)rows[0][3]).ToString());
            Assert.Equal(answer.ToString(), JObject.Parse((string)rows[1][3]).ToString());
        }

        [Fact]
        public void WebHook_OrderSucceeded_UpdatesMandateCollectsPremiumIssuesQuoteAndPolicy()
        {
            string proposal = ServiceFixture.NewProposal();
            int last = ServiceFixture.LastLogId();

            JObject answer = service.Post("JusPay_WebHook", ServiceFixture.WebHook("ORDER_SUCCEEDED", proposal, "CHARGED", 1500));

            Assert.Equal("200", (string)answer["responseCode"]);
            // responseSource names the last step that answered, which is IssuePolicy when every
            // step succeeds.
            Assert.Equal("IssuePolicy", (string)answer["responseSource"]);
            Assert.Equal(proposal, (string)answer["proposalNumber"]);
            Assert.Equal("CHARGED", (string)answer["autoDebitStatus"]);
            List<object[]> rows = ServiceFixture.LogRowsAfter(last);
            // Skips row 0, the webhook's own log entry, and expects exactly four calls in this
            // order; any URI with no matching key stays raw and shows up in the failure message.
            Assert.Equal(new object[] { "createMandateUpdate", "collectPremium", "IssueQuote", "IssuePolicy" }, rows.GetRange(1, rows.Count - 1).ConvertAll(row => (object)KeyOf((string)row[1])));
            // Each downstream answer nests its responseCode under "response".
            Assert.All(rows.GetRange(1, 4), row => Assert.Equal("200", (string)JObject.Parse((string)row[3])["response"]["responseCode"]));
            Assert.Equal(answer.ToString(), JObject.Parse((string)rows[0][3]).ToString());
        }

        [Fact]
        public void WebHook_OtherEvent_OnlyUpdatesTheMandateWithTheDebitStatus()
        {
            string proposal = ServiceFixture.NewProposal();
            int last = ServiceFixture.LastLogId();

            // An event other than ORDER_SUCCEEDED, carrying a failed status.
            JObject answer = service.Post("JusPay_WebHook", ServiceFixture.WebHook("ORDER_FAILED", proposal, "AUTHORIZATION_FAILED", 1500));

            Assert.Equal("200", (string)answer["responseCode"]);
            Assert.Equal("AUTHORIZATION_FAILED", (string)answer["autoDebitStatus"]);
            List<object[]> rows = ServiceFixture.LogRowsAfter(last);
            // Only one downstream call is expected: the mandate update.
            Assert.Equal(2, rows.Count);
            Assert.Equal("createMandateUpdate", KeyOf((string)rows[1][1]));
            JObject sent = JObject.Parse((string)rows[1][2]);
            // The gateway's order status is passed through unchanged as debitStatus.
            Assert.Equal("AUTHORIZATION_FAILED", (string)sent["debitStatus"]);
            Assert.Equal(proposal, (string)sent["proposalNumber"]);
        }

        /// <summary>
        /// An empty proposal is refused at the mandate update with 400/Failure. A fresh proposal
        /// with amount 0 is refused later, at collect premium, with INVALID_AMOUNT.
        /// </summary>
        [Theory]
        [InlineData("", 1500, "400", "Failure", "CreateUpdateMandate")]
        [InlineData(null, 0, "INVALID_AMOUNT", "Amount must be above 0", "CollectPremium")]
        public void WebHook_PolicySystemRefusal_IsAnsweredWithTheRefusingStep(string proposal, double amount, string code, string message, string source)
        {
            // null in the data means a new proposal; an empty string is kept as is so the mandate
            // step refuses it.
            proposal = proposal ?? ServiceFixture.NewProposal();

            JObject answer = service.Post("JusPay_WebHook", ServiceFixture.WebHook("ORDER_SUCCEEDED", proposal, "CHARGED", amount));

            // The answer echoes proposalNumber even when a step refuses, including the empty one.
            Assert.Equal(new[] { code, message, source, proposal }, new[] { (string)answer["responseCode"], (string)answer["responseMessage"], (string)answer["responseSource"], (string)answer["proposalNumber"] });
        }

        /// <summary>
        /// Looks through the four keys in order and returns the first whose configured URI equals
        /// the given one exactly; if none matches, it returns the URI unchanged.
        /// </summary>
        static string KeyOf(string uri)
        {
            foreach (string key in new[] { "createMandateUpdate", "collectPremium", "IssueQuote", "IssuePolicy" })
                if (ConfigurationManager.AppSettings[key] == uri)
                    return key;
            return uri;
        }
    }
}
