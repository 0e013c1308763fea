/*
 * A serializable list of LookupGroup items built on ListBase; it adds only a parameterless
 * constructor.
 */
#region Using
using System;
using System.Data.Common;

using Dortalix.Common;
using Dortalix.DatabaseAccess;

using GeneratorCore.Entity.Core;
#endregion

namespace GeneratorCore.Entity.Support
{
    [Serializable()]
    public class LookupGroups : ListBase<LookupGroup>
    {
        #region Constructors

        public LookupGroups() { }

        #endregion 
    }
}
