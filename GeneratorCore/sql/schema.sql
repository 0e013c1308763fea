-- The generator's own database: the saved copy of each database's schema and the lookups.
-- Procedure parameters carry the column names, so columns inside the procedures are qualified.

CREATE TABLE IF NOT EXISTS LookupGroup (
  LookupGroupId INT NOT NULL PRIMARY KEY,
  LookupGroupName VARCHAR(64) NOT NULL
);

CREATE TABLE IF NOT EXISTS Lookup (
  LookupId INT NOT NULL PRIMARY KEY,
  LookupGroupId INT NOT NULL,
  LookupValue VARCHAR(64) NOT NULL,
  LookupDescription VARCHAR(128) NOT NULL,
  UDFValueInt1 INT NULL,
  UDFValueChar1 VARCHAR(64) NULL,
  UDFValueChar3 VARCHAR(64) NULL,
  FOREIGN KEY (LookupGroupId) REFERENCES LookupGroup (LookupGroupId)
);

CREATE TABLE IF NOT EXISTS SourceDatabase (
  SourceDatabaseId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ProjectId INT NOT NULL,
  DatabaseName VARCHAR(128) NOT NULL
);

CREATE TABLE IF NOT EXISTS SourceTable (
  SourceTableId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SourceDatabaseId INT NOT NULL,
  TableName VARCHAR(128) NOT NULL,
  MetaName VARCHAR(128) NULL,
  MetaTableAbbrv VARCHAR(32) NULL,
  MetaIsAdminTable BOOL NOT NULL,
  MetaIsSystemTable BOOL NOT NULL,
  MetaEntityId INT NOT NULL,
  CurrentFl BOOL NOT NULL,
  FOREIGN KEY (SourceDatabaseId) REFERENCES SourceDatabase (SourceDatabaseId)
);

CREATE TABLE IF NOT EXISTS SourceColumn (
  SourceColumnId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SourceTableId INT NOT NULL,
  ColumnName VARCHAR(128) NOT NULL,
  SourceDataTypeId INT NOT NULL,
  SourceDataTypeLength INT NOT NULL,
  SourceDataTypeNumericPrecision INT NOT NULL,
  SourceDataTypeNumericScale INT NOT NULL,
  SourceDefaultValue VARCHAR(255) NULL,
  SourcePrimaryKey BOOL NOT NULL,
  SourceIsForeignKey BOOL NOT NULL,
  SourceIsNullable BOOL NOT NULL,
  MetaDataName VARCHAR(128) NULL,
  MetaDataTypeId INT NOT NULL,
  MetaDataTypeLength INT NOT NULL,
  MetaDefaultValue VARCHAR(255) NULL,
  MetaOrderImportance INT NOT NULL,
  MetaAlwaysRequired BOOL NOT NULL,
  MetaIsSystemColumn BOOL NOT NULL,
  MetaIsSortableField BOOL NOT NULL,
  CurrentFl BOOL NOT NULL,
  FOREIGN KEY (SourceTableId) REFERENCES SourceTable (SourceTableId)
);

CREATE TABLE IF NOT EXISTS SourceColumnReleationship (
  SourceColumnReleationshipId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SourceTableId INT NOT NULL,
  SourceColumnId INT NOT NULL,
  DestinationColumnId INT NOT NULL,
  ReleationshipName VARCHAR(128) NOT NULL,
  MetaReleationshipAbbrv VARCHAR(32) NULL,
  MetaIsAdminReleationship BOOL NOT NULL,
  MetaIsSystemReleationship BOOL NOT NULL,
  MetaIsGenericReleationship BOOL NOT NULL,
  CurrentFl BOOL NOT NULL,
  SourceColumnName VARCHAR(128) NULL,
  SourceTable VARCHAR(128) NULL,
  DestinationColumnName VARCHAR(128) NULL,
  DestinationTable VARCHAR(128) NULL,
  FOREIGN KEY (SourceTableId) REFERENCES SourceTable (SourceTableId)
);

-- Group 1 (DbDataType): LookupValue is the type name of MariaDB's catalog, UDFValueChar1 the SQL
-- type of a parameter, UDFValueInt1 its shape (1 the fixed size in UDFValueChar3, 2 the column's
-- length, 3 precision and scale, else none). 5 is the fallback for an unknown type.
-- Group 2 (SystemDataType): LookupValue and LookupDescription name the .NET type, UDFValueChar1 the
-- C# type name, UDFValueChar3 the reader method's suffix. 15 is the fallback.
INSERT IGNORE INTO LookupGroup (LookupGroupId, LookupGroupName) VALUES
  (1, 'DbDataType'),
  (2, 'SystemDataType');

INSERT IGNORE INTO Lookup (LookupId, LookupGroupId, LookupValue, LookupDescription, UDFValueInt1, UDFValueChar1, UDFValueChar3) VALUES
  (1, 1, 'int', 'int', 0, 'INT', NULL),
  (2, 1, 'decimal', 'decimal', 3, 'DECIMAL', NULL),
  (3, 1, 'bit', 'bit', 0, 'BIT', NULL),
  (4, 1, 'datetime', 'datetime', 0, 'DATETIME', NULL),
  (5, 1, 'varchar', 'varchar', 2, 'VARCHAR', NULL),
  (6, 1, 'text', 'text', 0, 'TEXT', NULL),
  (7, 1, 'longtext', 'longtext', 0, 'LONGTEXT', NULL),
  (8, 1, 'char', 'char', 2, 'CHAR', NULL),
  (9, 1, 'bigint', 'bigint', 0, 'BIGINT', NULL),
  (10, 1, 'tinyint', 'tinyint', 1, 'TINYINT', '4'),
  (11, 2, 'Int32', 'Int32', NULL, 'int', 'Int32'),
  (12, 2, 'Decimal', 'Decimal', NULL, 'decimal', 'Decimal'),
  (13, 2, 'Boolean', 'Boolean', NULL, 'bool', 'Boolean'),
  (14, 2, 'DateTime', 'DateTime', NULL, 'DateTime', 'DateTime'),
  (15, 2, 'String', 'String', NULL, 'string', 'String'),
  (16, 2, 'Int64', 'Int64', NULL, 'long', 'Int64'),
  (17, 2, 'Byte', 'Byte', NULL, 'byte', 'Byte');

DELIMITER //

CREATE OR REPLACE PROCEDURE up_Get_Lookup(IN LookupId INT)
BEGIN
  SELECT l.* FROM Lookup l WHERE l.LookupId = LookupId;
END //

CREATE OR REPLACE PROCEDURE up_Lst_Lookup_ByLookupGroupId(IN LookupGroupId INT)
BEGIN
  SELECT l.* FROM Lookup l WHERE l.LookupGroupId = LookupGroupId ORDER BY l.LookupId;
END //

CREATE OR REPLACE PROCEDURE up_Add_SourceDatabase(INOUT SourceDatabaseId INT, IN ProjectId INT, IN DatabaseName VARCHAR(128))
BEGIN
  INSERT INTO SourceDatabase (ProjectId, DatabaseName) VALUES (ProjectId, DatabaseName);
  SET SourceDatabaseId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE up_Upd_SourceDatabase(IN SourceDatabaseId INT, IN ProjectId INT, IN DatabaseName VARCHAR(128))
BEGIN
  UPDATE SourceDatabase d SET d.ProjectId = ProjectId, d.DatabaseName = DatabaseName
  WHERE d.SourceDatabaseId = SourceDatabaseId;
END //

CREATE OR REPLACE PROCEDURE up_Lst_SourceTable_ByDatabaseId(IN SourceDatabaseId INT)
BEGIN
  SELECT t.* FROM SourceTable t WHERE t.SourceDatabaseId = SourceDatabaseId ORDER BY t.SourceTableId;
END //

CREATE OR REPLACE PROCEDURE up_Get_SourceTable(IN SourceTableId INT)
BEGIN
  SELECT t.* FROM SourceTable t WHERE t.SourceTableId = SourceTableId;
END //

CREATE OR REPLACE PROCEDURE up_Add_SourceTable(INOUT SourceTableId INT, IN SourceDatabaseId INT,
  IN TableName VARCHAR(128), IN MetaName VARCHAR(128), IN MetaTableAbbrv VARCHAR(32), IN MetaIsAdminTable BOOL,
  IN MetaIsSystemTable BOOL, IN MetaEntityId INT, IN CurrentFl BOOL)
BEGIN
  INSERT INTO SourceTable (SourceDatabaseId, TableName, MetaName, MetaTableAbbrv, MetaIsAdminTable,
    MetaIsSystemTable, MetaEntityId, CurrentFl)
  VALUES (SourceDatabaseId, TableName, MetaName, MetaTableAbbrv, MetaIsAdminTable,
    MetaIsSystemTable, MetaEntityId, CurrentFl);
  SET SourceTableId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE up_Upd_SourceTable(IN SourceTableId INT, IN SourceDatabaseId INT,
  IN TableName VARCHAR(128), IN MetaName VARCHAR(128), IN MetaTableAbbrv VARCHAR(32), IN MetaIsAdminTable BOOL,
  IN MetaIsSystemTable BOOL, IN MetaEntityId INT, IN CurrentFl BOOL)
BEGIN
  UPDATE SourceTable t SET t.SourceDatabaseId = SourceDatabaseId, t.TableName = TableName,
    t.MetaName = MetaName, t.MetaTableAbbrv = MetaTableAbbrv, t.MetaIsAdminTable = MetaIsAdminTable,
    t.MetaIsSystemTable = MetaIsSystemTable, t.MetaEntityId = MetaEntityId, t.CurrentFl = CurrentFl
  WHERE t.SourceTableId = SourceTableId;
END //

CREATE OR REPLACE PROCEDURE up_Lst_SourceColumn_ByTableId(IN SourceTableId INT)
BEGIN
  SELECT c.* FROM SourceColumn c WHERE c.SourceTableId = SourceTableId ORDER BY c.SourceColumnId;
END //

CREATE OR REPLACE PROCEDURE up_Add_SourceColumn(INOUT SourceColumnId INT, IN SourceTableId INT,
  IN ColumnName VARCHAR(128), IN SourceDataTypeId INT, IN SourceDataTypeLength INT,
  IN SourceDataTypeNumericPrecision INT, IN SourceDataTypeNumericScale INT, IN SourceDefaultValue VARCHAR(255),
  IN SourcePrimaryKey BOOL, IN SourceIsForeignKey BOOL, IN SourceIsNullable BOOL, IN MetaDataName VARCHAR(128),
  IN MetaDataTypeId INT, IN MetaDataTypeLength INT, IN MetaDefaultValue VARCHAR(255), IN MetaOrderImportance INT,
  IN MetaAlwaysRequired BOOL, IN MetaIsSystemColumn BOOL, IN MetaIsSortableField BOOL, IN CurrentFl BOOL)
BEGIN
  INSERT INTO SourceColumn (SourceTableId, ColumnName, SourceDataTypeId, SourceDataTypeLength,
    SourceDataTypeNumericPrecision, SourceDataTypeNumericScale, SourceDefaultValue, SourcePrimaryKey,
    SourceIsForeignKey, SourceIsNullable, MetaDataName, MetaDataTypeId, MetaDataTypeLength, MetaDefaultValue,
    MetaOrderImportance, MetaAlwaysRequired, MetaIsSystemColumn, MetaIsSortableField, CurrentFl)
  VALUES (SourceTableId, ColumnName, SourceDataTypeId, SourceDataTypeLength,
    SourceDataTypeNumericPrecision, SourceDataTypeNumericScale, SourceDefaultValue, SourcePrimaryKey,
    SourceIsForeignKey, SourceIsNullable, MetaDataName, MetaDataTypeId, MetaDataTypeLength, MetaDefaultValue,
    MetaOrderImportance, MetaAlwaysRequired, MetaIsSystemColumn, MetaIsSortableField, CurrentFl);
  SET SourceColumnId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE up_Upd_SourceColumn(IN SourceColumnId INT, IN SourceTableId INT,
  IN ColumnName VARCHAR(128), IN SourceDataTypeId INT, IN SourceDataTypeLength INT,
  IN SourceDataTypeNumericPrecision INT, IN SourceDataTypeNumericScale INT, IN SourceDefaultValue VARCHAR(255),
  IN SourcePrimaryKey BOOL, IN SourceIsForeignKey BOOL, IN SourceIsNullable BOOL, IN MetaDataName VARCHAR(128),
  IN MetaDataTypeId INT, IN MetaDataTypeLength INT, IN MetaDefaultValue VARCHAR(255), IN MetaOrderImportance INT,
  IN MetaAlwaysRequired BOOL, IN MetaIsSystemColumn BOOL, IN MetaIsSortableField BOOL, IN CurrentFl BOOL)
BEGIN
  UPDATE SourceColumn c SET c.SourceTableId = SourceTableId, c.ColumnName = ColumnName,
    c.SourceDataTypeId = SourceDataTypeId, c.SourceDataTypeLength = SourceDataTypeLength,
    c.SourceDataTypeNumericPrecision = SourceDataTypeNumericPrecision,
    c.SourceDataTypeNumericScale = SourceDataTypeNumericScale, c.SourceDefaultValue = SourceDefaultValue,
    c.SourcePrimaryKey = SourcePrimaryKey, c.SourceIsForeignKey = SourceIsForeignKey,
    c.SourceIsNullable = SourceIsNullable, c.MetaDataName = MetaDataName, c.MetaDataTypeId = MetaDataTypeId,
    c.MetaDataTypeLength = MetaDataTypeLength, c.MetaDefaultValue = MetaDefaultValue,
    c.MetaOrderImportance = MetaOrderImportance, c.MetaAlwaysRequired = MetaAlwaysRequired,
    c.MetaIsSystemColumn = MetaIsSystemColumn, c.MetaIsSortableField = MetaIsSortableField, c.CurrentFl = CurrentFl
  WHERE c.SourceColumnId = SourceColumnId;
END //

CREATE OR REPLACE PROCEDURE up_Lst_SourceColumnReleationship_ByTableId(IN SourceTableId INT)
BEGIN
  SELECT r.* FROM SourceColumnReleationship r WHERE r.SourceTableId = SourceTableId
  ORDER BY r.SourceColumnReleationshipId;
END //

CREATE OR REPLACE PROCEDURE up_Add_SourceColumnReleationship(INOUT SourceColumnReleationshipId INT,
  IN SourceColumnId INT, IN SourceTableId INT, IN DestinationColumnId INT, IN ReleationshipName VARCHAR(128),
  IN MetaReleationshipAbbrv VARCHAR(32), IN MetaIsAdminReleationship BOOL, IN MetaIsSystemReleationship BOOL,
  IN MetaIsGenericReleationship BOOL, IN CurrentFl BOOL, IN SourceColumnName VARCHAR(128),
  IN SourceTable VARCHAR(128), IN DestinationColumnName VARCHAR(128), IN DestinationTable VARCHAR(128))
BEGIN
  INSERT INTO SourceColumnReleationship (SourceColumnId, SourceTableId, DestinationColumnId, ReleationshipName,
    MetaReleationshipAbbrv, MetaIsAdminReleationship, MetaIsSystemReleationship, MetaIsGenericReleationship,
    CurrentFl, SourceColumnName, SourceTable, DestinationColumnName, DestinationTable)
  VALUES (SourceColumnId, SourceTableId, DestinationColumnId, ReleationshipName,
    MetaReleationshipAbbrv, MetaIsAdminReleationship, MetaIsSystemReleationship, MetaIsGenericReleationship,
    CurrentFl, SourceColumnName, SourceTable, DestinationColumnName, DestinationTable);
  SET SourceColumnReleationshipId = LAST_INSERT_ID();
END //

CREATE OR REPLACE PROCEDURE up_Upd_SourceColumnReleationship(IN SourceColumnReleationshipId INT,
  IN SourceTableId INT, IN SourceColumnId INT, IN DestinationColumnId INT, IN ReleationshipName VARCHAR(128),
  IN MetaReleationshipAbbrv VARCHAR(32), IN MetaIsAdminReleationship BOOL, IN MetaIsSystemReleationship BOOL,
  IN MetaIsGenericReleationship BOOL, IN CurrentFl BOOL, IN SourceColumnName VARCHAR(128),
  IN SourceTable VARCHAR(128), IN DestinationColumnName VARCHAR(128), IN DestinationTable VARCHAR(128))
BEGIN
  UPDATE SourceColumnReleationship r SET r.SourceTableId = SourceTableId, r.SourceColumnId = SourceColumnId,
    r.DestinationColumnId = DestinationColumnId, r.ReleationshipName = ReleationshipName,
    r.MetaReleationshipAbbrv = MetaReleationshipAbbrv, r.MetaIsAdminReleationship = MetaIsAdminReleationship,
    r.MetaIsSystemReleationship = MetaIsSystemReleationship,
    r.MetaIsGenericReleationship = MetaIsGenericReleationship, r.CurrentFl = CurrentFl,
    r.SourceColumnName = SourceColumnName, r.SourceTable = SourceTable,
    r.DestinationColumnName = DestinationColumnName, r.DestinationTable = DestinationTable
  WHERE r.SourceColumnReleationshipId = SourceColumnReleationshipId;
END //

DELIMITER ;
