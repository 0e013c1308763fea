/*
 * Describes one column of a source table with a Source set and a Meta set of values, and moves
 * those values to and from stored procedures. DataPopulateAll_ByTableId builds one object per row
 * of up_Lst_SourceColumn_ByTableId and links each object to the table passed in. DataSaveAll
 * writes a list back, choosing insert or update for each column by its id. DataInsertAll copies
 * the new id back into the object, so a later save updates it. The setters only store values,
 * while SourceDataType and MetaDataType are worked out from their ids on each read.
 */
using System;
using System.Collections.Generic;

namespace GeneratorCore.Entity
{
    [Serializable]
    public class SourceColumn
    {
        #region Navigation Property
        /// <summary>
        /// Set by DataPopulateAll_ByTableId to the table whose columns were loaded; the save
        /// methods never read it and use SourceTableId instead.
        /// </summary>
        private SourceTable _SourceTable;

        public SourceTable SourceTable
        {
            get { return this._SourceTable; }
            set { this._SourceTable = value; }
        }
        #endregion Navigation Property

        #region Field
        /// <summary>
        /// -1 marks a column not yet stored; DataSaveAll inserts any column whose id is 0 or less,
        /// so this default sends a fresh object down the insert path.
        /// </summary>
        private int _SourceColumnId = -1;
        /// <summary>
        /// Kept apart from SourceTable; DataSaveAll overwrites it, and a load takes it from each
        /// row rather than from the table passed in.
        /// </summary>
        private int _SourceTableId = -1;
        private string _ColumnName = "";
        private int _SourceDataTypeId = -1;
        /// <summary>
        /// Length, precision and scale default to 0, and the save methods send them as 0 if they
        /// are never set.
        /// </summary>
        private int _SourceDataTypeLength = 0;
        private int _SourceDataTypeNumericPrecision = 0;
        private int _SourceDataTypeNumericScale = 0;
        private string _SourceDefaultValue = "";
        private bool _SourcePrimaryKey = false;
        private bool _SourceIsForeignKey = false;
        /// <summary>
        /// Unlike the other flags, this one and _CurrentFl start true, so a column built in code
        /// counts as nullable and current until told otherwise.
        /// </summary>
        private bool _SourceIsNullable = true;
        /// <summary>
        /// The Meta fields start empty, -1 or 0 like their Source counterparts; nothing here copies
        /// Source values into them, so a column built in code keeps these defaults until they are
        /// set.
        /// </summary>
        private string _MetaDataName = "";
        private int _MetaDataTypeId = -1;
        private int _MetaDataTypeLength = 0;
        private string _MetaDefaultValue = "";
        private int _MetaOrderImportance = 0;
        private bool _MetaAlwaysRequired = false;
        private bool _MetaIsSystemColumn = false;
        private bool _MetaIsSortableField = false;
        private bool _CurrentFl = true;
        #endregion Field

        #region Property
        public int SourceColumnId
        {
            get
            {
                return _SourceColumnId;
            }
            set
            {
                if (_SourceColumnId == value)
                    return;

                _SourceColumnId = value; 
            }
        }
        public int SourceTableId
        {
            get
            {
                return _SourceTableId;
            }
            set
            {
                if (_SourceTableId == value)
                    return;

                _SourceTableId = value; 
            }
        }
        public string ColumnName
        {
            get
            {
                return _ColumnName;
            }
            // The comparison uses ==, which compares strings by value, and returning early gives
            // the same result as assigning; no change tracking depends on it.
            set
            {
                if (_ColumnName == value)
                    return;

                _ColumnName = value; 
            }
        }
        public int SourceDataTypeId
        {
            get
            {
                return _SourceDataTypeId;
            }
            set
            {
                if (_SourceDataTypeId == value)
                    return;

                _SourceDataTypeId = value; 
            }
        }
		/// <summary>
		/// Has no setter and no backing field: each read calls Lookup.GetLookup with the current
		/// SourceDataTypeId, so changing the id changes what this returns on the next read.
		/// </summary>
		public GeneratorCore.Entity.Support.Lookup SourceDataType
		{
            get
            {
                return Entity.Support.Lookup.GetLookup(this._SourceDataTypeId);
            }
		}
        public int SourceDataTypeLength
        {
            get
            {
                return _SourceDataTypeLength;
            }
            set
            {
                if (_SourceDataTypeLength == value)
                    return;

                _SourceDataTypeLength = value; 
            }
        }
        public int SourceDataTypeNumericPrecision
        {
            get
            {
                return _SourceDataTypeNumericPrecision;
            }
            set
            {
                if (_SourceDataTypeNumericPrecision == value)
                    return;

                _SourceDataTypeNumericPrecision = value; 
            }
        }
        public int SourceDataTypeNumericScale
        {
            get
            {
                return _SourceDataTypeNumericScale;
            }
            set
            {
                if (_SourceDataTypeNumericScale == value)
                    return;

                _SourceDataTypeNumericScale = value; 
            }
        }
        public string SourceDefaultValue
        {
            get
            {
                return _SourceDefaultValue;
            }
            set
            {
                if (_SourceDefaultValue == value)
                    return;

                _SourceDefaultValue = value; 
            }
        }
        public bool SourcePrimaryKey
        {
            get
            {
                return _SourcePrimaryKey;
            }
            set
            {
                if (_SourcePrimaryKey == value)
                    return;

                _SourcePrimaryKey = value; 
            }
        }
        public bool SourceIsForeignKey
        {
            get
            {
                return _SourceIsForeignKey;
            }
            set
            {
                if (_SourceIsForeignKey == value)
                    return;

                _SourceIsForeignKey = value; 
            }
        }
        public bool SourceIsNullable
        {
            get
            {
                return _SourceIsNullable;
            }
            set
            {
                if (_SourceIsNullable == value)
                    return;

                _SourceIsNullable = value; 
            }
        }
        public string MetaDataName
        {
            get
            {
                return _MetaDataName;
            }
            set
            {
                if (_MetaDataName == value)
                    return;

                _MetaDataName = value; 
            }
        }
        public int MetaDataTypeId
        {
            get
            {
                return _MetaDataTypeId;
            }
            set
            {
                if (_MetaDataTypeId == value)
                    return;

                _MetaDataTypeId = value; 
            }
        }
		/// <summary>
		/// Works like SourceDataType but reads MetaDataTypeId, so the two lookups can differ for
		/// the same column.
		/// </summary>
		public GeneratorCore.Entity.Support.Lookup MetaDataType
		{
            get
            {
                return Entity.Support.Lookup.GetLookup(this._MetaDataTypeId);
            }
		}
        public int MetaDataTypeLength
        {
            get
            {
                return _MetaDataTypeLength;
            }
            set
            {
                if (_MetaDataTypeLength == value)
                    return;

                _MetaDataTypeLength = value; 
            }
        }
        public string MetaDefaultValue
        {
            get
            {
                return _MetaDefaultValue;
            }
            set
            {
                if (_MetaDefaultValue == value)
                    return;

                _MetaDefaultValue = value; 
            }
        }
        public int MetaOrderImportance
        {
            get
            {
                return _MetaOrderImportance;
            }
            set
            {
                if (_MetaOrderImportance == value)
                    return;

                _MetaOrderImportance = value; 
            }
        }
        public bool MetaAlwaysRequired
        {
            get
            {
                return _MetaAlwaysRequired;
            }
            set
            {
                if (_MetaAlwaysRequired == value)
                    return;

                _MetaAlwaysRequired = value; 
            }
        }
        public bool MetaIsSystemColumn
        {
            get
            {
                return _MetaIsSystemColumn;
            }
            set
            {
                if (_MetaIsSystemColumn == value)
                    return;

                _MetaIsSystemColumn = value; 
            }
        }
        public bool MetaIsSortableField
        {
            get
            {
                return _MetaIsSortableField;
            }
            set
            {
                if (_MetaIsSortableField == value)
                    return;

                _MetaIsSortableField = value; 
            }
        }
        public bool CurrentFl
        {
            get
            {
                return _CurrentFl;
            }
            set
            {
                if (_CurrentFl == value)
                    return;

                _CurrentFl = value; 
            }
        }

        #endregion Property

        #region Query
		/// <summary>
		/// Runs up_Lst_SourceColumn_ByTableId with the table's SourceTableId and returns one new
		/// SourceColumn per row, in the order the rows arrive; no rows gives an empty list, never
		/// null. A null sourceTable throws a NullReferenceException when its id is read. Every
		/// object returned shares the same sourceTable reference.
		/// </summary>
		public static List<SourceColumn> DataPopulateAll_ByTableId(SourceTable sourceTable)
		{
			List<SourceColumn> dataCollection = new List<SourceColumn>();
			// The usings close in reverse order (reader, then command, then connection scope), so
			// the scope outlives every use of the command.
			using (Dortalix.DatabaseAccess.Connection.DbConnectionScope connection = new Dortalix.DatabaseAccess.Connection.DbConnectionScope(Dortalix.DatabaseAccess.Connection.DbConnectionScopeOption.Required))
			using (System.Data.Common.DbCommand command = Dortalix.DatabaseAccess.DbUtility.CreateCommandParameter(Dortalix.DatabaseAccess.Factory.DefaultDatabaseFactory.Instance, "up_Lst_SourceColumn_ByTableId"))
			{
				// Only the id is sent; the rest of sourceTable is used just to fill each column's
				// SourceTable link below.
				Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceTableId", sourceTable.SourceTableId);
				using (Dortalix.DatabaseAccess.SafeDataReader record = new Dortalix.DatabaseAccess.SafeDataReader(Dortalix.DatabaseAccess.DbUtility.ExecuteReader(command)))
				{
					// Each pass builds a fresh object, so the columns in the list share no state
					// apart from the SourceTable link.
					while (record.Read())
					{
						// Fields are fetched by column name, so renaming a column in the result of
						// up_Lst_SourceColumn_ByTableId means renaming it here too.
						SourceColumn data = new SourceColumn();
                        // The link is set first, and SourceTableId below comes from the row
                        // itself, not from sourceTable.
                        data.SourceTable = sourceTable;
                        data.SourceColumnId         = record.GetInt32("SourceColumnId");
                        data.SourceTableId          = record.GetInt32("SourceTableId");
                        data.ColumnName             = record.GetString("ColumnName");
                        data.SourceDataTypeId       = record.GetInt32("SourceDataTypeId");
                        data.SourceDataTypeLength   = record.GetInt32("SourceDataTypeLength");
                        data.SourceDataTypeNumericPrecision = record.GetInt32("SourceDataTypeNumericPrecision");
                        data.SourceDataTypeNumericScale     = record.GetInt32("SourceDataTypeNumericScale");
                        data.SourceDefaultValue     = record.GetString("SourceDefaultValue");
                        data.SourcePrimaryKey       = record.GetBoolean("SourcePrimaryKey");
                        data.SourceIsForeignKey     = record.GetBoolean("SourceIsForeignKey");
                        data.SourceIsNullable       = record.GetBoolean("SourceIsNullable");
                        data.MetaDataName           = record.GetString("MetaDataName");
                        data.MetaDataTypeId         = record.GetInt32("MetaDataTypeId");
                        data.MetaDataTypeLength     = record.GetInt32("MetaDataTypeLength");
                        data.MetaDefaultValue       = record.GetString("MetaDefaultValue");
                        data.MetaOrderImportance    = record.GetInt32("MetaOrderImportance");
                        data.MetaAlwaysRequired     = record.GetBoolean("MetaAlwaysRequired");
                        data.MetaIsSystemColumn     = record.GetBoolean("MetaIsSystemColumn");
                        data.MetaIsSortableField    = record.GetBoolean("MetaIsSortableField");
                        data.CurrentFl              = record.GetBoolean("CurrentFl");
						dataCollection.Add(data);
					}
				}
			}
			// The reader, command and scope are already disposed at this point, so the list is
			// fully built before it is returned.
			return dataCollection;
		}
        /// <summary>
        /// Stamps every column with sourceTableId, then saves each one separately: an id of 0 or
        /// less goes to DataInsertAll, anything higher goes to DataUpdateAll. For example, a new
        /// column with id -1 is inserted and gets its stored id back, so calling DataSaveAll again
        /// with the same list updates it instead. An empty list does nothing; a null list throws
        /// when the loop starts.
        /// </summary>
        public static void DataSaveAll(List<SourceColumn> sourceColumns, int sourceTableId)
        {
            // Columns are saved one after another, each in its own scope inside DataInsertAll or
            // DataUpdateAll; an exception stops the loop and leaves later columns unsaved.
            foreach (SourceColumn sourceColumn in sourceColumns)
            {
                // This changes the caller's objects, even if a later column in the list fails to
                // save.
                sourceColumn.SourceTableId = sourceTableId;
                // 0 counts as unsaved too, so a column with id 0 is never sent to the update
                // procedure.
                if (sourceColumn.SourceColumnId <= 0)
                    DataInsertAll(sourceColumn);
                else
                    DataUpdateAll(sourceColumn);
            }
        }
		/// <summary>
		/// All twenty fields are sent, so any change to the up_Upd_SourceColumn signature must be
		/// matched here.
		/// </summary>
		public static void DataUpdateAll(SourceColumn sourceColumn)
		{
			// SourceColumnId picks the row to change and is sent unchanged; DataSaveAll only
			// routes ids above 0 here, but a direct call with -1 still runs the procedure.
			using (Dortalix.DatabaseAccess.Connection.DbConnectionScope connection = new Dortalix.DatabaseAccess.Connection.DbConnectionScope(Dortalix.DatabaseAccess.Connection.DbConnectionScopeOption.Required))
			using (System.Data.Common.DbCommand command = Dortalix.DatabaseAccess.DbUtility.CreateCommandParameter(Dortalix.DatabaseAccess.Factory.DefaultDatabaseFactory.Instance, "up_Upd_SourceColumn"))
			{
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceColumnId",sourceColumn.SourceColumnId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceTableId", sourceColumn.SourceTableId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "ColumnName", sourceColumn.ColumnName);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeId", sourceColumn.SourceDataTypeId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeLength", sourceColumn.SourceDataTypeLength);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeNumericPrecision", sourceColumn.SourceDataTypeNumericPrecision);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeNumericScale", sourceColumn.SourceDataTypeNumericScale);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDefaultValue", sourceColumn.SourceDefaultValue);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourcePrimaryKey", sourceColumn.SourcePrimaryKey);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceIsForeignKey", sourceColumn.SourceIsForeignKey);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceIsNullable", sourceColumn.SourceIsNullable);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDataName", sourceColumn.MetaDataName);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDataTypeId", sourceColumn.MetaDataTypeId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDataTypeLength", sourceColumn.MetaDataTypeLength);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDefaultValue", sourceColumn.MetaDefaultValue);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaOrderImportance", sourceColumn.MetaOrderImportance);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaAlwaysRequired", sourceColumn.MetaAlwaysRequired);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaIsSystemColumn", sourceColumn.MetaIsSystemColumn);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaIsSortableField", sourceColumn.MetaIsSortableField);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "CurrentFl", sourceColumn.CurrentFl);
				// Nothing is read back after the update, so the object keeps every value it was
				// sent with.
				Dortalix.DatabaseAccess.DbUtility.ExecuteNonQuery(command);
			}
		}
		/// <summary>
		/// Sends the same fields as DataUpdateAll to up_Add_SourceColumn, then copies the id
		/// produced back into sourceColumn. After this call the object's id is whatever the
		/// procedure set, so DataSaveAll will treat it as saved if that id is above 0.
		/// </summary>
		public static void DataInsertAll(SourceColumn sourceColumn)
		{
			using (Dortalix.DatabaseAccess.Connection.DbConnectionScope connection = new Dortalix.DatabaseAccess.Connection.DbConnectionScope(Dortalix.DatabaseAccess.Connection.DbConnectionScopeOption.Required))
			using (System.Data.Common.DbCommand command = Dortalix.DatabaseAccess.DbUtility.CreateCommandParameter( Dortalix.DatabaseAccess.Factory.DefaultDatabaseFactory.Instance, "up_Add_SourceColumn") )
			{
                // The current id, -1 for a fresh object, goes out in the same parameter that is
                // read back at the end.
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceColumnId",sourceColumn.SourceColumnId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceTableId", sourceColumn.SourceTableId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "ColumnName", sourceColumn.ColumnName);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeId", sourceColumn.SourceDataTypeId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeLength", sourceColumn.SourceDataTypeLength);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeNumericPrecision", sourceColumn.SourceDataTypeNumericPrecision);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDataTypeNumericScale", sourceColumn.SourceDataTypeNumericScale);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceDefaultValue", sourceColumn.SourceDefaultValue);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourcePrimaryKey", sourceColumn.SourcePrimaryKey);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceIsForeignKey", sourceColumn.SourceIsForeignKey);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "SourceIsNullable", sourceColumn.SourceIsNullable);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDataName", sourceColumn.MetaDataName);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDataTypeId", sourceColumn.MetaDataTypeId);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDataTypeLength", sourceColumn.MetaDataTypeLength);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaDefaultValue", sourceColumn.MetaDefaultValue);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaOrderImportance", sourceColumn.MetaOrderImportance);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaAlwaysRequired", sourceColumn.MetaAlwaysRequired);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaIsSystemColumn", sourceColumn.MetaIsSystemColumn);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "MetaIsSortableField", sourceColumn.MetaIsSortableField);
                Dortalix.DatabaseAccess.DbUtility.SetParameterValue(command, "CurrentFl", sourceColumn.CurrentFl);
				Dortalix.DatabaseAccess.DbUtility.ExecuteNonQuery(command);
				// The cast unboxes, so the parameter must hold a boxed int once the command has
				// run. A DBNull value throws InvalidCastException and a null one throws
				// NullReferenceException, and in either case the object keeps its old id.
				sourceColumn.SourceColumnId = (int)Dortalix.DatabaseAccess.DbUtility.GetParameterValue(command, "SourceColumnId");
			}
		}
        #endregion Query
    }
}
