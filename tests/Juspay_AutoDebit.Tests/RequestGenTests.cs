/*
 * Calls Service1's request builders directly, with no host or database, and parses the JSON
 * strings they return to check how arguments map to fields.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace Juspay_AutoDebit.Tests
{
    public class RequestGenTests
    {
        Service1 service = new Service1();

        [Fact]
        public void ReturnCollDate_TakesTheDayOfTheWebHookTimestamp()
        {
            // A time just before midnight UTC on the 10th still gives 10/03/2024: day, month,
            // year, taken from the timestamp's own date.
            Assert.Equal("10/03/2024", service.ReturnCollDate("2024-03-10T23:59:00Z"));
        }

        [Theory]
        [InlineData(null, "INR")]
        [InlineData("USD", "USD")]
        public void CollectPremium_CurrencyDefaultsToInr(string currency, string expected)
        {
            // Arguments in order: amount, uuid, collection date, currency, proposal, intermediary,
            // name, party code. A null currency yields INR.
            JObject request = JObject.Parse(service.collectPremiumRequestGen("1500", "uuid1", "10/03/2024", currency, "P1", "IMD9", "Asha Rao", "PC200"));

            Assert.Equal(expected, (string)request["colPayment"]["collectionPaymentDetail"][0]["currency"]);
            Assert.Equal("P1", (string)request["colPayment"]["proposalNumber"]);
        }

        [Fact]
        public void CreateUpdateMandate_CarriesTheDebitForTheProposal()
        {
            JObject request = JObject.Parse(service.CreateUpdateMandateReqGen("CHARGED", "P1", "10/03/2024", "1500", "none", "CUST1"));

            // customerID is filled from the proposal "P1", not from "CUST1". autoDebitFlag Y and
            // flag U do not depend on any argument.
            Assert.Equal(new[] { "P1", "P1", "CHARGED", "10/03/2024", "1500", "none", "Y", "U" },
                new[] { (string)request["customerID"], (string)request["proposalNumber"], (string)request["debitStatus"], (string)request["debitDate"], (string)request["debitAmount"], (string)request["debitFailureReason"], (string)request["autoDebitFlag"], (string)request["flag"] });
        }
    }
}
