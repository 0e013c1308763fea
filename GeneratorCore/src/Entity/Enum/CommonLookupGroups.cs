namespace GeneratorCore.Entity.Enum
{
  /// <summary>
  /// Common lookup groups
  /// </summary>
  public enum CommonLookupGroups
  {
    /// <summary>
    /// The numbers must match the group ids stored in the database; changing them breaks existing
    /// lookups.
    /// </summary>
    SqlDataType = 1,
    SystemDataType = 2
  }
}
