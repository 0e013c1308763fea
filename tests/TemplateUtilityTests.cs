/*
 * Checks the text fragments TemplateUtility builds for stored procedures, C# code and ASP.NET
 * forms, using the sample database's columns. The constructor reads the sample for every test. It
 * sets "cus" as Customer's alias and gives CustomerName an order importance of 1. Fragments use
 * the alias as the table prefix, and they use the importance to pick the column that represents a
 * related row.
 */
using System.Linq;
using GeneratorCore.Entity;
using GeneratorCore.Support;
using GeneratorCore.Template;
using Xunit;

namespace Tests
{
    public class TemplateUtilityTests
    {
        private readonly SourceTable customer;
        private readonly SourceTable order;

        public TemplateUtilityTests()
        {
            SourceDatabase database = Database.ReadSample(3);
            customer = database.SourceTables.Single(t => t.TableName == "Customer");
            order = database.SourceTables.Single(t => t.TableName == "CustomerOrder");
            customer.MetaTableAbbrv = "cus";
            Column(customer, "CustomerName").MetaOrderImportance = 1;
        }

        private static SourceColumn Column(SourceTable table, string name)
        {
            return table.SourceColumns.Single(c => c.ColumnName == name);
        }

        [Fact]
        public void StoredProcedureFragments()
        {
            SourceColumn id = TemplateUtility.PrimaryKey(customer);
            Assert.Equal("CustomerId", id.ColumnName);
            Assert.Equal("@CustomerId INT", TemplateUtility.StoredProc_InputPram(id));
            // The two numbers are the position and the last position: a comma is added unless they
            // are equal, so (1, 4) ends with a comma and (4, 4) does not.
            Assert.Equal("@CustomerName VARCHAR(50),", TemplateUtility.StoredProc_InputPram(Column(customer, "CustomerName"), 1, 4));
            Assert.Equal("@CreditLimit DECIMAL(10,2)", TemplateUtility.StoredProc_InputPram(Column(customer, "CreditLimit"), 4, 4));
            Assert.Equal("@Quantity TINYINT(4)", TemplateUtility.StoredProc_InputPram(Column(order, "Quantity")));
            Assert.Equal("@CustomerId INT OUT,", TemplateUtility.StoredProc_InputPramOut(id, 0, 4));
            Assert.Equal("@CustomerId INT OUT", TemplateUtility.StoredProc_InputPramOut(id, 4, 4));
            // The first item (position 0) gets no prefix and later items are joined with AND.
            Assert.Equal("(cus.CustomerId = @CustomerId)", TemplateUtility.StoredProc_WhereItem(id, 0, 1));
            Assert.Equal("AND (cus.CustomerId = @CustomerId)", TemplateUtility.StoredProc_WhereItem(id, 1, 1));
            Assert.Equal("Customer cus", TemplateUtility.StoredProc_TableFrom(customer));
            Assert.Equal("cus.CustomerId,", TemplateUtility.StoredProc_SelectItem(id, 0, 1));
            // A VersionNum column is incremented in place instead of being set from a parameter.
            Assert.Equal("VersionNum = VersionNum + 1", TemplateUtility.StoredProc_UpdateItem(new SourceColumn { ColumnName = "VersionNum" }));
            Assert.Equal("CustomerId = @CustomerId", TemplateUtility.StoredProc_UpdateItem(id, 1, 1));

            SourceColumnReleationship key = order.SourceColumnReleationships.Single();
            key.MetaReleationshipAbbrv = "c";
            // The alias comes from the relationship, the column is the Customer column with
            // importance 1, and the name joins destination table, source column and column with
            // underscores.
            Assert.Equal("c.CustomerName AS Customer_CustomerId__CustomerName", TemplateUtility.StoredProc_SelectItemRelationship(key));
            Column(customer, "CustomerName").MetaOrderImportance = 0;
            // With no column marked important, the fragment falls back to the destination key
            // column.
            Assert.Equal("c.CustomerId", TemplateUtility.StoredProc_SelectItemRelationship(key));
        }

        [Fact]
        public void CodeAndFormFragments()
        {
            SourceColumn limit = Column(customer, "CreditLimit");
            // Meta types are set through FindSystemDataType. CreditLimit is nullable, which gives
            // "decimal?" below, and the reader method switches to its nullable form.
            limit.MetaDataTypeId = DataUtility.FindSystemDataType("Decimal");
            SourceColumn notes = Column(customer, "Notes");
            notes.MetaDataTypeId = DataUtility.FindSystemDataType("String");
            SourceColumn id = Column(customer, "CustomerId");
            id.MetaDataTypeId = DataUtility.FindSystemDataType("Int32");

            Assert.Equal(new[] { "decimal?", "string", "int" }, new[] { TemplateUtility.CodeDataType(limit), TemplateUtility.CodeDataType(notes), TemplateUtility.CodeDataType(id) });
            Assert.Equal(new[] { "GetNullableDecimal", "GetString", "GetInt32" },
                new[] { TemplateUtility.CodeSafeDataReaderDataType(limit), TemplateUtility.CodeSafeDataReaderDataType(notes), TemplateUtility.CodeSafeDataReaderDataType(id) });

            SourceColumn foreignKey = Column(order, "CustomerId");
            // A foreign key becomes a dd drop-down, Notes a multi-line text box, the ActiveFl flag
            // a chk check box, and a plain value a 50-wide text box.
            Assert.Equal("<asp:DropDownList runat=\"server\" ID=\"ddCustomerId\" />", TemplateUtility.Form_BuildControl(foreignKey));
            Assert.Equal("<asp:TextBox runat=\"server\" Width=\"98%\" TextMode=\"MultiLine\" ID=\"txtNotes\" />", TemplateUtility.Form_BuildControl(notes));
            Assert.Equal("<asp:CheckBox runat=\"server\" ID=\"chkActiveFl\" />", TemplateUtility.Form_BuildControl(Column(customer, "ActiveFl")));
            Assert.Equal("<asp:TextBox runat=\"server\" Width=\"50\" ID=\"txtCustomerId\" />", TemplateUtility.Form_BuildControl(id));

            SourceColumnReleationship key = TemplateUtility.FindForeignKey("CustomerId", order.SourceColumnReleationships);
            // CustomerName is chosen because the constructor gave it importance 1.
            Assert.Equal("CustomerName", TemplateUtility.General_Relationship_PrimaryItemName(key));
            Assert.Equal("ControlSupport.SetControlValue(this.ddCustomerId, this._CustomerOrder.CustomerId, this._CustomerOrder.Related_Customer.CustomerName);", TemplateUtility.FormCode_SetControl(foreignKey));
            Assert.Equal("ControlSupport.SetControlValue(this.chkActiveFl, this._Customer.ActiveFl);", TemplateUtility.FormCode_SetControl(Column(customer, "ActiveFl")));
            // Non-string values go through SafeConvert.ToGeneric with the code type; a string uses
            // the text box's Text as it is.
            Assert.Equal("SafeConvert.ToGeneric<int>(this.txtCustomerId.Text)", TemplateUtility.FormCode_GetSafeControlValue(id));
            Assert.Equal("this.txtNotes.Text", TemplateUtility.FormCode_GetSafeControlValue(notes));

            Assert.True(TemplateUtility.EntityIsExcluded("VersionNum"));
            Assert.False(TemplateUtility.EntityIsExcluded("CustomerName"));
            // Only the first letter is lowered.
            Assert.Equal("customerName", TemplateUtility.InlineVariable("CustomerName"));
        }
    }
}
