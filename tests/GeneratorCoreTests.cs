/*
 * Tests the generator engine against the sample database, which is loaded from sample.sql by
 * Database.ReadSample. ProcessRawData reads tables, columns and foreign keys into a
 * SourceDatabase. ProcessMergeData lays a stored SourceDatabase over a fresh read: it carries ids
 * and meta values across by name and keeps vanished items with CurrentFl false.
 * ProcessDatabaseUpdate writes the result to the generator tables, and the DataPopulate methods
 * read it back. A last test covers the DataUtility type lookups and name helpers.
 */
using System.Collections.Generic;
using System.Linq;
using GeneratorCore.Engine;
using GeneratorCore.Entity;
using GeneratorCore.Support;
using Xunit;

namespace Tests
{
    public class GeneratorCoreTests
    {
        /// <summary>
        /// Single throws on a missing or repeated name, so each lookup also asserts that the name
        /// is unique.
        /// </summary>
        private static SourceTable Table(SourceDatabase database, string name)
        {
            return database.SourceTables.Single(t => t.TableName == name);
        }

        private static SourceColumn Column(SourceTable table, string name)
        {
            return table.SourceColumns.Single(c => c.ColumnName == name);
        }

        [Fact]
        public void ReadsTablesColumnsAndForeignKeys()
        {
            SourceDatabase database = Database.ReadSample(3);

            Assert.Equal(3, database.ProjectId);
            // Table names are sorted before comparing, whereas the column list below is compared
            // in the order it was read.
            Assert.Equal(new[] { "Customer", "CustomerOrder" }, database.SourceTables.Select(t => t.TableName).OrderBy(n => n));
            SourceTable customer = Table(database, "Customer");
            Assert.Equal(new[] { "CustomerId", "CustomerName", "Notes", "ActiveFl", "CreditLimit" }, customer.SourceColumns.Select(c => c.ColumnName));
            SourceColumn name = Column(customer, "CustomerName");
            Assert.Equal(new object[] { 5, 50, false, false }, new object[] { name.SourceDataTypeId, name.SourceDataTypeLength, name.SourceIsNullable, name.SourcePrimaryKey });
            SourceColumn limit = Column(customer, "CreditLimit");
            // Type id 2 is what FindDbDataType returns for "decimal"; precision 10 and scale 2
            // come from the column definition.
            Assert.Equal(new object[] { 2, 10, 2, true }, new object[] { limit.SourceDataTypeId, limit.SourceDataTypeNumericPrecision, limit.SourceDataTypeNumericScale, limit.SourceIsNullable });
            Assert.True(Column(customer, "CustomerId").SourcePrimaryKey);
            Assert.Equal(3, Column(customer, "ActiveFl").SourceDataTypeId);

            SourceTable order = Table(database, "CustomerOrder");
            Assert.True(Column(order, "CustomerId").SourceIsForeignKey);
            SourceColumnReleationship key = order.SourceColumnReleationships.Single();
            Assert.Equal(new[] { "FK_CustomerOrder_Customer", "CustomerId", "CustomerOrder", "CustomerId", "Customer" },
                new[] { key.ReleationshipName, key.SourceColumnName, key.SourceTableName, key.DestinationColumnName, key.DestinationTableName });

            var only = new SourceDatabase { DatabaseName = "gensample" };
            // Given a list of table names, ProcessRawData reads only those tables.
            new ProcessRawData(new List<string> { "CustomerOrder" }).ProcessDatabase(new Project(3), only);
            Assert.Equal("CustomerOrder", only.SourceTables.Single().TableName);
        }

        [Fact]
        public void MergeCarriesStoredIdsAndMetaValuesAndKeepsWhatIsGone()
        {
            SourceDatabase fresh = Database.ReadSample(3);
            var old = new SourceDatabase { SourceDatabaseId = 42, ProjectId = 7 };
            var oldOrder = new SourceTable { SourceTableId = 10, TableName = "CustomerOrder", MetaName = "Orders", MetaEntityId = 5 };
            oldOrder.SourceColumns.Add(new SourceColumn { SourceColumnId = 100, ColumnName = "CustomerOrderId", SourceDataTypeId = 1, MetaDataName = "Order", MetaDataTypeId = 11 });
            oldOrder.SourceColumns.Add(new SourceColumn { SourceColumnId = 101, ColumnName = "Quantity", SourceDataTypeId = 1, MetaDataTypeId = 11 });
            oldOrder.SourceColumns.Add(new SourceColumn { SourceColumnId = 102, ColumnName = "Fax" });
            oldOrder.SourceColumnReleationships.Add(new SourceColumnReleationship { SourceColumnReleationshipId = 200, ReleationshipName = "FK_CustomerOrder_Customer", SourceColumnName = "CustomerId", DestinationTableName = "Customer", MetaReleationshipAbbrv = "cus" });
            oldOrder.SourceColumnReleationships.Add(new SourceColumnReleationship { SourceColumnReleationshipId = 201, ReleationshipName = "FK_Gone" });
            old.SourceTables.Add(oldOrder);
            old.SourceTables.Add(new SourceTable { SourceTableId = 11, TableName = "Legacy", MetaEntityId = 3 });

            new ProcessMergeData(fresh, old).ProcessDatabase();

            // Database id 42 and project id 7 come from the stored copy and replace the project id
            // 3 of the fresh read.
            Assert.Equal(new[] { 42, 7 }, new[] { fresh.SourceDatabaseId, fresh.ProjectId });
            SourceTable order = Table(fresh, "CustomerOrder");
            Assert.Equal(new object[] { 10, "Orders", 5, true }, new object[] { order.SourceTableId, order.MetaName, order.MetaEntityId, order.CurrentFl });
            SourceColumn id = Column(order, "CustomerOrderId");
            Assert.Equal(new object[] { 100, "Order", 11 }, new object[] { id.SourceColumnId, id.MetaDataName, id.MetaDataTypeId });
            SourceColumn quantity = Column(order, "Quantity");
            // Quantity keeps its stored id 101 but its MetaDataTypeId comes back as -1, while
            // CustomerOrderId keeps its meta type 11.
            Assert.Equal(new[] { 101, -1 }, new[] { quantity.SourceColumnId, quantity.MetaDataTypeId });
            // Fax exists only in the stored copy, so it is kept with CurrentFl false;
            // OrderDateTime exists only in the fresh read and has a negative id, meaning it is not
            // yet saved.
            Assert.False(Column(order, "Fax").CurrentFl);
            Assert.True(Column(order, "OrderDateTime").SourceColumnId < 0);
            SourceColumnReleationship key = order.SourceColumnReleationships.Single(r => r.ReleationshipName == "FK_CustomerOrder_Customer");
            Assert.Equal(new object[] { 200, "cus", true }, new object[] { key.SourceColumnReleationshipId, key.MetaReleationshipAbbrv, key.CurrentFl });
            Assert.False(order.SourceColumnReleationships.Single(r => r.ReleationshipName == "FK_Gone").CurrentFl);
            Assert.False(Table(fresh, "Legacy").CurrentFl);
            // Customer is new, so it is numbered after the highest stored entity id: the maximum
            // of 5 (CustomerOrder) and 3 (Legacy) is 5, giving 6.
            Assert.Equal(6, Table(fresh, "Customer").MetaEntityId);

            // A removed table's entity id stays taken: new tables are numbered after it.
            SourceDatabase next = Database.ReadSample(3);
            var archived = new SourceDatabase();
            archived.SourceTables.Add(new SourceTable { SourceTableId = 12, TableName = "Archive", MetaEntityId = 9 });
            new ProcessMergeData(next, archived).ProcessDatabase();
            // Archive holds entity id 9, so the two new tables get 10 and 11; Archive itself stays
            // in the list as not current and is filtered out.
            Assert.Equal(new[] { 10, 11 }, next.SourceTables.Where(t => t.CurrentFl).Select(t => t.MetaEntityId).OrderBy(n => n));
        }

        [Fact]
        public void SaveInsertsThenUpdatesAndLoadGivesItBack()
        {
            SourceDatabase fresh = Database.ReadSample(3);
            Table(fresh, "Customer").MetaName = "Client";
            // Passing null as the stored copy makes every row an insert; the generated ids are
            // written back onto the objects.
            new ProcessMergeData(fresh, null).ProcessDatabaseUpdate();

            int databaseId = fresh.SourceDatabaseId;
            Assert.True(databaseId > 0);
            Assert.Equal(3, (int)Database.Scalar("SELECT ProjectId FROM SourceDatabase WHERE SourceDatabaseId = " + databaseId));
            Assert.All(fresh.SourceTables.SelectMany(t => t.SourceColumns), c => Assert.True(c.SourceColumnId > 0));
            Assert.True(Table(fresh, "CustomerOrder").SourceColumnReleationships.Single().SourceColumnReleationshipId > 0);

            var saved = new SourceDatabase { SourceDatabaseId = databaseId, ProjectId = 3 };
            // Reads the saved tables back with their columns and relationships, and the test
            // expects SupportMaxEntityId to equal the highest stored entity id.
            saved.SourceTables = SourceTable.DataPopulateAll_ByDatabaseId(saved);
            SourceTable customer = Table(saved, "Customer");
            Assert.Equal("Client", customer.MetaName);
            Assert.Equal(Table(fresh, "Customer").SourceColumns.Select(c => c.ColumnName), customer.SourceColumns.Select(c => c.ColumnName));
            Assert.Equal("Customer", Table(saved, "CustomerOrder").SourceColumnReleationships.Single().DestinationTableName);
            Assert.Equal(saved.SourceTables.Max(t => t.MetaEntityId), saved.SupportMaxEntityId);

            SourceDatabase again = Database.ReadSample(3);
            // The fresh read gets a blank MetaName; the merge must replace it with the stored
            // "Client", as the reload below shows.
            Table(again, "Customer").MetaName = "";
            var merge = new ProcessMergeData(again, saved);
            merge.ProcessDatabase();
            merge.ProcessDatabaseUpdate();

            Assert.Equal(databaseId, again.SourceDatabaseId);
            // Still two table rows: the second save updates the existing rows by id instead of
            // inserting new ones.
            Assert.Equal(2L, Database.Scalar("SELECT COUNT(*) FROM SourceTable WHERE SourceDatabaseId = " + databaseId));
            SourceTable reloaded = SourceTable.DataPopulate(customer.SourceTableId);
            Assert.Equal(new[] { "Customer", "Client" }, new[] { reloaded.TableName, reloaded.MetaName });
            Assert.Equal(5, reloaded.SourceColumns.Count);
        }

        [Fact]
        public void TypeLookupsAndNames()
        {
            // Lookups ignore case, as "INT", "decimal", "int32" and "Guid" show.
            Assert.Equal(new[] { 1, 2, 5 }, new[] { DataUtility.FindDbDataType("INT"), DataUtility.FindDbDataType("decimal"), DataUtility.FindDbDataType("geometry") });
            Assert.Equal(new[] { 11, 15 }, new[] { DataUtility.FindSystemDataType("int32"), DataUtility.FindSystemDataType("Guid") });
            // FriendlyName drops a trailing Id or Fl and turns underscores into title-cased words;
            // FriendlyAbbrv takes the first three letters of the first word.
            Assert.Equal(new[] { "Customer", "Active", "Course Master" }, new[] { DataUtility.FriendlyName("CustomerId"), DataUtility.FriendlyName("ActiveFl"), DataUtility.FriendlyName("course_master") });
            Assert.Equal(new[] { "fac", "cou" }, new[] { DataUtility.FriendlyAbbrv("facility"), DataUtility.FriendlyAbbrv("course_master") });
        }
    }
}
