namespace Dortalix.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Serializable list that the entity collections derive from.
    /// </summary>
    [Serializable]
    public class ListBase<T> : List<T>
    {
    }
}
