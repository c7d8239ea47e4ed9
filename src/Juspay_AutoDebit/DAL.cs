/*
 * Runs MySQL stored procedures by name, passing each Hashtable entry as a named parameter. Each
 * public call opens its own connection and disposes it when the call returns, so no connection is
 * shared between calls.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace Juspay_AutoDebit
{
    public class DAL
    {
        /// <summary>
        /// Read when a DAL is constructed; without a "Juspay_AutoDebit" entry the lookup gives null
        /// and construction throws.
        /// </summary>
        string connectionString = ConfigurationManager.ConnectionStrings["Juspay_AutoDebit"].ConnectionString;

        public int execute_sprc_with_return(string procedure, Hashtable parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                // Uses the first column of the first row; a null result (no rows) converts to 0.
                return Convert.ToInt32(CreateCommand(procedure, parameters, connection).ExecuteScalar());
            }
        }

        public void execute_sprc(string procedure, Hashtable parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                CreateCommand(procedure, parameters, connection).ExecuteNonQuery();
            }
        }

        private MySqlCommand CreateCommand(string procedure, Hashtable parameters, MySqlConnection connection)
        {
            MySqlCommand command = new MySqlCommand(procedure, connection);
            command.CommandType = CommandType.StoredProcedure;
            // Keys must be strings or the cast throws; an empty table sends no parameters.
            foreach (DictionaryEntry parameter in parameters)
                command.Parameters.AddWithValue((string)parameter.Key, parameter.Value);
            return command;
        }
    }
}
