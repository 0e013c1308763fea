namespace Dortalix.DatabaseAccess.Connection
{
    using System;

    using Dortalix.Common;

    /// <summary>
    /// Keeps the connection scopes opened for each shared request key, newest last.
    /// </summary>
    public static class DbConnectionManager
    {
        [ThreadStatic]
        private static ScopeRegister<DbConnectionScope> _DbConnectionScopes;

        /// <summary>
        ///     Opens a <see cref="DbConnectionScope"></see> with the given option under the key.
        /// </summary>
        public static void RegisterDbConnectionScope(DbConnectionOptions option, Guid currentId)
        {
            if (_DbConnectionScopes == null)
                _DbConnectionScopes = new ScopeRegister<DbConnectionScope>();

            _DbConnectionScopes.Push(currentId, new DbConnectionScope(option.DbConnectionScopeOption));
        }

        /// <summary>
        ///     Disposes the newest scope kept under the key.
        /// </summary>
        public static void RegisterDbConnectionScopeFinalised(Guid currentId)
        {
            if (_DbConnectionScopes != null)
                _DbConnectionScopes.DisposeNewest(currentId);
        }
    }
}
