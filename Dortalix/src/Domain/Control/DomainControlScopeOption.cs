namespace Dortalix.Domain.Control
{
    /// <summary>
    /// How a <see cref="DomainControlScope"></see> takes part in the scopes already open.
    /// DomainControlOptions maps every value other than Ambient and RequiresNew to Suppress.
    /// </summary>
    public enum DomainControlScopeOption
    {
        Ambient,
        RequiresNew,
        Suppress
    }
}
