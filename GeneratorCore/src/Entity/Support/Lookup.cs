#region Using
using System;
using System.Data.Common;

using Dortalix.DatabaseAccess;
using Dortalix.DatabaseAccess.Connection;
using Dortalix.DatabaseAccess.Factory;
#endregion

namespace GeneratorCore.Entity.Support
{
    /// <summary>
    /// One lookup value of a LookupGroup; the UDF values hold what the templates need of a data type.
    /// </summary>
    [Serializable()]
    public class Lookup
    {
        #region Private Fields

        /// <summary>
        /// -1 marks an object not filled from a row, which is what GetLookup returns when the id
        /// matches nothing.
        /// </summary>
        private int _LookupId = -1;
        private string _LookupValue = "";
        private string _LookupDescription = "";
        private int _UDFValueInt1 = 0;
        private string _UDFValueChar1 = "";
        private string _UDFValueChar3 = "";

        #endregion
        #region Public Properties

        public int LookupId
        {
            get { return _LookupId; }
            set
            {
                // Setters only assign, so the equality check does nothing beyond skipping an
                // identical write.
                if (_LookupId == value) return;

                _LookupId = value;
            }
        }

        public string LookupValue
        {
            get { return _LookupValue; }
            set
            {
                if (_LookupValue == value) return;

                _LookupValue = value;
            }
        }

        public string LookupDescription
        {
            get { return _LookupDescription; }
            set
            {
                if (_LookupDescription == value) return;

                _LookupDescription = value;
            }
        }

        public int UDFValueInt1
        {
            get { return _UDFValueInt1; }
            set
            {
                if (_UDFValueInt1 == value) return;

                _UDFValueInt1 = value;
            }
        }

        public string UDFValueChar1
        {
            get { return _UDFValueChar1; }
            set
            {
                if (_UDFValueChar1 == value) return;

                _UDFValueChar1 = value;
            }
        }

        public string UDFValueChar3
        {
            get { return _UDFValueChar3; }
            set
            {
                if (_UDFValueChar3 == value) return;

                _UDFValueChar3 = value;
            }
        }

        #endregion
        #region Static

        /// <summary>
        /// The lookup with the id; when no row matches, the returned object keeps its defaults.
        /// </summary>
        public static Lookup GetLookup(int id)
        {
            Lookup lookup = new Lookup();

            // The using blocks nest, so the reader closes before the command and the command
            // before the connection scope.
            using (DbConnectionScope connectionScope = new DbConnectionScope())
            using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Get_Lookup"))
            {
                DbUtility.SetParameterValue(command, "LookupId", id);

                using (SafeDataReader dataReader = new SafeDataReader(DbUtility.ExecuteReader(command)))
                {
                    // Each row replaces the whole object, so if several rows come back the last
                    // one is returned.
                    while (dataReader.Read())
                        lookup = DataPopulate(dataReader);
                }
            }

            return lookup;
        }

        /// <summary>
        /// Reads the current row only, so the caller must already have called Read and got true.
        /// The column names must match the result columns of both procedures that use this method.
        /// </summary>
        internal static Lookup DataPopulate(SafeDataReader dataReader)
        {
            Lookup lookup = new Lookup();
            lookup.LookupId = dataReader.GetInt32("LookupId");
            lookup.LookupValue = dataReader.GetString("LookupValue");
            lookup.LookupDescription = dataReader.GetString("LookupDescription");
            lookup.UDFValueInt1 = dataReader.GetInt32("UDFValueInt1");
            lookup.UDFValueChar1 = dataReader.GetString("UDFValueChar1");
            lookup.UDFValueChar3 = dataReader.GetString("UDFValueChar3");
            return lookup;
        }

        #endregion
    }
}
