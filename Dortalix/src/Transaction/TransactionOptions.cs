namespace Dortalix.Transaction
{
    /// <summary>
    /// Options for a transaction scope registered with <see cref="TransactionManager"></see>.
    /// </summary>
    public class TransactionOptions
    {
        private TransactionScopeOption _TransactionScopeOption = TransactionScopeOption.Ambient;

        public TransactionScopeOption TransactionScopeOption
        {
            get { return _TransactionScopeOption; }
            set
            {
                if (_TransactionScopeOption == value)
                    return;

                _TransactionScopeOption = value;
            }
        }
    }
}
