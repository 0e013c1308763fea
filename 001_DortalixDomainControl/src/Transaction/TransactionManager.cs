namespace Dortalix.Transaction
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps the System.Transactions scopes opened for each shared request key, newest last. A
    /// scope belongs to the thread that opened it, so the register is kept per thread.
    /// </summary>
    public static class TransactionManager
    {
        [ThreadStatic]
        private static Dictionary<Guid, Stack<System.Transactions.TransactionScope>> _TransactionScopes;

        /// <summary>
        ///     Opens a <see cref="System.Transactions.TransactionScope"></see> with the matching option and keeps it under the key.
        /// </summary>
        public static void RegisterTransactionScope(TransactionOptions option, Guid currentId)
        {
            System.Transactions.TransactionScopeOption scopeOption = System.Transactions.TransactionScopeOption.Suppress;
            if (option.TransactionScopeOption == TransactionScopeOption.Ambient)
                scopeOption = System.Transactions.TransactionScopeOption.Required;
            else if (option.TransactionScopeOption == TransactionScopeOption.RequiresNew)
                scopeOption = System.Transactions.TransactionScopeOption.RequiresNew;

            if (_TransactionScopes == null)
                _TransactionScopes = new Dictionary<Guid, Stack<System.Transactions.TransactionScope>>();

            if (!_TransactionScopes.ContainsKey(currentId))
                _TransactionScopes.Add(currentId, new Stack<System.Transactions.TransactionScope>());

            _TransactionScopes[currentId].Push(new System.Transactions.TransactionScope(scopeOption));
        }

        /// <summary>
        ///     Completes the newest scope kept under the key.
        /// </summary>
        public static void RegisterTransactionScopeComplete(Guid currentId)
        {
            Stack<System.Transactions.TransactionScope> scopes;
            if (_TransactionScopes != null && _TransactionScopes.TryGetValue(currentId, out scopes) && scopes.Count > 0)
                scopes.Peek().Complete();
        }

        /// <summary>
        ///     Disposes the newest scope kept under the key: it commits where it was completed and began
        ///     the transaction, and rolls back where it was not completed.
        /// </summary>
        public static void RegisterTransactionScopeFinalised(Guid currentId)
        {
            Stack<System.Transactions.TransactionScope> scopes;
            if (_TransactionScopes == null || !_TransactionScopes.TryGetValue(currentId, out scopes) || scopes.Count == 0)
                return;

            scopes.Pop().Dispose();
            if (scopes.Count == 0)
                _TransactionScopes.Remove(currentId);
        }
    }
}
