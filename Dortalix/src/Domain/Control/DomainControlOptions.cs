/*
 * Holds the transaction and database connection settings that DomainControlManager hands to its
 * two managers when it registers a scope under a shared key. The constructor turns one scope
 * option into matching options for both parts, so they start out aligned; the setters can later
 * change any of the three values on its own.
 */
namespace Dortalix.Domain.Control
{
    using Dortalix.Transaction;
    using Dortalix.DatabaseAccess.Connection;

    public class DomainControlOptions
    {
        private DomainControlScopeOption _DomainControlScopeOption;
        private TransactionOptions _TransactionOptions;
        private DbConnectionOptions _DbConnectionOptions;

        public DomainControlOptions()
            : this(DomainControlScopeOption.Ambient)
        {
        }

        public DomainControlOptions(DomainControlScopeOption option)
        {
            _DomainControlScopeOption = option;
            _TransactionOptions = new TransactionOptions();
            _DbConnectionOptions = new Dortalix.DatabaseAccess.Connection.DbConnectionOptions();

            // Any value other than Ambient or RequiresNew falls to the last branch and suppresses
            // both the transaction and the connection scope.
            if (option == DomainControlScopeOption.Ambient)
            {
                _TransactionOptions.TransactionScopeOption = TransactionScopeOption.Ambient;
                _DbConnectionOptions.DbConnectionScopeOption = DbConnectionScopeOption.Ambient;
            }
            else if (option == DomainControlScopeOption.RequiresNew)
            {
                _TransactionOptions.TransactionScopeOption = TransactionScopeOption.RequiresNew;
                _DbConnectionOptions.DbConnectionScopeOption = DbConnectionScopeOption.RequiresNew;
            }
            else
            {
                _TransactionOptions.TransactionScopeOption = TransactionScopeOption.Suppress;
                _DbConnectionOptions.DbConnectionScopeOption = DbConnectionScopeOption.Suppress;
            }
        }

        public DomainControlScopeOption DomainControlScopeOption
        {
            get { return _DomainControlScopeOption; }
            // Setting this after construction does not update the transaction or connection
            // options already built, so the three can disagree.
            set { _DomainControlScopeOption = value; }
        }

        public TransactionOptions TransactionOptions
        {
            get { return _TransactionOptions; }
            set { _TransactionOptions = value; }
        }

        public DbConnectionOptions DbConnectionOptions
        {
            get { return _DbConnectionOptions; }
            set { _DbConnectionOptions = value; }
        }
    }
}
