namespace Dortalix.Domain.Control
{
    using System;

    /// <summary>
    /// Disposable wrapper that registers a paired connection scope and transaction scope when it is
    /// constructed. Use it in a using block and call Complete before it is disposed.
    /// </summary>
    public class DomainControlScope : IDisposable
    {
        /// <summary>
        ///     Initialises a <see cref="DomainControlScope"></see> object using a <see cref="DomainControlOptions"></see> enumeration to
        ///     create a <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see>
        ///     with the same <see cref="DomainControlScopeOption"></see>.
        /// </summary>
        public DomainControlScope()
        {
            // With no arguments the options default to Ambient, and the key is taken from the
            // process context or newly created.
            DomainControlManager.RegisterDomainControlScope();
        }

        /// <summary>
        ///     Initialises a <see cref="DomainControlScope"></see> object using a <see cref="DomainControlOptions"></see> enumeration to
        ///     create a <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see>
        ///     with the same <see cref="DomainControlScopeOption"></see>.
        /// </summary>
        public DomainControlScope(DomainControlScopeOption scopeOption)
            : this(new DomainControlOptions(scopeOption))
        {
        }

        /// <summary>
        /// A non-empty currentId is only adopted as the shared key when no shared key exists yet.
        /// </summary>
        public DomainControlScope(DomainControlScopeOption option, Guid currentId)
            : this(new DomainControlOptions(option), currentId)
        {
        }

        /// <summary>
        ///    Initialises a <see cref="DomainControlScope"></see> object using a <see cref="DomainControlOptions"></see> enumeration to
        ///    create a <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see>
        ///    with the same <see cref="DomainControlScopeOption"></see>. A <see cref="Guid"></see> key can be used to join an existing
        ///    pair of <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see> objects.
        /// </summary>
        /// <param name="option"><see cref="DomainControlOptions"></see>Enumeration</param>
        public DomainControlScope(DomainControlOptions option)
        {
            DomainControlManager.RegisterDomainControlScope(option);
        }

        /// <summary>
        ///    Initialises a <see cref="DomainControlScope"></see> object using a <see cref="DomainControlOptions"></see> enumeration to
        ///    create a <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see>
        ///    with the same <see cref="DomainControlScopeOption"></see>. A <see cref="Guid"></see> key can be used to join an existing
        ///    pair of <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see> objects.
        /// </summary>
        /// <param name="option"><see cref="DomainControlOptions"></see>Enumeration</param>
        /// <param name="currentId"><see cref="Guid"></see>Can be used to join an existing pair of <see cref="System.Transactions.TransactionScope"></see> and <see cref="Dortalix.DatabaseAccess.Connection.DbConnectionScope"></see> objects.</param>
        public DomainControlScope(DomainControlOptions option, Guid currentId)
        {
            DomainControlManager.RegisterDomainControlScope(option, currentId);
        }

        /// <summary>
        ///     Declaratively tell the <see cref="System.Transactions.TransactionScope"></see> that all operations within the scope are completed successfully.
        /// </summary>
        /// <remarks>
        ///    The <see cref="Complete"></see> method must be called before transaction completes, or the transaction will abort
        /// </remarks>
        public void Complete()
        {
            // Complete and Dispose find their pair through the current shared request key, not
            // through state held by this object, because the object stores nothing.
            DomainControlManager.RegisterDomainControlScopeComplete();
        }

        /// <summary>
        ///     Ends the <see cref="System.Transactions.TransactionScope"></see>. And if this scope has the transaction originator, commits all transactions.
        /// </summary>
        public void Dispose()
        {
            // Disposing without a prior Complete still finalises both scopes. Only the transaction
            // scope receives the completion flag.
            DomainControlManager.RegisterDomainControlScopeFinalised();
        }
    }
}
