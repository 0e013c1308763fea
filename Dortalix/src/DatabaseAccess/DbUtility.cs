namespace Dortalix.DatabaseAccess
{
    using System.Data;
    using System.Data.Common;
    using System.Reflection;

    using Dortalix.DatabaseAccess.Connection;
    using Dortalix.DatabaseAccess.Factory;

    /// <summary>
    /// Stored-procedure commands on the connection of the current <see cref="DbConnectionScope"></see>.
    /// </summary>
    public static class DbUtility
    {
        /// <summary>
        ///     A stored-procedure command whose parameters, directions included, are the procedure's own.
        /// </summary>
        public static DbCommand CreateCommandParameter(DefaultDatabaseFactory factory, string procedureName)
        {
            DbCommand command = DbConnectionScope.Current.GetOpenConnection(factory).CreateCommand();
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = procedureName;

            // Each provider's command builder has its own static DeriveParameters(command).
            DbCommandBuilder builder = factory.ProviderFactory.CreateCommandBuilder();
            builder.GetType().GetMethod("DeriveParameters", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { command });
            return command;
        }

        public static void SetParameterValue(DbCommand command, string parameterName, object value)
        {
            command.Parameters[parameterName].Value = value;
        }

        public static object GetParameterValue(DbCommand command, string parameterName)
        {
            return command.Parameters[parameterName].Value;
        }

        public static DbDataReader ExecuteReader(DbCommand command)
        {
            return command.ExecuteReader();
        }

        public static int ExecuteNonQuery(DbCommand command)
        {
            return command.ExecuteNonQuery();
        }
    }
}
