namespace Dortalix.DatabaseAccess.Connection
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the connection scopes opened for each shared request key, newest last.
    /// </summary>
    public static class DbConnectionManager
    {
        [ThreadStatic]
        private static Dictionary<Guid, Stack<DbConnectionScope>> _DbConnectionScopes;

        /// <summary>
        ///     Opens a <see cref="DbConnectionScope"></see> with the given option under the key.
        /// </summary>
        public static void RegisterDbConnectionScope(DbConnectionOptions option, Guid currentId)
        {
            if (_DbConnectionScopes == null)
                _DbConnectionScopes = new Dictionary<Guid, Stack<DbConnectionScope>>();

            if (!_DbConnectionScopes.ContainsKey(currentId))
                _DbConnectionScopes.Add(currentId, new Stack<DbConnectionScope>());

            _DbConnectionScopes[currentId].Push(new DbConnectionScope(option.DbConnectionScopeOption));
        }

        /// <summary>
        ///     Disposes the newest scope kept under the key.
        /// </summary>
        public static void RegisterDbConnectionScopeFinalised(Guid currentId)
        {
            Stack<DbConnectionScope> scopes;
            if (_DbConnectionScopes == null || !_DbConnectionScopes.TryGetValue(currentId, out scopes) || scopes.Count == 0)
                return;

            scopes.Pop().Dispose();
            if (scopes.Count == 0)
                _DbConnectionScopes.Remove(currentId);
        }
    }
}
