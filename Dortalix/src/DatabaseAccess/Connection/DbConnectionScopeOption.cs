namespace Dortalix.DatabaseAccess.Connection
{
    /// <summary>
    /// Nesting rule of a connection scope. Ambient, JoinExisting and Required join the scope already
    /// open on this call flow, or open one when none is; RequiresNew opens its own; Suppress hides
    /// the open one, so scopes opened inside it open their own.
    /// </summary>
    public enum DbConnectionScopeOption
    {
        Ambient,
        JoinExisting,
        Required,
        RequiresNew,
        Suppress
    }
}
