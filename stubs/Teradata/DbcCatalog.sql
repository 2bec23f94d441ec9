-- Stand-in for Teradata's data dictionary (DBC): the catalog views the plug-in reads, as tables of the attached database DBC.
-- The data source's script fills them; names compare case-insensitively, as in Teradata.
CREATE TABLE DBC.DatabasesV (
    DatabaseName VARCHAR(128) COLLATE NOCASE PRIMARY KEY, CreatorName VARCHAR(128), OwnerName VARCHAR(128),
    AccountName VARCHAR(128), ProtectionType CHAR(1) DEFAULT 'N', JournalFlag CHAR(2) DEFAULT 'NN',
    PermSpace FLOAT DEFAULT 0, SpoolSpace FLOAT DEFAULT 0, TempSpace FLOAT DEFAULT 0, CommentString VARCHAR(255),
    CreateTimeStamp TIMESTAMP, LastAlterName VARCHAR(128), LastAlterTimeStamp TIMESTAMP, DBKind CHAR(1) DEFAULT 'D',
    LastAccessTimeStamp TIMESTAMP);

-- TableKind: 'T' table, 'V' view, 'M' macro, 'P' procedure, 'F' function (TableName = its SpecificName).
-- RequestText holds the DDL; it continues in TableTextV (LineNo 1, 2, ...), or lives there whole when RequestTxtOverflow = 'R'.
CREATE TABLE DBC.TablesV (
    DatabaseName VARCHAR(128) COLLATE NOCASE, TableName VARCHAR(128) COLLATE NOCASE, TableKind CHAR(1),
    Version INTEGER DEFAULT 1, CommentString VARCHAR(255), CreatorName VARCHAR(128), ProtectionType CHAR(1) DEFAULT 'N',
    JournalFlag CHAR(2) DEFAULT 'NN', RequestText VARCHAR(12500), RequestTxtOverflow CHAR(1), CreateTimeStamp TIMESTAMP,
    PRIMARY KEY (DatabaseName, TableName));
CREATE VIEW DBC.TablesVX AS SELECT * FROM TablesV;

-- One row for each AMP (Vproc) that holds a part of the table.
CREATE TABLE DBC.TableSizeV (
    Vproc INTEGER, DatabaseName VARCHAR(128) COLLATE NOCASE, TableName VARCHAR(128) COLLATE NOCASE, CurrentPerm FLOAT, PeakPerm FLOAT);

CREATE TABLE DBC.TableTextV (
    DatabaseName VARCHAR(128) COLLATE NOCASE, TableName VARCHAR(128) COLLATE NOCASE, TableKind CHAR(1), LineNo INTEGER,
    RequestText VARCHAR(32000));

-- Columns of tables and views, and the parameters of macros, procedures and functions (SPParameterType 'I', 'O', 'B';
-- a function's result is the 'O' row RETURN0). ColumnType codes as in Teradata: CV, CF, I, I2, I8, D, F, DA, AT, TS, ...
CREATE TABLE DBC.ColumnsV (
    DatabaseName VARCHAR(128) COLLATE NOCASE, TableName VARCHAR(128) COLLATE NOCASE, ColumnName VARCHAR(128) COLLATE NOCASE,
    ColumnId INTEGER, ColumnType CHAR(2), ColumnLength INTEGER, DecimalTotalDigits INTEGER, DecimalFractionalDigits INTEGER,
    CharType INTEGER, ColumnFormat VARCHAR(128), ColumnTitle VARCHAR(256), Nullable CHAR(1) DEFAULT 'Y', IdColType CHAR(2),
    DefaultValue VARCHAR(1024), UpperCaseFlag CHAR(1) DEFAULT 'N', CommentString VARCHAR(255), SPParameterType CHAR(1));

CREATE TABLE DBC.FunctionsV (
    DatabaseName VARCHAR(128) COLLATE NOCASE, FunctionName VARCHAR(128) COLLATE NOCASE,
    SpecificName VARCHAR(128) COLLATE NOCASE, FunctionId VARCHAR(12), NumParameters INTEGER, ParameterDataTypes VARCHAR(256),
    FunctionType CHAR(1), ExternalName VARCHAR(128), SrcFileLanguage CHAR(1), NoSQLDataAccess CHAR(1), ParameterStyle CHAR(1),
    DeterministicOpt CHAR(1), NullCall CHAR(1), ExecProtectionMode CHAR(1));
CREATE VIEW DBC.FunctionsVX AS SELECT * FROM FunctionsV;

-- One row per column of each foreign key.
CREATE TABLE DBC.All_RI_ChildrenV (
    IndexID INTEGER, IndexName VARCHAR(128), ChildDB VARCHAR(128) COLLATE NOCASE, ChildTable VARCHAR(128) COLLATE NOCASE,
    ChildKeyColumn VARCHAR(128), ParentDB VARCHAR(128) COLLATE NOCASE, ParentTable VARCHAR(128) COLLATE NOCASE,
    ParentKeyColumn VARCHAR(128));

-- One row per column of each index: IndexType 'P' primary, 'S' secondary; OrderedOrPartitioned 'H', 'V', 'P'.
CREATE TABLE DBC.IndicesV (
    DatabaseName VARCHAR(128) COLLATE NOCASE, TableName VARCHAR(128) COLLATE NOCASE, IndexNumber INTEGER,
    IndexType CHAR(1), UniqueFlag CHAR(1), IndexName VARCHAR(128), ColumnName VARCHAR(128) COLLATE NOCASE,
    ColumnPosition INTEGER, OrderedOrPartitioned CHAR(1) DEFAULT 'H');

CREATE TABLE DBC.dbcinfoV (InfoKey VARCHAR(30) COLLATE NOCASE, InfoData VARCHAR(16384));
INSERT INTO DBC.dbcinfoV VALUES ('VERSION', '16.20.53.07'), ('RELEASE', '16.20.53.07'), ('LANGUAGE SUPPORT MODE', 'Standard');
