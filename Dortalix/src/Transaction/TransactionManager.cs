namespace Dortalix.Transaction
{
    using System;

    using Dortalix.Common;

    /// <summary>
    /// Keeps the System.Transactions scopes opened for each shared request key, newest last. A
    /// scope belongs to the thread that opened it, so the register is kept per thread.
    /// </summary>
    public static class TransactionManager
    {
        [ThreadStatic]
        private static ScopeRegister<System.Transactions.TransactionScope> _TransactionScopes;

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
                _TransactionScopes = new ScopeRegister<System.Transactions.TransactionScope>();

            _TransactionScopes.Push(currentId, new System.Transactions.TransactionScope(scopeOption));
        }

        /// <summary>
        ///     Completes the newest scope kept under the key.
        /// </summary>
        public static void RegisterTransactionScopeComplete(Guid currentId)
        {
            System.Transactions.TransactionScope scope = _TransactionScopes == null ? null : _TransactionScopes.Peek(currentId);
            if (scope != null)
                scope.Complete();
        }

        /// <summary>
        ///     Disposes the newest scope kept under the key: it commits where it was completed and began
        ///     the transaction, and rolls back where it was not completed.
        /// </summary>
        public static void RegisterTransactionScopeFinalised(Guid currentId)
        {
            if (_TransactionScopes != null)
                _TransactionScopes.DisposeNewest(currentId);
        }
    }
}
