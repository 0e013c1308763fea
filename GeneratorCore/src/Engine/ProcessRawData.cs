/*
 * Reads table, column and foreign-key metadata from a SQL Server database through SMO and copies
 * it into the generator's SourceDatabase, SourceTable, SourceColumn and SourceColumnReleationship
 * objects. ProcessDatabase is the entry point: it links the database to the project, and then
 * ProcessTables walks the SMO tables. ProcessTables skips any table the DatabaseTables filter
 * excludes, and for each kept table fills the columns and then the relationships before adding it
 * to the database. The only state kept between calls is the filter list, which comes from the
 * constructor or the DatabaseTables getter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;
using GeneratorCore.Entity;
using GeneratorCore.Support;

namespace GeneratorCore.Engine
{
    public class ProcessRawData
    {
        ///Properties
        private List<string> _ProcessDatabaseTables;
        /// <summary>
        /// Reading this property creates an empty list when none was set; names added to it limit
        /// the tables processed, and while it stays empty every table is processed.
        /// </summary>
        public List<string> DatabaseTables
        {
            get
            {
                if (_ProcessDatabaseTables == null)
                    _ProcessDatabaseTables = new List<string>();
                return _ProcessDatabaseTables;
            }
        }

        ///Constructor
        public ProcessRawData() { }

        /// <summary>
        /// A null or empty list means every table is processed; otherwise only the listed ones are.
        /// </summary>
        public ProcessRawData(List<string> processDatabaseTables)
        {
            _ProcessDatabaseTables = processDatabaseTables;
        }
        ///Methods
        private bool ShouldProcessTable(string currentTable)
        {
            // List.Contains compares strings with case-sensitive ordinal equality, so a filter of
            // "Customer" skips a table named "customer".
            return _ProcessDatabaseTables == null || _ProcessDatabaseTables.Count == 0 || _ProcessDatabaseTables.Contains(currentTable);
        }

        public void ProcessDatabase(Project project, SourceDatabase sourceDatabase)
        {
            // With no arguments the SMO Server targets the local default instance, so the database
            // name is resolved on that instance.
            Server ser = new Server();
            Database database = ser.Databases[sourceDatabase.DatabaseName];
            sourceDatabase.Project = project;

            ProcessTables(sourceDatabase, database);
        }

        private void ProcessTables(SourceDatabase sourceDatabase, Database database)
        {
            foreach (Table item in database.Tables)
            {
                if (ShouldProcessTable(item.Name))
                {
                    // The table is added only after its columns and relationships are filled, so a
                    // table whose column or relationship step throws is not added.
                    SourceTable sourceTable = new SourceTable();
                    sourceTable.SourceDatabase = sourceDatabase;
                    sourceTable.TableName = item.Name;

                    ProcessColumns(sourceTable, item);
                    ProcessColumnReleationship(sourceTable, item);

                    sourceDatabase.SourceTables.Add(sourceTable);
                }
            }
            return;
        }

        private void ProcessColumns(SourceTable sourceTable, Table table)
        {
            foreach (Column item in table.Columns)
            {
                SourceColumn sourceColumn = new SourceColumn();
                sourceColumn.SourceTable = sourceTable;
                sourceColumn.ColumnName = item.Name;
                // DataUtility.FindDbDataType turns the SMO type name into an id. Length, precision
                // and scale are copied as they are, and the template helpers decide which of them
                // to use.
                sourceColumn.SourceDataTypeId = DataUtility.FindDbDataType(item.DataType.Name);
                sourceColumn.SourceDataTypeLength = item.DataType.MaximumLength;
                sourceColumn.SourceDataTypeNumericPrecision = item.DataType.NumericPrecision;
                sourceColumn.SourceDataTypeNumericScale = item.DataType.NumericScale;
                sourceColumn.SourceDefaultValue = item.Default;
                sourceColumn.SourcePrimaryKey = item.InPrimaryKey;
                sourceColumn.SourceIsForeignKey = item.IsForeignKey;
                sourceColumn.SourceIsNullable = item.Nullable;

                sourceTable.SourceColumns.Add(sourceColumn);
            }
        }

        public void ProcessColumnReleationship(SourceTable sourceTable, Table table)
        {
            foreach (ForeignKey item in table.ForeignKeys)
            {
                SourceColumnReleationship releationship = new SourceColumnReleationship();
                releationship.SourceTable = sourceTable;
                releationship.ReleationshipName = item.Name;
                // Only the first column pair of each foreign key is recorded. The destination
                // table is kept by name, and templates resolve it later against the processed
                // tables, so a destination table excluded by the filter is not found.
                releationship.SourceColumnName = item.Columns[0].Name;
                releationship.SourceTableName = sourceTable.TableName;
                releationship.DestinationColumnName = item.Columns[0].ReferencedColumn;
                releationship.DestinationTableName = item.ReferencedTable;
                sourceTable.SourceColumnReleationships.Add(releationship);
            }
        }
    }
}
