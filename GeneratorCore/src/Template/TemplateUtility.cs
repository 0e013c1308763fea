/*
 * Static helpers that take the SourceTable, SourceColumn and SourceColumnReleationship model and
 * produce text fragments. These include stored procedure parameters, clauses and select lists, C#
 * type and reader-method names, and ASP.NET form markup and code-behind lines. The lookup methods
 * match names exactly and case-sensitively and return null when nothing matches. The overloads
 * taking i and total add a separator based on position, so a template can emit a list by calling
 * them once per item. The relationship helpers find the destination table among the database's
 * processed tables, use its first column with MetaOrderImportance 1, and otherwise fall back to
 * the relationship's destination column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeneratorCore.Entity;
using GeneratorCore.Support;

namespace GeneratorCore.Template
{
    public static class TemplateUtility
    {
        ///Methods

        public static SourceColumn PrimaryKey(SourceTable currentTable )
        {
            // Returns the first column flagged as primary key, in column order, so a composite key
            // yields only its first column. Returns null when no column is flagged.
            foreach (SourceColumn sourceColumn in currentTable.SourceColumns)
            {
                if(sourceColumn.SourcePrimaryKey)
                    return sourceColumn;
            }
            return null;
        }

        public static SourceTable FindSourceTable(string destinationTableName, SourceTable currentTable)
        {
             // Searches only the tables that ProcessRawData added, so a table excluded by its
             // DatabaseTables filter yields null.
             foreach (SourceTable sourceTable in currentTable.SourceDatabase.SourceTables)
            {
                if (sourceTable.TableName == destinationTableName)
                    return sourceTable;
            }
            return null;
        }

        public static SourceColumn FindSourceColumn(string destinationColumnName, SourceTable currentTable)
        {
            foreach (SourceColumn sourceColumn in currentTable.SourceColumns)
            {
                if (sourceColumn.ColumnName == destinationColumnName)
                    return sourceColumn;
            }
            return null;
        }

        public static SourceColumnReleationship FindForeignKey(string sourceColumn, List<SourceColumnReleationship> sourceColumnReleationships)
        {
            // Returns the first relationship whose source column matches. FormCode_SetControl
            // relies on a match existing for each foreign-key column.
            foreach (SourceColumnReleationship sourceColumnReleationship in sourceColumnReleationships)
            {
                if (sourceColumnReleationship.SourceColumnName == sourceColumn)
                    return sourceColumnReleationship;
            }
            return null;
        }

        ///Format Stored Procedures

        public static string StoredProc_InputPram(SourceColumn sourceColumn)
        {
            // UDFValueInt1 picks the size suffix: 1 uses UDFValueChar3, 2 the column length, 3
            // precision and scale, and any other value no suffix. For example, column Price with
            // code 3, UDFValueChar1 "decimal", precision 18 and scale 2 gives "@Price
            // decimal(18,2)".
            if (sourceColumn != null)
            {
                if (sourceColumn.SourceDataType.UDFValueInt1 == 1)
                    return string.Format("@{0} {1}({2})", sourceColumn.ColumnName, sourceColumn.SourceDataType.UDFValueChar1, sourceColumn.SourceDataType.UDFValueChar3);
                else if (sourceColumn.SourceDataType.UDFValueInt1 == 2)
                    return string.Format("@{0} {1}({2})", sourceColumn.ColumnName, sourceColumn.SourceDataType.UDFValueChar1, sourceColumn.SourceDataTypeLength);
                else if (sourceColumn.SourceDataType.UDFValueInt1 == 3)
                    return string.Format("@{0} {1}({2},{3})", sourceColumn.ColumnName, sourceColumn.SourceDataType.UDFValueChar1, sourceColumn.SourceDataTypeNumericPrecision, sourceColumn.SourceDataTypeNumericScale);
                else
                    return string.Format("@{0} {1}", sourceColumn.ColumnName, sourceColumn.SourceDataType.UDFValueChar1);
            }
            // A null column yields an empty string.
            return "";
        }

        public static string StoredProc_InputPram(SourceColumn sourceColumn, int i, int total)
        {
            // A comma follows every item except the one where i equals total, so total must be the
            // last index. Three items at 0, 1 and 2 with total 2 give "a," "b," "c", while passing
            // the count 3 would leave a comma after the last item.
            return StoredProc_InputPram(sourceColumn) +
            (i != total ? "," : "");
        }

        public static string StoredProc_InputPramOut(SourceColumn sourceColumn)
        {
            return StoredProc_InputPram(sourceColumn) + " OUT";
        }

        public static string StoredProc_InputPramOut(SourceColumn sourceColumn, int i, int total)
        {
            string pram = StoredProc_InputPram(sourceColumn, i, total);
            // The comma is stripped so that OUT goes before it: "@Id int," becomes "@Id int OUT,".
            if (pram.EndsWith(","))
                return pram.Substring(0, pram.Length - 1) + " OUT,";
            return pram + " OUT";
        }

        public static string StoredProc_WhereItemNorm(SourceColumn sourceColumn)
        {
            // Produces an unqualified comparison for statements that use no table alias, for
            // example "(Id = @Id)".
            return string.Format("({0} = @{0})", sourceColumn.ColumnName, sourceColumn.SourceTable.MetaTableAbbrv);
        }

        public static string StoredProc_WhereItem(SourceColumn sourceColumn)
        {
            return string.Format("({1}.{0} = @{0})", sourceColumn.ColumnName, sourceColumn.SourceTable.MetaTableAbbrv);
        }

        public static string StoredProc_WhereItem(SourceColumn sourceColumn, int i, int total)
        {
            // Unlike the comma overloads, the joiner goes before the item and depends only on i.
            // Index 0 gives "(c.Id = @Id)", and later items give "AND (c.Name = @Name)".
            return (i != 0 ? "AND " : "") +
            StoredProc_WhereItem(sourceColumn);
        }

        public static string StoredProc_TableFrom(SourceTable sourceTable)
        {
            // Table name followed by its MetaTableAbbrv alias, for example "Customer c", which the
            // alias-qualified helpers then reference.
            return string.Format("{0} {1}", sourceTable.TableName, sourceTable.MetaTableAbbrv);
        }

        public static string StoredProc_SelectItem(SourceColumn sourceColumn)
        {
            return string.Format("{1}.{0}", sourceColumn.ColumnName, sourceColumn.SourceTable.MetaTableAbbrv);
        }

        public static string StoredProc_SelectItem(SourceColumn sourceColumn, int i, int total)
        {
            return StoredProc_SelectItem(sourceColumn) +
            (i != total ? "," : "");
        }

        public static string StoredProc_SelectItemRelationship(SourceColumnReleationship sourceColumnReleationship)
        {
            // For example, a relationship with abbreviation "s" from column StatusId to table
            // Status, whose importance-1 column is Title, gives "s.Title AS
            // Status_StatusId__Title", an alias unique to that relationship. If Status was not
            // processed or has no such column, the result is the destination column qualified by
            // "s".
            string tableName = sourceColumnReleationship.DestinationTableName;
            foreach (SourceTable item in sourceColumnReleationship.SourceTable.SourceDatabase.SourceTables)
            {
                if (item.TableName == tableName)
                {
                    foreach (var sourceColumn in item.SourceColumns)
                    {
                        if (sourceColumn.MetaOrderImportance == 1)
                            return string.Format("{1}.{0} AS {2}_{3}__{0}", sourceColumn.ColumnName, sourceColumnReleationship.MetaReleationshipAbbrv, sourceColumnReleationship.DestinationTableName, sourceColumnReleationship.SourceColumnName);
                    }
                }
            }
            return string.Format("{1}.{0}", sourceColumnReleationship.DestinationColumnName, sourceColumnReleationship.MetaReleationshipAbbrv);
        }

        public static string StoredProc_SelectItemRelationship(SourceColumnReleationship sourceColumnReleationship, int i, int total)
        {
            return StoredProc_SelectItemRelationship(sourceColumnReleationship) +
            (i != total ? "," : "");
        }

        public static string StoredProc_UpdateItem(SourceColumn sourceColumn)
        {
            // VersionNum is incremented in place instead of being set from a parameter. The name
            // match is exact and case-sensitive.
            if (sourceColumn.ColumnName == "VersionNum")
                return string.Format("{0} = {0} + 1", sourceColumn.ColumnName);
            else
                return string.Format("{0} = @{0}", sourceColumn.ColumnName);
        }

        public static string StoredProc_UpdateItem(SourceColumn sourceColumn, int i, int total)
        {
            return StoredProc_UpdateItem(sourceColumn) +
            (i != total ? "," : "");
        }

        public static string StoredProc_TableNameAbbrv(SourceTable sourceTable)
        {
            // The alias comes first and the table name second, for example "c.Customer".
            return string.Format("{1}.{0}", sourceTable.TableName, sourceTable.MetaTableAbbrv);
        }

        public static string StoredProc_TableName(SourceTable sourceTable)
        {
            return string.Format("{0}", sourceTable.TableName);
        }

        public static string StoredProc_TableName(string sourceTableName)
        {
            return string.Format("{0}", sourceTableName);
        }

        public static string StoredProc_ColumnName(SourceColumn sourceColumn)
        {
            return string.Format("{0}", sourceColumn.ColumnName);
        }

        public static string StoredProc_ColumnName(SourceColumn sourceColumn, int i, int total)
        {
            return StoredProc_ColumnName(sourceColumn) +
            (i != total ? "," : "");
        }

        public static string StoredProc_ColumnNameParam(SourceColumn sourceColumn)
        {
            return string.Format("@{0}", sourceColumn.ColumnName);
        }

        public static string StoredProc_ColumnNameParam(SourceColumn sourceColumn, int i, int total)
        {
            return StoredProc_ColumnNameParam(sourceColumn) +
            (i != total ? "," : "");
        }

        public static string StoredProc_OrderItemRelationship(SourceColumnReleationship sourceColumnReleationship)
        {
            // Builds one CASE branch that maps a sort key to a qualified column. Every "Id" in the
            // source column name is removed, so StatusId gives "WHEN 'Status' THEN N's.Title'".
            // The fallback uses the destination column on both sides, for example "WHEN 'Id' THEN
            // N's.Id'".
            string tableName = sourceColumnReleationship.DestinationTableName;
            foreach (SourceTable item in sourceColumnReleationship.SourceTable.SourceDatabase.SourceTables)
            {
                if (item.TableName == tableName)
                {
                    foreach (var sourceColumn in item.SourceColumns)
                    {
                        if (sourceColumn.MetaOrderImportance == 1)
                            return string.Format("WHEN '{0}' THEN N'{1}.{2}'", sourceColumnReleationship.SourceColumnName.Replace("Id", ""), sourceColumnReleationship.MetaReleationshipAbbrv, sourceColumn.ColumnName);
                    }
                }
            }
            return string.Format("WHEN '{0}' THEN N'{1}.{0}'", sourceColumnReleationship.DestinationColumnName, sourceColumnReleationship.MetaReleationshipAbbrv);
        }

        /// Code Generation
        public static string CodeDataType(SourceColumn sourceColumn)
        {
            // Nullable columns get "?" unless the type text is "string": a nullable int gives
            // "int?", and a nullable string stays "string".
            return sourceColumn.MetaDataType.UDFValueChar1 + 
            (sourceColumn.SourceIsNullable && sourceColumn.MetaDataType.UDFValueChar1 != "string" ? "?" : "");
        }

        public static string InlineVariable(string name)
        {
            return Dortalix.Common.Format.ToCamelCaseFormat(name);
        }

		public static bool EntityIsExcluded(string currentName)
		{
			// Matching is exact and case-sensitive, so any other name, including a lowercase
			// variant, is not excluded.
			string[] filteredItems = {"DeletedFl",
									  "CreateDateTime",
									  "CreateUserId",
									  "ChangeDateTime",
									  "ChangeUserId",
									  "VersionNum" };
			foreach (string item in filteredItems)
			{
				if (item == currentName)
					return true;
			}
			return false;
		}

        public static string CodeSafeDataReaderDataType(SourceColumn sourceColumn)
        {
            // Nullable columns use the GetNullable reader method unless LookupDescription is
            // String or Object. For example, UDFValueChar3 "Int32" gives "GetNullableInt32" for a
            // nullable column and "GetInt32" otherwise.
            if (sourceColumn.SourceIsNullable && sourceColumn.MetaDataType.LookupDescription != "String" && 
                sourceColumn.MetaDataType.LookupDescription != "Object")
                return "GetNullable" + sourceColumn.MetaDataType.UDFValueChar3;
            return "Get" + sourceColumn.MetaDataType.UDFValueChar3;

        }

        /// Formating Code
        ///General
        public static string General_Relationship_PrimaryItemName(SourceColumnReleationship sourceColumnReleationship)
        {
            // Does the same destination lookup as StoredProc_SelectItemRelationship but returns
            // only the column name. FormCode_SetControl uses it as the property read from the
            // related item.
            string tableName = sourceColumnReleationship.DestinationTableName;
            foreach (SourceTable item in sourceColumnReleationship.SourceTable.SourceDatabase.SourceTables)
            {
                if (item.TableName == tableName)
                {
                    foreach (var sourceColumn in item.SourceColumns)
                    {
                        if (sourceColumn.MetaOrderImportance == 1)
                            return sourceColumn.ColumnName;
                    }
                }
            }
            return sourceColumnReleationship.DestinationColumnName;
        }

        //Form.aspx
        public static string Form_BuildControl(SourceColumn sourceColumn)
        {
            string control = "";
            // The checks run in order, so a foreign key always becomes a drop-down whatever its
            // type id. The dd, txt and chk prefixes must match the ones used by the FormCode
            // methods.
            if (sourceColumn.SourceIsForeignKey)
                control = "<asp:DropDownList runat=\"server\" ID=\"dd{0}\" />";
            else if (sourceColumn.SourceDataTypeId == 7 || sourceColumn.SourceDataTypeId == 6)
                control = "<asp:TextBox runat=\"server\" Width=\"98%\" TextMode=\"MultiLine\" ID=\"txt{0}\" />";
            else if (sourceColumn.SourceDataTypeId == 3)
                control = "<asp:CheckBox runat=\"server\" ID=\"chk{0}\" />";
            else
            {
                int length = sourceColumn.SourceDataTypeLength;
                // The width is at least 50: a length of 20 gives 50, 200 gives 200, and a negative
                // length also gives 50.
                if (length < 50)
                    length = 50;
                control = "<asp:TextBox runat=\"server\" Width=\"" + length + "\" ID=\"txt{0}\" />";
            }
            return string.Format(control, sourceColumn.ColumnName);
        }

        public static string FormCode_SetControl(SourceColumn sourceColumn)
        {
            string control = "";

            if (sourceColumn.SourceIsForeignKey)
            {
                // A relationship must be recorded for this column; without one, foreignKey is null
                // and the following lines throw.
                SourceColumnReleationship foreignKey = FindForeignKey(sourceColumn.ColumnName, sourceColumn.SourceTable.SourceColumnReleationships);
                // The body is formatted first so that its placeholders take the relationship
                // values, and for destination table Lookup the Related_ prefix is dropped. For
                // example, StatusId on table Order pointing at Status with display column Title
                // gives "ControlSupport.SetControlValue(this.ddStatusId, this._Order.StatusId,
                // this._Order.Related_Status.Title);".
                string body = "Related_{0}.{1});";
                if (foreignKey.DestinationTableName == "Lookup")
                    body = "{0}.{1});";
                body = string.Format(body, foreignKey.SourceColumnName.Replace("Id", ""), General_Relationship_PrimaryItemName(foreignKey));

                control = "ControlSupport.SetControlValue(this.dd{0}, this._{1}.{0}, this._{1}." + body;
            }
            else if (sourceColumn.SourceDataTypeId == 3)
                control = "ControlSupport.SetControlValue(this.chk{0}, this._{1}.{0});";
            else
                control = "ControlSupport.SetControlValue(this.txt{0}, this._{1}.{0});";

            return string.Format(control, sourceColumn.ColumnName, sourceColumn.SourceTable.TableName);
        }

        public static string FormCode_GetControlValue(SourceColumn sourceColumn)
        {
            string control = "";
            // The branch order matches Form_BuildControl, so the expression reads the control that
            // method generated. Multi-line text boxes share the txt prefix.
            if (sourceColumn.SourceIsForeignKey)
                control = "this.dd{0}.SelectedValue";
            else if (sourceColumn.SourceDataTypeId == 3)
                control = "this.chk{0}.Checked";
            else
                control = "this.txt{0}.Text";

            return string.Format(control, sourceColumn.ColumnName);
        }

        public static string FormCode_GetSafeControlValue(SourceColumn sourceColumn)
        {
            string textValue = "";

            string control = FormCode_GetControlValue(sourceColumn);

            // Only type ids 4 and 1 are wrapped for conversion, including foreign-key drop-downs
            // with those ids. For example, a nullable Age with UDFValueChar1 "int" gives
            // "SafeConvert.ToGeneric<int?>(this.txtAge.Text)". Other ids return the raw control
            // expression.
            if (sourceColumn.SourceDataTypeId == 4 ||
                sourceColumn.SourceDataTypeId == 1)
            {
                string nullCheck = sourceColumn.SourceIsNullable ? "?" : "";
                textValue = string.Format("SafeConvert.ToGeneric<{0}{1}>({2})", sourceColumn.MetaDataType.UDFValueChar1, nullCheck, control);
            }
            else
                textValue = control;

            return textValue;
        }
    }
}
