/*
 * Provides the shared harness: a WebServiceHost for Service1 at the configured base address, an
 * HttpClient that posts JSON to its operations, direct MySQL reads of TPA_ServiceLog, and builders
 * for proposal numbers and webhook payloads. The host opens in the constructor and closes in
 * Dispose, and xUnit creates one instance for the Service collection. Tests call LastLogId before
 * posting and LogRowsAfter afterwards to isolate the rows their call wrote. That isolation holds
 * only because test parallelization is disabled for the assembly.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.ServiceModel.Web;
using System.Text;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Juspay_AutoDebit.Tests
{
    // Hosts Service1 as Program.Main does; MariaDB and stubs/stand_in.py are started by run.sh.
    public class ServiceFixture : IDisposable
    {
        public static readonly string BaseAddress = ConfigurationManager.AppSettings["baseAddress"];
        static readonly string ConnectionString = ConfigurationManager.ConnectionStrings["Juspay_AutoDebit"].ConnectionString;
        /// <summary>
        /// The field initializer builds the host before the constructor runs, so host.Open in the
        /// constructor acts on an already configured host.
        /// </summary>
        WebServiceHost host = new WebServiceHost(typeof(Service1), new Uri(BaseAddress));
        HttpClient client = new HttpClient();

        public ServiceFixture()
        {
            host.Open();
        }

        public void Dispose()
        {
            client.Dispose();
            // The client is disposed before the host stops listening.
            host.Close();
        }

        // The operations answer a JSON string that holds the JSON of the gateway or the ResponseBody.
        public JObject Post(string operation, object body)
        {
            // Anonymous objects serialise with their property names as written, so snake_case
            // names such as proposal_id reach the service unchanged.
            StringContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            // Blocks on .Result, so each Post completes before the test reads the log.
            string answer = client.PostAsync(BaseAddress + "/" + operation, content).Result.Content.ReadAsStringAsync().Result;
            // Two parses are needed: the body is a JSON string literal, e.g. "{\"status\":\"X\"}",
            // which first becomes the text {"status":"X"} and then an object.
            return JObject.Parse(JsonConvert.DeserializeObject<string>(answer));
        }

        // Each row: ServiceId, RequestUri, RequestMessage, ResponseMessage.
        public static List<object[]> LogRowsAfter(int id)
        {
            List<object[]> rows = new List<object[]>();
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                // Strictly greater than the mark and in ascending order, so rows[0] is the
                // earliest row written after it.
                MySqlCommand command = new MySqlCommand("SELECT ServiceId, RequestUri, RequestMessage, ResponseMessage FROM TPA_ServiceLog WHERE ServiceId > @id ORDER BY ServiceId", connection);
                command.Parameters.AddWithValue("@id", id);
                using (MySqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                    {
                        object[] row = new object[4];
                        // Fills the four values in SELECT order; database NULLs come back as
                        // DBNull, not null.
                        reader.GetValues(row);
                        rows.Add(row);
                    }
            }
            return rows;
        }

        public static int LastLogId()
        {
            using (MySqlConnection connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                // IFNULL makes an empty table give 0, so LogRowsAfter then returns every row.
                return Convert.ToInt32(new MySqlCommand("SELECT IFNULL(MAX(ServiceId), 0) FROM TPA_ServiceLog", connection).ExecuteScalar());
            }
        }

        public static string NewProposal()
        {
            // "P" followed by the current clock ticks, so proposals differ from those already in
            // the log from earlier runs.
            return "P" + DateTime.Now.Ticks;
        }

        public static object WebHook(string eventName, string proposal, string status, double amount)
        {
            // Follows the proposal_underscore_eight-digit shape checked in the MandateExecution
            // test; both txn_id values are built from it.
            string orderId = proposal + "_12345678";
            // udf1 to udf4 mirror the slots MandateExecution sends, and the one amount is used
            // both as the order amount and as txn_amount.
            return new
            {
                id = "evt_" + proposal,
                event_name = eventName,
                date_created = "2024-03-10T10:15:30Z",
                content = new
                {
                    order = new
                    {
                        order_id = orderId, customer_id = "CUST1", status = status, amount = amount,
                        udf1 = proposal, udf2 = "Asha Rao", udf3 = "PC200", udf4 = "IMD9", bank_error_message = "",
                        payment_gateway_response = new { txn_id = "m-" + orderId + "-1", resp_code = "00", created = "2024-03-10T10:15:00Z" },
                        txn_detail = new { txn_id = "m-" + orderId + "-1", order_id = orderId, status = status, txn_amount = amount, txn_uuid = "uuid" + proposal, currency = "INR", created = "2024-03-10T10:15:00Z" }
                    }
                }
            };
        }
    }

    /// <summary>
    /// Binds the name "Service" to the fixture, so every class marked [Collection("Service")]
    /// receives the same instance.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
