/*
 * An entity for one stored relationship row: a source table, a source column and a destination
 * column, with Meta settings, a CurrentFl flag and the related names. Static methods load, insert
 * and update these rows through stored procedures. DataPopulateAll_ByTableId builds one object per
 * returned row and links each one to the given SourceTable. DataSaveAll stamps a table id on each
 * object and picks insert or update from SourceColumnReleationshipId. DataInsertAll writes the id
 * read back from the command onto the object, so saving the same object again goes to
 * DataUpdateAll.
 */
#region Using

using System;
using System.Data.Common;
using System.Collections.Generic;

using Dortalix.Common;
using Dortalix.DatabaseAccess;
using Dortalix.DatabaseAccess.Factory;
#endregion

namespace GeneratorCore.Entity
{
    /// <summary>
    /// Every setter assigns only when the new value differs. The test has no other effect, since
    /// nothing else is raised or recorded.
    /// </summary>
    [Serializable()]
    public class SourceColumnReleationship
    {
        #region Private Fields

        /// <summary>
        /// Ids start at -1. DataSaveAll treats any id of 0 or less as not yet stored.
        /// </summary>
        private int _SourceColumnReleationshipId = -1;
        private int _SourceTableId = -1;
        private int _SourceColumnId = -1;
        private int _DestinationColumnId = -1;
        /// <summary>
        /// The name and abbreviation start as empty strings, while the four name fields below start
        /// null.
        /// </summary>
        private string _ReleationshipName = "";
        private string _MetaReleationshipAbbrv = "";
        private Boolean _MetaIsAdminReleationship = false;
        private Boolean _MetaIsSystemReleationship = false;
        private Boolean _MetaIsGenericReleationship = false;
        /// <summary>
        /// New objects start as current. ProcessMergeData sets this to false for old relationships
        /// that have no name match in the new table.
        /// </summary>
        private Boolean _CurrentFl = true;

        /// <summary>
        /// A back-reference set by DataPopulateAll_ByTableId and by ProcessMergeData. It is never
        /// passed to a procedure; only SourceTableId is stored.
        /// </summary>
        private SourceTable _SourceTable;
        /// <summary>
        /// Names stored beside the ids. The procedures use the names SourceTable and
        /// DestinationTable for the two table-name values.
        /// </summary>
        private string _SourceColumnName;
        private string _SourceTableName;
        private string _DestinationColumnName;
        private string _DestinationTableName;

        #endregion
        #region Public Properties
        /// <summary>
        /// Object relationship to SourceTable
        /// </summary>
        public SourceTable SourceTable
        {
            get { return _SourceTable; }
            set
            {
                if (_SourceTable == value)
                    return;

                _SourceTable = value;
            }
        }

        /// <summary>
        /// The stored row id: -1 or 0 sends the object to DataInsertAll, and any positive value
        /// sends it to DataUpdateAll.
        /// </summary>
        public int SourceColumnReleationshipId
        {
            get
            {
                return _SourceColumnReleationshipId;
            }
            set
            {
                if (_SourceColumnReleationshipId == value) return;

                _SourceColumnReleationshipId = value;
            }
        }

        /// <summary>
        /// DataSaveAll overwrites this with the id it is given, whatever was set before.
        /// </summary>
        public int SourceTableId
        {
            get
            {
                return _SourceTableId;
            }
            set
            {
                if (_SourceTableId == value) return;

                _SourceTableId = value;
            }
        }

        /// <summary>
        /// ProcessMergeData copies this and DestinationColumnId from a matched old relationship.
        /// </summary>
        public int SourceColumnId
        {
            get
            {
                return _SourceColumnId;
            }
            set
            {
                if (_SourceColumnId == value) return;

                _SourceColumnId = value;
            }
        }

        public int DestinationColumnId
        {
            get
            {
                return _DestinationColumnId;
            }
            set
            {
                if (_DestinationColumnId == value) return;

                _DestinationColumnId = value;
            }
        }

        /// <summary>
        /// The key ProcessMergeData uses to match new and old relationships; it is compared exactly
        /// and is case-sensitive.
        /// </summary>
        public String ReleationshipName
        {
            get
            {
                return _ReleationshipName;
            }
            set
            {
                if (_ReleationshipName == value) return;

                _ReleationshipName = value;
            }
        }

        /// <summary>
        /// ProcessMergeData keeps the old abbreviation only when DestinationTableName and
        /// SourceColumnName are unchanged.
        /// </summary>
        public String MetaReleationshipAbbrv
        {
            get
            {
                return _MetaReleationshipAbbrv;
            }
            set
            {
                if (_MetaReleationshipAbbrv == value) return;

                _MetaReleationshipAbbrv = value;
            }
        }

        /// <summary>
        /// This flag and the two below are copied from the old relationship on every name match.
        /// </summary>
        public Boolean MetaIsAdminReleationship
        {
            get
            {
                return _MetaIsAdminReleationship;
            }
            set
            {
                if (_MetaIsAdminReleationship == value) return;

                _MetaIsAdminReleationship = value;
            }
        }

        public Boolean MetaIsSystemReleationship
        {
            get
            {
                return _MetaIsSystemReleationship;
            }
            set
            {
                if (_MetaIsSystemReleationship == value) return;

                _MetaIsSystemReleationship = value;
            }
        }

        public Boolean MetaIsGenericReleationship
        {
            get
            {
                return _MetaIsGenericReleationship;
            }
            set
            {
                if (_MetaIsGenericReleationship == value) return;

                _MetaIsGenericReleationship = value;
            }
        }

        /// <summary>
        /// Both insert and update pass this value, so a flushed relationship stays stored with a
        /// false flag instead of being removed.
        /// </summary>
        public Boolean CurrentFl
        {
            get
            {
                return _CurrentFl;
            }
            set
            {
                if (_CurrentFl == value) return;

                _CurrentFl = value;
            }
        }

        /// <summary>
        /// Compared by ProcessMergeData when deciding whether to keep MetaReleationshipAbbrv.
        /// </summary>
        public String SourceColumnName
        {
            get
            {
                return _SourceColumnName;
            }
            set
            {
                if (_SourceColumnName == value) return;

                _SourceColumnName = value;
            }
        }

        public String SourceTableName
        {
            get
            {
                return _SourceTableName;
            }
            set
            {
                if (_SourceTableName == value) return;

                _SourceTableName = value;
            }
        }

        public String DestinationColumnName
        {
            get
            {
                return _DestinationColumnName;
            }
            set
            {
                if (_DestinationColumnName == value) return;

                _DestinationColumnName = value;
            }
        }

        /// <summary>
        /// Part of the same abbreviation test in ProcessMergeData as SourceColumnName.
        /// </summary>
        public String DestinationTableName
        {
            get
            {
                return _DestinationTableName;
            }
            set
            {
                if (_DestinationTableName == value) return;

                _DestinationTableName = value;
            }
        }

        #endregion
        #region Static

        //up_Lst_SourceColumnReleationship_ByTableId
        public static List<SourceColumnReleationship> DataPopulateAll_ByTableId(SourceTable sourceTable)
        {
            // Stays empty when the procedure returns no rows.
            var sourceColumnReleationships = new List<SourceColumnReleationship>();

            // The using blocks dispose in reverse order, command before scope, after the reader
            // has been closed.
            using (var scope = new Dortalix.DatabaseAccess.Connection.DbConnectionScope())
            using (var cmd = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Lst_SourceColumnReleationship_ByTableId"))
            {

                // A null sourceTable throws NullReferenceException here, before any query runs.
                DbUtility.SetParameterValue(cmd, "SourceTableId", sourceTable.SourceTableId);

                using (var reader = new SafeDataReader(DbUtility.ExecuteReader(cmd)))
                {
                    while (reader.Read())
                    {
                        var sourceColumnReleationship = new SourceColumnReleationship();

                        // Every loaded object refers to the same SourceTable instance that was
                        // passed in.
                        sourceColumnReleationship.SourceTable = sourceTable;

                        sourceColumnReleationship.SourceColumnReleationshipId = reader.GetInt32("SourceColumnReleationshipId");
                        sourceColumnReleationship.SourceTableId = reader.GetInt32("SourceTableId");
                        sourceColumnReleationship.SourceColumnId = reader.GetInt32("SourceColumnId");
                        sourceColumnReleationship.DestinationColumnId = reader.GetInt32("DestinationColumnId");
                        sourceColumnReleationship.ReleationshipName = reader.GetString("ReleationshipName");
                        sourceColumnReleationship.MetaReleationshipAbbrv = reader.GetString("MetaReleationshipAbbrv");
                        sourceColumnReleationship.MetaIsAdminReleationship = reader.GetBoolean("MetaIsAdminReleationship");
                        sourceColumnReleationship.MetaIsSystemReleationship = reader.GetBoolean("MetaIsSystemReleationship");
                        sourceColumnReleationship.MetaIsGenericReleationship = reader.GetBoolean("MetaIsGenericReleationship");
                        // Read from the row, so loaded objects carry whatever current flag was
                        // stored.
                        sourceColumnReleationship.CurrentFl = reader.GetBoolean("CurrentFl");

                        sourceColumnReleationship.SourceColumnName = reader.GetString("SourceColumnName");
                        // The result columns SourceTable and DestinationTable fill SourceTableName
                        // and DestinationTableName; the save methods use the same names as
                        // parameters.
                        sourceColumnReleationship.SourceTableName = reader.GetString("SourceTable");
                        sourceColumnReleationship.DestinationColumnName = reader.GetString("DestinationColumnName");
                        sourceColumnReleationship.DestinationTableName = reader.GetString("DestinationTable");

                        sourceColumnReleationships.Add(sourceColumnReleationship);
                    }
                }
            }

            return sourceColumnReleationships;
        }

        public static void DataSaveAll(List<SourceColumnReleationship> sourceColumnReleationships, int sourceTableId)
        {
            foreach (SourceColumnReleationship sourceColumnReleationship in sourceColumnReleationships)
            {
                // Every item is given sourceTableId before saving, including old items that
                // ProcessMergeData appended.
                sourceColumnReleationship.SourceTableId = sourceTableId;

                // Example: an id of -1 (the default) or 0 is inserted, and an id of 42 is updated.
                // Each item is saved by a separate call.
                if (sourceColumnReleationship.SourceColumnReleationshipId <= 0)
                    DataInsertAll(sourceColumnReleationship);
                else
                    DataUpdateAll(sourceColumnReleationship);
            }
        }

        /// <summary>
        /// Every field is passed, including the names and CurrentFl, so an update can change any
        /// stored value of the row.
        /// </summary>
        public static void DataUpdateAll(SourceColumnReleationship sourceColumnReleationship)
        {
            using (var scope = new Dortalix.DatabaseAccess.Connection.DbConnectionScope())
            using (var cmd = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Upd_SourceColumnReleationship"))
            {
                DbUtility.SetParameterValue(cmd, "SourceColumnReleationshipId", sourceColumnReleationship.SourceColumnReleationshipId);
                DbUtility.SetParameterValue(cmd, "SourceTableId", sourceColumnReleationship.SourceTableId);
                DbUtility.SetParameterValue(cmd, "SourceColumnId", sourceColumnReleationship.SourceColumnId);
                DbUtility.SetParameterValue(cmd, "DestinationColumnId", sourceColumnReleationship.DestinationColumnId);
                DbUtility.SetParameterValue(cmd, "ReleationshipName", sourceColumnReleationship.ReleationshipName);
                DbUtility.SetParameterValue(cmd, "MetaReleationshipAbbrv", sourceColumnReleationship.MetaReleationshipAbbrv);
                DbUtility.SetParameterValue(cmd, "MetaIsAdminReleationship", sourceColumnReleationship.MetaIsAdminReleationship);
                DbUtility.SetParameterValue(cmd, "MetaIsSystemReleationship", sourceColumnReleationship.MetaIsSystemReleationship);
                DbUtility.SetParameterValue(cmd, "MetaIsGenericReleationship", sourceColumnReleationship.MetaIsGenericReleationship);
                DbUtility.SetParameterValue(cmd, "CurrentFl", sourceColumnReleationship.CurrentFl);
                DbUtility.SetParameterValue(cmd, "SourceColumnName", sourceColumnReleationship.SourceColumnName);
                DbUtility.SetParameterValue(cmd, "SourceTable", sourceColumnReleationship.SourceTableName);
                DbUtility.SetParameterValue(cmd, "DestinationColumnName", sourceColumnReleationship.DestinationColumnName);
                DbUtility.SetParameterValue(cmd, "DestinationTable", sourceColumnReleationship.DestinationTableName);

                DbUtility.ExecuteNonQuery(cmd);
            }
        }

        /// <summary>
        /// Passes the current id, normally -1 or 0, in the same parameter that is read back after
        /// execution.
        /// </summary>
        public static void DataInsertAll(SourceColumnReleationship sourceColumnReleationship)
        {
            using (var scope = new Dortalix.DatabaseAccess.Connection.DbConnectionScope())
            using (var cmd = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Add_SourceColumnReleationship"))
            {
                DbUtility.SetParameterValue(cmd, "SourceColumnReleationshipId", sourceColumnReleationship.SourceColumnReleationshipId);
                DbUtility.SetParameterValue(cmd, "SourceColumnId", sourceColumnReleationship.SourceColumnId);
                DbUtility.SetParameterValue(cmd, "SourceTableId", sourceColumnReleationship.SourceTableId);
                DbUtility.SetParameterValue(cmd, "DestinationColumnId", sourceColumnReleationship.DestinationColumnId);
                DbUtility.SetParameterValue(cmd, "ReleationshipName", sourceColumnReleationship.ReleationshipName);
                DbUtility.SetParameterValue(cmd, "MetaReleationshipAbbrv", sourceColumnReleationship.MetaReleationshipAbbrv);
                DbUtility.SetParameterValue(cmd, "MetaIsAdminReleationship", sourceColumnReleationship.MetaIsAdminReleationship);
                DbUtility.SetParameterValue(cmd, "MetaIsSystemReleationship", sourceColumnReleationship.MetaIsSystemReleationship);
                DbUtility.SetParameterValue(cmd, "MetaIsGenericReleationship", sourceColumnReleationship.MetaIsGenericReleationship);
                DbUtility.SetParameterValue(cmd, "CurrentFl", sourceColumnReleationship.CurrentFl);
                DbUtility.SetParameterValue(cmd, "SourceColumnName", sourceColumnReleationship.SourceColumnName);
                DbUtility.SetParameterValue(cmd, "SourceTable", sourceColumnReleationship.SourceTableName);
                DbUtility.SetParameterValue(cmd, "DestinationColumnName", sourceColumnReleationship.DestinationColumnName);
                DbUtility.SetParameterValue(cmd, "DestinationTable", sourceColumnReleationship.DestinationTableName);

                DbUtility.ExecuteNonQuery(cmd);

                // Writes the value left in the id parameter onto the object, so a later
                // DataSaveAll updates the row instead of inserting it again. The cast throws
                // InvalidCastException if that value is not a boxed Int32, for example DBNull.
                sourceColumnReleationship.SourceColumnReleationshipId = (Int32)DbUtility.GetParameterValue(cmd, "SourceColumnReleationshipId");
            }
        }

        #endregion
    }
}
