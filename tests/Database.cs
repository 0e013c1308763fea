using System.Configuration;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plain SQL on the generator database, outside the scopes under test.
    /// </summary>
    public static class Database
    {
        public static object Scalar(string sql)
        {
            using (var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["DefaultDatabase"].ConnectionString))
            using (var command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }
    }
}
