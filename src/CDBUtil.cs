/*
 * Opens MySQL connections from a connection string held in an environment variable, and runs raw
 * SQL text on a given connection, returning a forward-only reader.
 */
using System;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        /// <summary>
        /// Opens a connection made from the POSMYSQL_CONNECTION environment variable.
        /// </summary>
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(Environment.GetEnvironmentVariable("POSMYSQL_CONNECTION"));
            conn.Open();
            return conn;
        }
        public MySqlDataReader sqlRetrive(string sql, MySqlConnection conn)
        {
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            // The reader keeps the connection busy until it is closed, so the caller must close it
            // before running another command on the same connection.
            return cmd.ExecuteReader();
        }
    }
}
