namespace Dortalix.Transaction
{
    /// <summary>
    /// Nesting rule of a transaction scope: join the ambient transaction, start a new one, or run
    /// outside any transaction.
    /// </summary>
    public enum TransactionScopeOption
    {
        Ambient,
        RequiresNew,
        Suppress
    }
}
