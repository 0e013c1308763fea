#region Using
using System;
using System.Collections.Generic;
using System.Data.Common;

using Dortalix.DatabaseAccess;
using Dortalix.DatabaseAccess.Connection;
using Dortalix.DatabaseAccess.Factory;

using GeneratorCore.Entity.Enum;
#endregion

namespace GeneratorCore.Entity.Support
{
    /// <summary>
    /// A group of lookups, such as the data types, read from the database.
    /// </summary>
    [Serializable()]
    public class LookupGroup
    {
        /// <summary>
        /// The groups, numbered as CommonLookupGroups and the stored group ids.
        /// </summary>
        public enum LookupType
        {
            DbDataType = (int)CommonLookupGroups.SqlDataType,
            SystemDataType = (int)CommonLookupGroups.SystemDataType
        }

        #region Private Fields

        private List<Lookup> _Lookups;

        #endregion
        #region Public Properties

        public List<Lookup> Lookups
        {
            get
            {
                if (_Lookups == null)
                    _Lookups = new List<Lookup>();
                return _Lookups;
            }
        }

        #endregion
        #region Static

        /// <summary>
        /// The group with its lookups, in the order of their ids.
        /// </summary>
        public static LookupGroup GetLookupGroup(LookupType lookupType)
        {
            LookupGroup lookupGroup = new LookupGroup();

            using (DbConnectionScope connectionScope = new DbConnectionScope())
            using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Lst_Lookup_ByLookupGroupId"))
            {
                DbUtility.SetParameterValue(command, "LookupGroupId", (int)lookupType);

                using (SafeDataReader dataReader = new SafeDataReader(DbUtility.ExecuteReader(command)))
                {
                    while (dataReader.Read())
                        lookupGroup.Lookups.Add(Lookup.DataPopulate(dataReader));
                }
            }

            return lookupGroup;
        }

        #endregion
    }
}
