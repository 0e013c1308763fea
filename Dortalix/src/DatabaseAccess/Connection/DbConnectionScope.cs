namespace Dortalix.DatabaseAccess.Connection
{
    using System;
    using System.Data.Common;

    using Dortalix.DatabaseAccess.Factory;

    /// <summary>
    /// A scope that shares one connection with the scopes that join it. The connection is opened when
    /// a command first needs it, so it enlists in the transaction scope open at that moment, and it is
    /// closed when the scope that opened it is disposed.
    /// </summary>
    public class DbConnectionScope : IDisposable
    {
        [ThreadStatic]
        private static DbConnectionScope _Current;

        private DbConnectionScope _Parent;
        private DbConnectionScope _Owner;
        private bool _Suppress;
        private DbConnection _Connection;

        public DbConnectionScope()
            : this(DbConnectionScopeOption.Required)
        {
        }

        public DbConnectionScope(DbConnectionScopeOption option)
        {
            _Parent = _Current;
            _Suppress = option == DbConnectionScopeOption.Suppress;

            if (option != DbConnectionScopeOption.RequiresNew && !_Suppress && _Parent != null && !_Parent._Suppress)
                _Owner = _Parent._Owner;
            else
                _Owner = this;

            _Current = this;
        }

        /// <summary>
        ///     The innermost scope open on this thread, or null.
        /// </summary>
        public static DbConnectionScope Current
        {
            get { return _Current; }
        }

        /// <summary>
        ///     The scope's connection, opened through the factory on first use.
        /// </summary>
        public DbConnection GetOpenConnection(DefaultDatabaseFactory factory)
        {
            if (_Owner._Connection == null)
            {
                DbConnection connection = factory.ProviderFactory.CreateConnection();
                connection.ConnectionString = factory.ConnectionString;
                connection.Open();
                _Owner._Connection = connection;
            }
            return _Owner._Connection;
        }

        public void Dispose()
        {
            if (_Owner == this && _Connection != null)
            {
                _Connection.Dispose();
                _Connection = null;
            }
            _Current = _Parent;
        }
    }
}
