namespace Dortalix.Domain.Control
{
    using System;

    /// <summary>
    /// Static entry points that keep the connection scope and the transaction scope paired under
    /// one shared request key held in the process context.
    /// </summary>
    public static class DomainControlManager
    {
        /// <summary>
        ///     Create a <see cref="System.Transactions.TransactionScope"></see> object using
        ///     a set of default <see cref="Transaction.TransactionOptions"></see>.
        /// </summary>
        public static void RegisterDomainControlScope()
        {
            RegisterDomainControlScope(new DomainControlOptions());
        }

        /// <summary>
        ///     Initialises a <see cref="DomainControlScope"></see> object using a
        ///     <see cref="DomainControlOptions"></see> enumeration to create a
        ///     <see cref="System.Transactions.TransactionScope"></see> and
        ///     <see cref="DatabaseAccess.Connection.DbConnectionScope"></see>
        /// </summary>
        /// <param name="option"><see cref="DomainControlOptions"></see> Enumeration</param>
        public static void RegisterDomainControlScope(DomainControlOptions option)
        {
            RegisterDomainControlScope(option, Guid.Empty);
        }

        /// <summary>
        ///     Initialises a <see cref="DomainControlScope"></see> object using a
        ///     <see cref="DomainControlOptions"></see> enumeration to create a
        ///     <see cref="System.Transactions.TransactionScope"></see> and
        ///     <see cref="DatabaseAccess.Connection.DbConnectionScope"></see>
        /// </summary>
        public static void RegisterDomainControlScope(Guid currentId)
        {
            RegisterDomainControlScope(new DomainControlOptions(), currentId);
        }

        /// <summary>
        ///    Initialises a <see cref="DomainControlScope"></see> object using a <see cref="DomainControlOptions"></see> enumeration to
        ///    create a <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see>
        ///    with the same <see cref="DomainControlScopeOption"></see>.
        /// </summary>
        /// <param name="option"><see cref="DomainControlOptions"></see>Enumeration</param>
        /// <param name="currentId">
        ///    <see cref="Guid"></see>Can be used to join an existing
        ///    pair of <see cref="System.Transactions.TransactionScope"></see> and
        ///    <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see> objects.
        /// </param>
        public static void RegisterDomainControlScope(DomainControlOptions option, Guid currentId)
        {
            // Three cases pick the key. A supplied key with no shared key yet becomes the shared
            // key. An empty key joins the existing shared key. Every other case, including a
            // supplied key while a shared key already exists, makes a new key and overwrites the
            // shared key, so the supplied key is then ignored.
            if (currentId != Guid.Empty
                && Dortalix.ContextData.ProcessContext.SharedRequestKey == Guid.Empty)
            {
                Dortalix.ContextData.ProcessContext.SetSharedRequestKey(currentId);
            }
            else if (currentId == Guid.Empty
                    && Dortalix.ContextData.ProcessContext.SharedRequestKey != Guid.Empty)
            {
                currentId = Dortalix.ContextData.ProcessContext.SharedRequestKey;
            }
            else
            {
                // Reached when both keys are empty (the outermost scope) or both are set. In the
                // second case the earlier shared key is replaced, so later Complete and Dispose
                // calls without a key act on this new pair.
                currentId = Guid.NewGuid();
                Dortalix.ContextData.ProcessContext.SetSharedRequestKey(currentId);
            }

            // The connection scope is registered before the transaction scope under the same key.
            // Finalisation below closes them in the same order, connection first.
            Dortalix.DatabaseAccess.Connection.DbConnectionManager.RegisterDbConnectionScope(option.DbConnectionOptions, currentId);
            Dortalix.Transaction.TransactionManager.RegisterTransactionScope(option.TransactionOptions, currentId);
        }

        /// <summary>
        ///     Declaratively tell the <see cref="System.Transactions.TransactionScope"></see> that all operations within the scope are completed successfully.
        /// </summary>
        public static void RegisterDomainControlScopeComplete()
        {
            // Uses whatever shared key is current at the time of the call, not the key this scope
            // was registered with. If a nested registration has replaced the shared key, this
            // completes the newer pair.
            DomainControlManager.RegisterDomainControlScopeComplete(ContextData.ProcessContext.SharedRequestKey);
        }

        /// <summary>
        ///     Declaratively tell the <see cref="System.Transactions.TransactionScope"></see> that all operations within the scope are completed successfully.
        /// </summary>
        public static void RegisterDomainControlScopeComplete(Guid currentId)
        {
            // Only the transaction scope is marked complete. The connection scope has no
            // completion step here.
            Dortalix.Transaction.TransactionManager.RegisterTransactionScopeComplete(currentId);
        }

        /// <summary>
        ///     Ends the <see cref="System.Transactions.TransactionScope"></see>. And if this scope has the transaction originator, commits all transactions.
        /// </summary>
        public static void RegisterDomainControlScopeFinalised()
        {
            // Like Complete, this resolves the key from the process context at the time of the
            // call. The shared key is not cleared or restored afterwards.
            DomainControlManager.RegisterDomainControlScopeFinalised(ContextData.ProcessContext.SharedRequestKey);
        }

        /// <summary>
        ///     Ends the <see cref="System.Transactions.TransactionScope"></see>. And if this scope has the transaction originator, commits all transactions.
        /// </summary>
        public static void RegisterDomainControlScopeFinalised(Guid currentId)
        {
            // The connection scope is finalised before the transaction scope, the same order they
            // were registered in.
            Dortalix.DatabaseAccess.Connection.DbConnectionManager.RegisterDbConnectionScopeFinalised(currentId);
            Dortalix.Transaction.TransactionManager.RegisterTransactionScopeFinalised(currentId);
        }
    }
}
