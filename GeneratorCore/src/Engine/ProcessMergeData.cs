/*
 * Merges the new SourceDatabase graph with the old one, then saves the merged graph.
 * ProcessDatabase copies the database ids and calls ProcessTables. ProcessTables matches tables by
 * TableName and, for each matched table, calls ProcessColumns (matched by ColumnName) and
 * ProcessColumnReleationship (matched by ReleationshipName). At each level, old items with no new
 * match are marked CurrentFl false and appended to the new list, so the new graph holds both
 * kinds. ProcessDatabaseUpdate then writes the new graph level by level, so the carried-over ids
 * only reach the database if ProcessDatabase ran first.
 */
#region Using
using System;
using System.Collections.Generic;

using GeneratorCore.Engine;
using GeneratorCore.Entity;
using GeneratorCore.Entity.Support;
using GeneratorCore.Support;
#endregion

namespace GeneratorCore.Engine
{
    public class ProcessMergeData
    {
        #region Private Fields

        private SourceDatabase _NewSourceDatabase;
        private SourceDatabase _OldSourceDatabase;
        /// <summary>
        /// Stays null after the two-argument constructor. The three-argument constructor stores the
        /// caller's list itself, not a copy, so changes made by the caller or through
        /// DatabaseTables are seen by both.
        /// </summary>
        private List<string> _ProcessDatabaseTables;

        #endregion
        #region Public Properties

        public SourceDatabase NewSourceDatabase { get { return _NewSourceDatabase; } }
        public SourceDatabase OldSourceDatabase { get { return _OldSourceDatabase; } }
        /// <summary>
        /// The table filter is created lazily. While it stays empty ShouldProcessTable processes
        /// all tables; names added to it limit them to the list.
        /// </summary>
        public List<string> DatabaseTables
        {
            get
            {
                if (_ProcessDatabaseTables == null) _ProcessDatabaseTables = new List<string>();

                return _ProcessDatabaseTables;
            }
        }
        #endregion
        #region Constructor
        public ProcessMergeData(SourceDatabase newSourceDatabase, SourceDatabase oldSourceDatabase)
        {
            _NewSourceDatabase = newSourceDatabase;
            _OldSourceDatabase = oldSourceDatabase;
        }

        public ProcessMergeData(SourceDatabase newSourceDatabase, SourceDatabase oldSourceDatabase, List<string> processDatabaseTables)
        {
            _NewSourceDatabase = newSourceDatabase;
            _OldSourceDatabase = oldSourceDatabase;
            _ProcessDatabaseTables = processDatabaseTables;
        }
        #endregion

        #region Helpers

        /// <summary>
        /// The filter test uses List.Contains, which compares strings exactly, so a filter holding
        /// "orders" does not let "Orders" through.
        /// </summary>
        private Boolean ShouldProcessTable(string currentTable)
        {
            // A null or empty list means every table is processed.
            return _ProcessDatabaseTables == null || _ProcessDatabaseTables.Count == 0 || _ProcessDatabaseTables.Contains(currentTable);
        }

        /// <summary>
        /// Linear scan that returns the first table whose TableName equals currentTable exactly
        /// (ordinal, case-sensitive), or null when none does. With duplicate names, only the first
        /// is ever found; the two finders below work the same way.
        /// </summary>
        private SourceTable FindSourceTable(string currentTable, List<SourceTable> sourceTables)
        {
            foreach (SourceTable table in sourceTables)
            {
                if (table.TableName == currentTable)
                    return table;
            }

            return null;
        }

        private SourceColumn FindSourceColumn(string currentColumn, List<SourceColumn> sourceColumns)
        {
            foreach (SourceColumn column in sourceColumns)
            {
                if (column.ColumnName == currentColumn)
                    return column;
            }

            return null;
        }

        private SourceColumnReleationship FindSourceColumnReleationship(string currentReleationship, List<SourceColumnReleationship> sourceColumnReleationships)
        {
            foreach (SourceColumnReleationship releationship in sourceColumnReleationships)
            {
                if (releationship.ReleationshipName == currentReleationship)
                    return releationship;
            }

            return null;
        }
        #endregion

        #region Public Processing Methods 

        /// <summary>
        /// Saves top-down: the database, then tables under its SourceDatabaseId, then each table's
        /// columns, then each table's relationships. The child saves read st.SourceTableId after
        /// the table save, which is why tables go first. _NewSourceDatabase and its SourceTables
        /// list must not be null.
        /// </summary>
        public void ProcessDatabaseUpdate()
        {
            SourceDatabase.DataSaveAll(_NewSourceDatabase, _NewSourceDatabase.ProjectId);

            SourceTable.DataSaveAll(_NewSourceDatabase.SourceTables, this._NewSourceDatabase.SourceDatabaseId);
            
            foreach(SourceTable st in _NewSourceDatabase.SourceTables)
            {
                SourceColumn.DataSaveAll(st.SourceColumns, st.SourceTableId);
            }

            // A separate pass, so that the columns of every table are written before any
            // relationship.
            foreach (SourceTable st in _NewSourceDatabase.SourceTables)
            {
                SourceColumnReleationship.DataSaveAll(st.SourceColumnReleationships, st.SourceTableId);
            }
        }

        /// <summary>
        /// With no old database, nothing changes and the new graph keeps its own ids. Otherwise the
        /// new database takes the old ProjectId and SourceDatabaseId first, because ProcessTables
        /// stamps that SourceDatabaseId onto every new table.
        /// </summary>
        public void ProcessDatabase()
        {
            if (_OldSourceDatabase == null) return;

            _NewSourceDatabase.ProjectId = this._OldSourceDatabase.ProjectId;
            _NewSourceDatabase.SourceDatabaseId = this._OldSourceDatabase.SourceDatabaseId;


            ProcessTables(_NewSourceDatabase, _NewSourceDatabase.SourceTables, _OldSourceDatabase.SourceTables);
        }

        private void ProcessTables(SourceDatabase newSourceDatabase, List<SourceTable> newSourceTables, List<SourceTable> oldSourceTables)
        {
            // Names of old tables that found a new counterpart; the flush loop below uses it to
            // pick out the rest.
            List<String> updatedTables = new List<string>();

            // Find any new tables
            foreach (SourceTable st in newSourceTables)
            {
                st.SourceDatabaseId = newSourceDatabase.SourceDatabaseId;

                // Find existing copy
                SourceTable oldTable = FindSourceTable(st.TableName, oldSourceTables);
                
                // An unmatched new table keeps its own ids and Meta values; the numbering loop at
                // the end handles it if its SourceTableId is negative.
                if (oldTable != null)
                {
                    updatedTables.Add(oldTable.TableName);

                    st.SourceTableId = oldTable.SourceTableId;

                    // FindSourceTable matched on this same name, so this test passes for every
                    // found table.
                    if (st.TableName == oldTable.TableName)
                    {
                        st.MetaName = oldTable.MetaName;
                        st.MetaTableAbbrv = oldTable.MetaTableAbbrv;
                    }
                    
                    // The admin flag, system flag and MetaEntityId are taken from the old table
                    // without any condition.
                    st.MetaIsAdminTable = oldTable.MetaIsAdminTable;
                    st.MetaIsSystemTable = oldTable.MetaIsSystemTable;

                    st.MetaEntityId = oldTable.MetaEntityId;
                    // This is so that if we add new ones we increment on the most recent one
                    newSourceDatabase.RegisterEntityId(st.MetaEntityId);

                    // Columns and relationships are merged only for matched tables; those of an
                    // unmatched table keep their own ids.
                    ProcessColumns(st, st.SourceColumns, oldTable.SourceColumns);

                    ProcessColumnReleationship(st, st.SourceColumnReleationships, oldTable.SourceColumnReleationships);
                }
            }

            // Flush outmoded tables that didnt get updated
            foreach (SourceTable st in oldSourceTables)
            {
                // An old table whose name no new table used is kept, marked not current and
                // appended. ProcessDatabaseUpdate then saves it with CurrentFl false instead of
                // leaving it out.
                if (!updatedTables.Contains(st.TableName))
                {
                    st.CurrentFl = false;

                    newSourceTables.Add(st);

                    st.SourceDatabase = newSourceDatabase;
                    // Its entity id stays in use, so new tables are numbered after it too.
                    newSourceDatabase.RegisterEntityId(st.MetaEntityId);
                }
            }

            // Make sure that all new entities get a deterministic Id other than zero.
            foreach(SourceTable st in newSourceTables)
            {
                // Only tables without a stored id are numbered; this loop also sees the old tables
                // appended above. Example: if SupportMaxEntityId is 7 when the loop starts and two
                // tables have SourceTableId -1, they get MetaEntityId 8 and 9 in list order.
                if (st.SourceTableId < 0)
                {
                    newSourceDatabase.SupportMaxEntityId += 1;
                    st.MetaEntityId = newSourceDatabase.SupportMaxEntityId;
                }
            }
        }

        private void ProcessColumns(SourceTable newSourceTable, List<SourceColumn> newSourceColumns, List<SourceColumn> oldSourceColumns)
        {
            List<String> updatedColumns = new List<string>();

            // Find any new columns
            foreach (SourceColumn sc in newSourceColumns)
            {
                // For a matched column's table, this is the old SourceTableId copied in
                // ProcessTables.
                sc.SourceTableId = newSourceTable.SourceTableId;

                // Find existing copy
                SourceColumn oldColumn = FindSourceColumn(sc.ColumnName, oldSourceColumns);

                if (oldColumn != null)
                {
                    updatedColumns.Add(oldColumn.ColumnName);

                    // The stored id is always kept. Each Meta value below is kept only if the
                    // Source value it was set against is unchanged. For example, if
                    // SourceDataTypeLength goes from 50 to 100, MetaDataTypeLength keeps the new
                    // object's value.
                    sc.SourceColumnId = oldColumn.SourceColumnId;

                    if (sc.ColumnName == oldColumn.ColumnName) sc.MetaDataName = oldColumn.MetaDataName;
                    if (sc.SourceDataTypeId == oldColumn.SourceDataTypeId) sc.MetaDataTypeId = oldColumn.MetaDataTypeId;
                    if (sc.SourceDataTypeLength == oldColumn.SourceDataTypeLength) sc.MetaDataTypeLength = oldColumn.MetaDataTypeLength;
                    if (sc.SourceDefaultValue == oldColumn.SourceDefaultValue) sc.MetaDefaultValue = oldColumn.MetaDefaultValue;
                    if (sc.SourceIsNullable == oldColumn.SourceIsNullable) sc.MetaAlwaysRequired = oldColumn.MetaAlwaysRequired;
                    // The system-column flag is kept without any condition.
                    sc.MetaIsSystemColumn = oldColumn.MetaIsSystemColumn;

                    if (sc.ColumnName == oldColumn.ColumnName)  sc.MetaOrderImportance = oldColumn.MetaOrderImportance;

                    // The name test holds for every match, so in effect the sortable flag is kept
                    // only while the foreign-key state is unchanged.
                    if (sc.ColumnName == oldColumn.ColumnName && sc.SourceIsForeignKey == oldColumn.SourceIsForeignKey) sc.MetaIsSortableField = oldColumn.MetaIsSortableField;
                }
            }

            // Flush outmoded columns that didnt get updated
            foreach (SourceColumn sc in oldSourceColumns)
            {
                // Same flush as for tables: the old column is marked not current and appended
                // behind all new columns, so it is saved rather than left out.
                if (!updatedColumns.Contains(sc.ColumnName))
                {
                    sc.CurrentFl = false;

                    newSourceColumns.Add(sc);

                    sc.SourceTable = newSourceTable;
                }
            }
        }

        private void ProcessColumnReleationship(SourceTable newSourceTable, List<SourceColumnReleationship> newSourceColumnReleationships, List<SourceColumnReleationship> oldSourceColumnReleationships)
        {
            List<String> updatedColumnReleationships = new List<string>();

            // Find any new relationships
            foreach (SourceColumnReleationship sccr in newSourceColumnReleationships)
            {
                // Relationships take the table id, which for a matched table is the old
                // SourceTableId.
                sccr.SourceTableId = newSourceTable.SourceTableId;

                // Find existing copy
                SourceColumnReleationship oldReleationship = FindSourceColumnReleationship(sccr.ReleationshipName, oldSourceColumnReleationships);

                if (oldReleationship != null)
                {
                    updatedColumnReleationships.Add(oldReleationship.ReleationshipName);

                    // The row id and both column ids are taken from the old relationship on any
                    // name match, even if the new one names different columns.
                    sccr.SourceColumnReleationshipId = oldReleationship.SourceColumnReleationshipId;
                    sccr.SourceColumnId = oldReleationship.SourceColumnId;
                    sccr.DestinationColumnId = oldReleationship.DestinationColumnId;

                    // The abbreviation is kept only while the relationship still runs from the
                    // same source column to the same destination table.
                    if (sccr.DestinationTableName == oldReleationship.DestinationTableName && sccr.SourceColumnName == oldReleationship.SourceColumnName)
                        sccr.MetaReleationshipAbbrv = oldReleationship.MetaReleationshipAbbrv;

                    // These three flags are taken over without any condition.
                    sccr.MetaIsAdminReleationship = oldReleationship.MetaIsAdminReleationship;
                    sccr.MetaIsSystemReleationship = oldReleationship.MetaIsSystemReleationship;
                    sccr.MetaIsGenericReleationship = oldReleationship.MetaIsGenericReleationship;
                }
            }

            // Flush outmoded relationships that didnt get updated
            foreach (SourceColumnReleationship sccr in oldSourceColumnReleationships)
            {
                // Unmatched old relationships are marked not current and appended, so DataSaveAll
                // still writes them.
                if (!updatedColumnReleationships.Contains(sccr.ReleationshipName))
                {
                    sccr.CurrentFl = false;

                    newSourceColumnReleationships.Add(sccr);

                    sccr.SourceTable = newSourceTable;
                }
            }
        }
        #endregion
    }
}
