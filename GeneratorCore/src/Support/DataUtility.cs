/*
 * Helpers that map type names to lookup ids and turn names into display names and abbreviations.
 */
#region Using
using System;

using Microsoft.SqlServer.Management.Smo;

using Dortalix.Common;

using GeneratorCore.Entity;
using GeneratorCore.Entity.Support;
using Microsoft.VisualStudio.TextTemplating;
#endregion

namespace GeneratorCore.Support
{
    public static class DataUtility
    {
        #region Analyzer Helpers
        /// <summary>
        /// A case-insensitive scan of the DbDataType lookups that returns the first matching
        /// LookupId, or 5 when none matches. A null input throws.
        /// </summary>
        public static int FindDbDataType(string dataTypeDb)
        {
            LookupGroup lg = LookupGroup.GetLookupGroup(LookupGroup.LookupType.DbDataType);

            foreach (Lookup lookup in lg.Lookups)
            {
                if (lookup.LookupValue.ToLower() == dataTypeDb.ToLower())
                    return lookup.LookupId;
            }

            return 5;
        }

        /// <summary>
        /// The same scan over the SystemDataType lookups, with 15 as the result when nothing
        /// matches.
        /// </summary>
        public static int FindSystemDataType(string dataTypeSystem)
        {
            LookupGroup lg = LookupGroup.GetLookupGroup(LookupGroup.LookupType.SystemDataType);

            foreach (Lookup lookup in lg.Lookups)
            {
                if (lookup.LookupValue.ToLower() == dataTypeSystem.ToLower())
                    return lookup.LookupId;
            }

            return 15;
        }

        public static string FriendlyName(string name)
        {
            string ret = Format.ToFriendlyNameFormat(name);

            // Drops a trailing " id" or " fl" in any case. For example, if formatting yields
            // "Order Id", the result is "Order".
            if (ret.ToLower().EndsWith(" id") || ret.ToLower().EndsWith(" fl"))
                ret = ret.Substring(0, ret.Length - 3);

            return ret;
        }

        public static string FriendlyAbbrv(string name)
        {
            return Format.ToAbbrvFormat(FriendlyName(name));
        }
        #endregion
    }
}
