/*
 * Runs parameterized MySQL statements for the BLL classes, opening a fresh connection per call
 * from the configured connection string and disposing it before returning.
 */
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace EvreTix.BLL
{
    /// <summary>
    /// 站点数据库访问，连接串取自 appSettings 的 ConnectionString
    /// </summary>
    internal static class DbHelper
    {
        /// <summary>
        /// Read once when the class is first used, so changes to appSettings after that are not
        /// seen.
        /// </summary>
        static string ConnectionString = ConfigurationManager.AppSettings["ConnectionString"];

        public static DataTable Query(string sql, params MySqlParameter[] parameters)
        {
            DataTable dt = new DataTable();
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            using (MySqlDataAdapter da = new MySqlDataAdapter(sql, conn))
            {
                // The MySqlParameter objects are added as given, so their names must match the
                // ?name placeholders in sql.
                da.SelectCommand.Parameters.AddRange(parameters);
                // Fill opens and closes the connection itself when it is closed, which is why
                // Query has no Open call.
                da.Fill(dt);
            }
            return dt;
        }

        public static int Execute(string sql, params MySqlParameter[] parameters)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                // ExecuteNonQuery needs an open connection, unlike Fill above; the using blocks
                // still close it if the statement throws.
                conn.Open();
                // Returns the number of rows the statement affected, e.g. 0 when a delete matched
                // nothing.
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
