namespace Dortalix.ContextData
{
    using System;
    using System.Runtime.Remoting.Messaging;

    /// <summary>
    /// Values that belong to the current logical call flow.
    /// </summary>
    public static class ProcessContext
    {
        private const string SharedRequestKeyName = "Dortalix.ContextData.SharedRequestKey";

        /// <summary>
        /// The key that pairs the open connection and transaction scopes; Guid.Empty while none is set.
        /// </summary>
        public static Guid SharedRequestKey
        {
            get
            {
                object key = CallContext.LogicalGetData(SharedRequestKeyName);
                return key == null ? Guid.Empty : (Guid)key;
            }
        }

        public static void SetSharedRequestKey(Guid key)
        {
            CallContext.LogicalSetData(SharedRequestKeyName, key);
        }
    }
}
