using System;
using System.Configuration;
using System.IO;
using GeneratorCore.Engine;
using GeneratorCore.Entity;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Plain SQL on the generator database, outside the scopes under test, and the sample database.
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

        /// <summary>
        /// Loads the sample database's script and reads its schema, as the program does.
        /// </summary>
        public static SourceDatabase ReadSample(int projectId)
        {
            Scalar("USE gensample; " + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.sql")));
            var sourceDatabase = new SourceDatabase { DatabaseName = "gensample" };
            new ProcessRawData().ProcessDatabase(new Project(projectId), sourceDatabase);
            return sourceDatabase;
        }
    }
}
