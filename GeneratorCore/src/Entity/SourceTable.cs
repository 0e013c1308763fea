/*
 * Loads and saves one source table's metadata row through stored procedures, together with its
 * child columns and column relationships. DataPopulateAll_ByDatabaseId reads every table row for a
 * database, links each to that database and calls its RegisterEntityId, then fills in each table's
 * children. DataPopulate does the same for a single table id. DataSaveAll stamps the parent
 * database id on each table and sends it to DataInsertAll or DataUpdateAll depending on whether it
 * already has an id. DataInsertAll writes the stored id back to the object.
 */
using Dortalix.DatabaseAccess;
using Dortalix.DatabaseAccess.Connection;
using Dortalix.DatabaseAccess.Factory;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;

namespace GeneratorCore.Entity
{
  /// <summary>
  /// Source Table
  /// </summary>
  [Serializable]
  public class SourceTable
  {

    #region private fields

    /// <summary>
    /// Starts at -1 so a new object counts as unsaved: DataSaveAll sends any id below 1 to
    /// DataInsertAll, which replaces it with the value returned by the procedure.
    /// </summary>
    private int _SourceTableId = -1;

    /// <summary>
    /// Stays at -1 until a load sets it or DataSaveAll overwrites it with the id passed in for the
    /// parent database.
    /// </summary>
    private int _SourceDatabaseId = -1;

    private string _TableName = "";

    private string _MetaName = "";

    private string _MetaTableAbbrv = "";

    private bool _MetaIsAdminTable = false;

    private bool _MetaIsSystemTable = false;

    private int _MetaEntityId = 0;

    /// <summary>
    /// Defaults to true, so a table built in code is saved as current unless the caller clears it.
    /// </summary>
    private bool _CurrentFl = true;

    #endregion private fields

    #region public properties

    /// <summary>
    /// Only DataPopulateAll_ByDatabaseId sets this; a table loaded through DataPopulate or built in
    /// code leaves it null.
    /// </summary>
    public SourceDatabase SourceDatabase { get; set; }

    /// <summary>
    /// Source Table Id
    /// </summary>
    /// <value>The source table id.</value>
    public int SourceTableId
    {
      get { return _SourceTableId; }
      set { _SourceTableId = value; }
    }

    /// <summary>
    /// Source Database Id
    /// </summary>
    /// <value>The source database id.</value>
    public int SourceDatabaseId
    {
      get { return _SourceDatabaseId; }
      set { _SourceDatabaseId = value; }
    }

    /// <summary>
    /// Table Name
    /// </summary>
    /// <value>The name of the table.</value>
    public string TableName
    {
      get { return _TableName; }
      set { _TableName = value; }
    }

    /// <summary>
    /// Gets or sets the name of the meta.
    /// </summary>
    /// <value>The name of the meta.</value>
    public string MetaName
    {
      get { return _MetaName; }
      set
      {
        // String == compares by value, so assigning equal text leaves the field as it is.
        if (_MetaName == value)
          return;

        _MetaName = value;
      }
    }

    /// <summary>
    /// Gets or sets the meta abbreviation for table (facility, course_master = fac, cou)
    /// </summary>
    /// <value>The name of the meta.</value>
    public string MetaTableAbbrv
    {
      get { return _MetaTableAbbrv; }
      set
      {
        if (_MetaTableAbbrv == value)
          return;

        _MetaTableAbbrv = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is admin table.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is admin table; otherwise, <c>false</c>.
    /// </value>
    public bool MetaIsAdminTable
    {
      get { return _MetaIsAdminTable; }
      set
      {
        if (_MetaIsAdminTable == value)
          return;

        _MetaIsAdminTable = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is system table.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is system table; otherwise, <c>false</c>.
    /// </value>
    public bool MetaIsSystemTable
    {
      get { return _MetaIsSystemTable; }
      set
      {
        if (_MetaIsSystemTable == value)
          return;

        _MetaIsSystemTable = value;
      }
    }

    /// <summary>
    /// Current Fl
    /// </summary>
    /// <value><c>true</c> if [current fl]; otherwise, <c>false</c>.</value>
    public bool CurrentFl
    {
      get { return _CurrentFl; }
      set { _CurrentFl = value; }
    }

    /// <summary>
    /// Backing list for SourceColumns, created lazily by the getter.
    /// </summary>
    private List<Entity.SourceColumn> _SourceColumns;

    public List<Entity.SourceColumn> SourceColumns
    {
      get
      {
        // The getter never returns null: if the field is null, including after a caller assigned
        // null, an empty list takes its place and is kept.
        if (_SourceColumns == null)
          _SourceColumns = new List<SourceColumn>();
        return _SourceColumns;
      }
      set { _SourceColumns = value; }
    }

    /// <summary>
    /// Backing list for SourceColumnReleationships, created lazily like the column list.
    /// </summary>
    private List<Entity.SourceColumnReleationship> _SourceColumnReleationships;

    /// <summary>
    /// Source Column Releationships, the foriegn key and refrences, same table
    /// or otherwise
    /// </summary>
    /// <value>The source column releationships.</value>
    public List<Entity.SourceColumnReleationship> SourceColumnReleationships
    {
      get
      {
        // As with SourceColumns, a null field is replaced by a new empty list on read, so callers
        // can add to the result without a null check.
        if (_SourceColumnReleationships == null)
          _SourceColumnReleationships = new List<SourceColumnReleationship>();

        return _SourceColumnReleationships;

      }
      set { _SourceColumnReleationships = value; }
    }

    /// <summary>
    /// Meta Entity
    /// </summary>
    /// <value>The core entity.</value>
    public int MetaEntityId
    {
      get { return _MetaEntityId; }
      set { _MetaEntityId = value; }
    }

    #endregion public properties

    #region data access

    /// <summary>
    /// Datas the populate all_ by database id.
    /// </summary>
    /// <param name="sourceDatabase">The source database.</param>
    /// <returns>List of Source Tables</returns>
    public static List<SourceTable> DataPopulateAll_ByDatabaseId(SourceDatabase sourceDatabase)
    {
      List<SourceTable> sourceTables = new List<SourceTable>();

      using (DbConnectionScope connectionScope = new DbConnectionScope(DbConnectionScopeOption.JoinExisting))
      {
        using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Lst_SourceTable_ByDatabaseId"))
        {
          // Only the database id is read from sourceDatabase for the query; the same object is
          // then attached to every table built from the rows.
          DbUtility.SetParameterValue(command, "SourceDatabaseId", sourceDatabase.SourceDatabaseId);

          using (SafeDataReader dataReader = new SafeDataReader(DbUtility.ExecuteReader(command)))
          {
            while (dataReader.Read())
            {
              // One new SourceTable per row; with no rows the method returns an empty list and
              // makes no child queries.
              SourceTable sourceTable = new SourceTable();
              sourceTable.SourceDatabase = sourceDatabase;
              sourceTable.SourceTableId = dataReader.GetInt32("SourceTableId");
              sourceTable.SourceDatabaseId = dataReader.GetInt32("SourceDatabaseId");
              sourceTable.TableName = dataReader.GetString("TableName");
              sourceTable.MetaName = dataReader.GetString("MetaName");
              sourceTable.MetaTableAbbrv = dataReader.GetString("MetaTableAbbrv");
              sourceTable.MetaIsAdminTable = dataReader.GetBoolean("MetaIsAdminTable");
              sourceTable.MetaIsSystemTable = dataReader.GetBoolean("MetaIsSystemTable");
              sourceTable.MetaEntityId = dataReader.GetInt32("MetaEntityId");
              sourceTable.CurrentFl = dataReader.GetBoolean("CurrentFl");

              // Called once per row with that row's MetaEntityId, so two tables that share an
              // entity id cause two calls.
              sourceDatabase.RegisterEntityId(sourceTable.MetaEntityId);

              sourceTables.Add(sourceTable);
            }
          }
        }
      }

      // Child data is loaded only after the reader and the connection scope have been disposed, so
      // no reader is open while the column and relationship queries run.
      foreach (SourceTable sourceTable in sourceTables)
      {
        // Assigning these replaces the lazily created lists with whatever the child loaders return
        // for this table.
        sourceTable.SourceColumns = SourceColumn.DataPopulateAll_ByTableId(sourceTable);
        sourceTable.SourceColumnReleationships = SourceColumnReleationship.DataPopulateAll_ByTableId(sourceTable);
      }

      return sourceTables;
    }

    /// <summary>
    /// Datas the populate.
    /// </summary>
    /// <param name="sourceTableId">The source table id.</param>
    /// <returns></returns>
    public static SourceTable DataPopulate(int sourceTableId)
    {
      // If the procedure returns no row, this default object comes back with SourceTableId -1 and
      // the other defaults, and the child loaders still run for it.
      SourceTable sourceTable = new SourceTable();

      using (DbConnectionScope connectionScope = new DbConnectionScope(DbConnectionScopeOption.JoinExisting))
      {
        using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Get_SourceTable"))
        {
          DbUtility.SetParameterValue(command, "SourceTableId", sourceTableId);

          using (SafeDataReader dataReader = new SafeDataReader(DbUtility.ExecuteReader(command)))
          {
            // Each row overwrites the same object, so if more than one row came back the last
            // one's values win.
            while (dataReader.Read())
            {
              sourceTable.SourceTableId = dataReader.GetInt32("SourceTableId");
              sourceTable.SourceDatabaseId = dataReader.GetInt32("SourceDatabaseId");
              sourceTable.TableName = dataReader.GetString("TableName");
              sourceTable.MetaName = dataReader.GetString("MetaName");
              sourceTable.MetaTableAbbrv = dataReader.GetString("MetaTableAbbrv");
              sourceTable.MetaIsAdminTable = dataReader.GetBoolean("MetaIsAdminTable");
              sourceTable.MetaIsSystemTable = dataReader.GetBoolean("MetaIsSystemTable");
              sourceTable.MetaEntityId = dataReader.GetInt32("MetaEntityId");
              sourceTable.CurrentFl = dataReader.GetBoolean("CurrentFl");
            }
          }
        }
      }

      // Unlike the list loader, SourceDatabase is not set here, so the child loaders get a table
      // whose SourceDatabase is null.
      sourceTable.SourceColumns = SourceColumn.DataPopulateAll_ByTableId(sourceTable);
      sourceTable.SourceColumnReleationships = SourceColumnReleationship.DataPopulateAll_ByTableId(sourceTable);

      return sourceTable;
    }

    /// <summary>
    /// Datas the save all.
    /// </summary>
    /// <param name="sourceTables">The source tables.</param>
    /// <param name="sourceDatabaseId">The source database id.</param>
    public static void DataSaveAll(List<SourceTable> sourceTables, int sourceDatabaseId)
    {
      // An empty list does nothing; otherwise tables are saved one at a time in list order, each
      // in its own connection scope.
      foreach (SourceTable sourceTable in sourceTables)
      {
        // Every table is re-parented to the given id before saving, replacing whatever
        // SourceDatabaseId it held.
        sourceTable.SourceDatabaseId = sourceDatabaseId;

        // Example: a table still at the default -1, or at 0, goes to DataInsertAll; a table loaded
        // with id 7 goes to DataUpdateAll.
        if (sourceTable.SourceTableId < 1)
          DataInsertAll(sourceTable);
        else
          DataUpdateAll(sourceTable);

      }

    }

    /// <summary>
    /// Datas the update all.
    /// </summary>
    /// <param name="sourceTable">The source table.</param>
    public static void DataUpdateAll(SourceTable sourceTable)
    {
      // Every column of the row, the id included, is sent to the update procedure, so fields left
      // at their defaults are written as those defaults.
      using (DbConnectionScope connectionScope = new DbConnectionScope(DbConnectionScopeOption.JoinExisting))
      {
        using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Upd_SourceTable"))
        {
          DbUtility.SetParameterValue(command, "SourceTableId", sourceTable.SourceTableId);
          DbUtility.SetParameterValue(command, "SourceDatabaseId", sourceTable.SourceDatabaseId);
          DbUtility.SetParameterValue(command, "TableName", sourceTable.TableName);
          DbUtility.SetParameterValue(command, "MetaName", sourceTable.MetaName);
          DbUtility.SetParameterValue(command, "MetaTableAbbrv", sourceTable.MetaTableAbbrv);
          DbUtility.SetParameterValue(command, "MetaIsAdminTable", sourceTable.MetaIsAdminTable);
          DbUtility.SetParameterValue(command, "MetaIsSystemTable", sourceTable.MetaIsSystemTable);
          DbUtility.SetParameterValue(command, "MetaEntityId", sourceTable.MetaEntityId);
          DbUtility.SetParameterValue(command, "CurrentFl", sourceTable.CurrentFl);

          // The update's affected-row count is not checked, so an id that matches no row is not
          // reported.
          DbUtility.ExecuteNonQuery(command);
        }
      }

    }

    /// <summary>
    /// Datas the insert all.
    /// </summary>
    /// <param name="sourceTable">The source table.</param>
    public static void DataInsertAll(SourceTable sourceTable)
    {
      using (DbConnectionScope connectionScope = new DbConnectionScope(DbConnectionScopeOption.JoinExisting))
      {
        using (DbCommand command = DbUtility.CreateCommandParameter(DefaultDatabaseFactory.Instance, "up_Add_SourceTable"))
        {
          // The current id, usually -1 for a new table, is passed in and the same parameter is
          // read back after the call.
          DbUtility.SetParameterValue(command, "SourceTableId", sourceTable.SourceTableId);
          DbUtility.SetParameterValue(command, "SourceDatabaseId", sourceTable.SourceDatabaseId);
          DbUtility.SetParameterValue(command, "TableName", sourceTable.TableName);
          DbUtility.SetParameterValue(command, "MetaName", sourceTable.MetaName);
          DbUtility.SetParameterValue(command, "MetaTableAbbrv", sourceTable.MetaTableAbbrv);
          DbUtility.SetParameterValue(command, "MetaIsAdminTable", sourceTable.MetaIsAdminTable);
          DbUtility.SetParameterValue(command, "MetaIsSystemTable", sourceTable.MetaIsSystemTable);
          DbUtility.SetParameterValue(command, "MetaEntityId", sourceTable.MetaEntityId);
          DbUtility.SetParameterValue(command, "CurrentFl", sourceTable.CurrentFl);

          DbUtility.ExecuteNonQuery(command);

          // Writing the returned id back lets a second DataSaveAll on the same object update this
          // row instead of inserting it again; a DBNull or non-int value here makes the cast
          // throw.
          sourceTable.SourceTableId = (int)DbUtility.GetParameterValue(command, "SourceTableId");
        }
      }
    }

    #endregion data access
  }
}
