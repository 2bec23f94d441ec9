-- Sample data of the Teradata stand-in server (stubs/Teradata), served to the example as its Data Source.
-- The stand-in has already attached DBC with the empty catalog; this script adds the databases, their objects and
-- rows, and describes them in the DBC catalog (DatabasesV, TablesV, ColumnsV, ...) as Teradata would.

ATTACH ':memory:' AS Samples;
ATTACH ':memory:' AS Sales;

-- ---------------------------------------------------------------- objects and rows
CREATE TABLE Samples.Customers (
    Id INTEGER NOT NULL PRIMARY KEY,
    Name VARCHAR(50) NOT NULL,
    City VARCHAR(30) DEFAULT 'Berlin',
    Email VARCHAR(80),
    Since DATE);

CREATE TABLE Samples.Orders (
    Id INTEGER NOT NULL PRIMARY KEY,
    CustomerId INTEGER NOT NULL REFERENCES Customers (Id),
    OrderDate DATE NOT NULL,
    Amount DECIMAL(10,2),
    Status CHAR(1) DEFAULT 'N',
    CreatedAt TIMESTAMP);
CREATE INDEX Samples.OrdersByCustomer ON Orders (CustomerId);
CREATE INDEX Samples.OrdersByDate ON Orders (OrderDate);

CREATE VIEW Samples.BigOrders AS
    SELECT o.Id, c.Name AS Customer, o.OrderDate, o.Amount
    FROM Orders o JOIN Customers c ON c.Id = o.CustomerId
    WHERE o.Amount >= 100;

CREATE TABLE Sales.Regions (Code CHAR(2) NOT NULL PRIMARY KEY, Name VARCHAR(40));

INSERT INTO Samples.Customers VALUES
    (1, 'Anna Schmidt', 'Berlin', 'anna@example.com', '2021-03-14'),
    (2, 'Jean Dupont', 'Paris', 'jean@example.com', '2022-07-01'),
    (3, 'Maria Rossi', 'Rome', NULL, '2023-01-20');
INSERT INTO Samples.Orders VALUES
    (1, 1, '2024-01-15', 250.00, 'S', '2024-01-15 10:15:00'),
    (2, 1, '2024-02-03', 49.90, 'N', '2024-02-03 16:40:00'),
    (3, 2, '2024-02-10', 120.50, 'S', '2024-02-10 09:05:00'),
    (4, 3, '2024-03-05', 15.00, 'C', '2024-03-05 11:30:00');
INSERT INTO Sales.Regions VALUES ('DE', 'Germany'), ('FR', 'France'), ('IT', 'Italy');

-- ---------------------------------------------------------------- catalog: databases
INSERT INTO DBC.DatabasesV (DatabaseName, CreatorName, OwnerName, AccountName, ProtectionType, JournalFlag,
    PermSpace, SpoolSpace, TempSpace, CommentString, CreateTimeStamp, LastAlterName, LastAlterTimeStamp, DBKind,
    LastAccessTimeStamp) VALUES
    ('DBC', 'DBC', 'DBC', 'DBC', 'F', 'NN', 1073741824, 2147483648, 1073741824, 'The system database (data dictionary)',
        '2020-01-01 00:00:00', 'DBC', '2020-01-01 00:00:00', 'U', '2024-03-06 08:00:00'),
    ('Samples', 'DBC', 'DBC', 'DBC', 'F', 'NN', 104857600, 209715200, 52428800, 'Sample customers and their orders',
        '2024-01-10 09:00:00', 'DBC', '2024-01-12 14:30:00', 'D', '2024-03-06 08:15:00'),
    ('Sales', 'DBC', 'DBC', 'DBC', 'N', 'SD', 52428800, 104857600, 0, 'Sales reference data',
        '2024-01-10 09:05:00', 'DBC', '2024-01-10 09:05:00', 'D', '2024-02-20 17:45:00');

-- ---------------------------------------------------------------- catalog: objects and their DDL
INSERT INTO DBC.TablesV (DatabaseName, TableName, TableKind, Version, CommentString, CreatorName, ProtectionType,
    JournalFlag, RequestText, RequestTxtOverflow, CreateTimeStamp) VALUES
    ('Samples', 'Customers', 'T', 1, 'Customers of the shop', 'DBC', 'N', 'NN',
'CREATE SET TABLE Samples.Customers ,NO FALLBACK ,
     NO BEFORE JOURNAL,
     NO AFTER JOURNAL
     (
      Id INTEGER NOT NULL,
      Name VARCHAR(50) CHARACTER SET LATIN NOT CASESPECIFIC NOT NULL TITLE ''Customer name'',
      City VARCHAR(30) CHARACTER SET UNICODE NOT CASESPECIFIC DEFAULT ''Berlin'',
      Email VARCHAR(80) CHARACTER SET LATIN CASESPECIFIC,
      Since DATE FORMAT ''YYYY-MM-DD'')
UNIQUE PRIMARY INDEX ( Id );', NULL, '2024-01-10 09:10:00'),
    ('Samples', 'Orders', 'T', 2, 'Orders placed by customers', 'DBC', 'F', 'SD',
'CREATE SET TABLE Samples.Orders ,FALLBACK ,
     BEFORE JOURNAL,
     DUAL AFTER JOURNAL
     (
      Id INTEGER GENERATED ALWAYS AS IDENTITY NOT NULL,
      CustomerId INTEGER NOT NULL,
      OrderDate DATE FORMAT ''YYYY-MM-DD'' NOT NULL,
      Amount DECIMAL(10,2),
      Status CHAR(1) CHARACTER SET LATIN UPPERCASE NOT CASESPECIFIC DEFAULT ''N'',
      CreatedAt TIMESTAMP(0),
    CONSTRAINT FK_Orders_Customers FOREIGN KEY ( CustomerId ) REFERENCES Samples.Customers ( Id ))
UNIQUE PRIMARY INDEX ( Id )
INDEX OrdersByCustomer ( CustomerId )
INDEX OrdersByDate ( OrderDate ) ORDER BY VALUES ( OrderDate );', NULL, '2024-01-10 09:12:00'),
    ('Samples', 'BigOrders', 'V', 1, 'Orders of 100 or more', 'DBC', 'N', 'NN',
'CREATE VIEW Samples.BigOrders AS
    SELECT o.Id, c.Name AS Customer, o.OrderDate, o.Amount
    FROM Samples.Orders o JOIN Samples.Customers c ON c.Id = o.CustomerId
    WHERE o.Amount >= 100;', NULL, '2024-01-10 09:20:00'),
    ('Samples', 'NewCustomer', 'M', 1, 'Adds a customer', 'DBC', 'N', 'NN',
'CREATE MACRO Samples.NewCustomer (Id INTEGER, Name VARCHAR(50), City VARCHAR(30)) AS (
    INSERT INTO Samples.Customers (Id, Name, City, Since) VALUES (:Id, :Name, :City, CURRENT_DATE);
);', NULL, '2024-01-11 10:00:00'),
    ('Samples', 'CustomerTotal', 'P', 1, 'Total amount of a customer''s orders', 'DBC', 'N', 'NN',
'CREATE PROCEDURE Samples.CustomerTotal (IN CustId INTEGER, OUT Total DECIMAL(12,2))
BEGIN
', NULL, '2024-01-11 10:30:00'),
    ('Samples', 'NetAmount_Dec', 'F', 1, 'Amount less a discount rate', 'DBC', 'N', 'NN',
'CREATE FUNCTION Samples.NetAmount (Amount DECIMAL(10,2), Rate DECIMAL(5,2))
RETURNS DECIMAL(10,2)
SPECIFIC Samples.NetAmount_Dec
LANGUAGE C
NO SQL
PARAMETER STYLE TD_GENERAL
DETERMINISTIC
RETURNS NULL ON NULL INPUT
EXTERNAL NAME ''CS!netamount!netamount.c'';', NULL, '2024-01-12 14:30:00'),
    ('Sales', 'Regions', 'T', 1, 'Sales regions', 'DBC', 'N', 'NN',
'CREATE SET TABLE Sales.Regions ,NO FALLBACK
     (
      Code CHAR(2) CHARACTER SET LATIN NOT CASESPECIFIC NOT NULL,
      Name VARCHAR(40) CHARACTER SET LATIN NOT CASESPECIFIC)
UNIQUE PRIMARY INDEX ( Code );', NULL, '2024-01-10 09:06:00');

-- The procedure's DDL is too long for TablesV: it continues here, line by line.
INSERT INTO DBC.TableTextV (DatabaseName, TableName, TableKind, LineNo, RequestText) VALUES
    ('Samples', 'CustomerTotal', 'P', 1,
'  -- Sum of the customer''s orders; 0 when the customer has none.
  SELECT COALESCE(SUM(Amount), 0) INTO :Total
'),
    ('Samples', 'CustomerTotal', 'P', 2,
'  FROM Samples.Orders
  WHERE CustomerId = :CustId;
END;');

INSERT INTO DBC.TableSizeV (DatabaseName, TableName, CurrentPerm, PeakPerm) VALUES
    ('Samples', 'Customers', 1572864, 2097152),
    ('Samples', 'Orders', 3145728, 4194304),
    ('Sales', 'Regions', 262144, 262144);

-- ---------------------------------------------------------------- catalog: columns and parameters
INSERT INTO DBC.ColumnsV (DatabaseName, TableName, ColumnName, ColumnId, ColumnType, ColumnLength, DecimalTotalDigits,
    DecimalFractionalDigits, CharType, ColumnFormat, ColumnTitle, Nullable, IdColType, DefaultValue, UpperCaseFlag,
    CommentString, SPParameterType) VALUES
    ('Samples', 'Customers', 'Id', 1025, 'I', 4, NULL, NULL, NULL, '-(10)9', NULL, 'N', NULL, NULL, 'N', 'Customer number', NULL),
    ('Samples', 'Customers', 'Name', 1026, 'CV', 50, NULL, NULL, 1, 'X(50)', 'Customer name', 'N', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'Customers', 'City', 1027, 'CV', 60, NULL, NULL, 2, 'X(30)', NULL, 'Y', NULL, '''Berlin''', 'N', 'Home city', NULL),
    ('Samples', 'Customers', 'Email', 1028, 'CV', 80, NULL, NULL, 1, 'X(80)', NULL, 'Y', NULL, NULL, 'C', NULL, NULL),
    ('Samples', 'Customers', 'Since', 1029, 'DA', 4, NULL, NULL, NULL, 'YYYY-MM-DD', NULL, 'Y', NULL, NULL, 'N', 'Customer since', NULL),
    ('Samples', 'Orders', 'Id', 1025, 'I', 4, NULL, NULL, NULL, '-(10)9', NULL, 'N', 'GA', NULL, 'N', 'Order number', NULL),
    ('Samples', 'Orders', 'CustomerId', 1026, 'I', 4, NULL, NULL, NULL, '-(10)9', NULL, 'N', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'Orders', 'OrderDate', 1027, 'DA', 4, NULL, NULL, NULL, 'YYYY-MM-DD', NULL, 'N', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'Orders', 'Amount', 1028, 'D', 8, 10, 2, NULL, '--------.99', NULL, 'Y', NULL, NULL, 'N', 'Order total', NULL),
    ('Samples', 'Orders', 'Status', 1029, 'CF', 1, NULL, NULL, 1, 'X(1)', NULL, 'Y', NULL, '''N''', 'U', 'N new, S shipped, C cancelled', NULL),
    ('Samples', 'Orders', 'CreatedAt', 1030, 'TS', 19, NULL, 0, NULL, 'YYYY-MM-DDBHH:MI:SS', NULL, 'Y', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'BigOrders', 'Id', 1025, 'I', 4, NULL, NULL, NULL, '-(10)9', NULL, 'N', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'BigOrders', 'Customer', 1026, 'CV', 50, NULL, NULL, 1, 'X(50)', 'Customer name', 'N', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'BigOrders', 'OrderDate', 1027, 'DA', 4, NULL, NULL, NULL, 'YYYY-MM-DD', NULL, 'N', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'BigOrders', 'Amount', 1028, 'D', 8, 10, 2, NULL, '--------.99', NULL, 'Y', NULL, NULL, 'N', NULL, NULL),
    ('Samples', 'NewCustomer', 'Id', 1, 'I', 4, NULL, NULL, NULL, '-(10)9', NULL, 'Y', NULL, NULL, 'N', NULL, 'I'),
    ('Samples', 'NewCustomer', 'Name', 2, 'CV', 50, NULL, NULL, 1, 'X(50)', NULL, 'Y', NULL, NULL, 'N', NULL, 'I'),
    ('Samples', 'NewCustomer', 'City', 3, 'CV', 60, NULL, NULL, 2, 'X(30)', NULL, 'Y', NULL, '''Berlin''', 'N', NULL, 'I'),
    ('Samples', 'CustomerTotal', 'CustId', 1, 'I', 4, NULL, NULL, NULL, '-(10)9', NULL, 'Y', NULL, NULL, 'N', 'Customer number', 'I'),
    ('Samples', 'CustomerTotal', 'Total', 2, 'D', 8, 12, 2, NULL, '----------.99', NULL, 'Y', NULL, NULL, 'N', 'Sum of the orders', 'O'),
    ('Samples', 'NetAmount_Dec', 'Amount', 1, 'D', 8, 10, 2, NULL, '--------.99', NULL, 'Y', NULL, NULL, 'N', 'Gross amount', 'I'),
    ('Samples', 'NetAmount_Dec', 'Rate', 2, 'D', 4, 5, 2, NULL, '---.99', NULL, 'Y', NULL, NULL, 'N', 'Discount in percent', 'I'),
    ('Samples', 'NetAmount_Dec', 'RETURN0', 3, 'D', 8, 10, 2, NULL, '--------.99', NULL, 'Y', NULL, NULL, 'N', NULL, 'O'),
    ('Sales', 'Regions', 'Code', 1025, 'CF', 2, NULL, NULL, 1, 'X(2)', NULL, 'N', NULL, NULL, 'N', 'ISO country code', NULL),
    ('Sales', 'Regions', 'Name', 1026, 'CV', 40, NULL, NULL, 1, 'X(40)', NULL, 'Y', NULL, NULL, 'N', NULL, NULL);

-- ---------------------------------------------------------------- catalog: functions, indexes, foreign keys
INSERT INTO DBC.FunctionsV (DatabaseName, FunctionName, SpecificName, FunctionId, NumParameters, ParameterDataTypes,
    FunctionType, ExternalName, SrcFileLanguage, NoSQLDataAccess, ParameterStyle, DeterministicOpt, NullCall,
    ExecProtectionMode) VALUES
    ('Samples', 'NetAmount', 'NetAmount_Dec', '00000A0B0001', 2, 'D D ', 'F', 'netamount', 'C', 'Y', 'G', 'Y', 'N', 'P');

INSERT INTO DBC.IndicesV (DatabaseName, TableName, IndexNumber, IndexType, UniqueFlag, IndexName, ColumnName,
    ColumnPosition, OrderedOrPartitioned) VALUES
    ('Samples', 'Customers', 1, 'P', 'Y', NULL, 'Id', 1, 'H'),
    ('Samples', 'Orders', 1, 'P', 'Y', NULL, 'Id', 1, 'H'),
    ('Samples', 'Orders', 4, 'S', 'N', 'OrdersByCustomer', 'CustomerId', 1, 'H'),
    ('Samples', 'Orders', 8, 'S', 'N', 'OrdersByDate', 'OrderDate', 1, 'V'),
    ('Sales', 'Regions', 1, 'P', 'Y', NULL, 'Code', 1, 'H');

INSERT INTO DBC.All_RI_ChildrenV (IndexID, IndexName, ChildDB, ChildTable, ChildKeyColumn, ParentDB, ParentTable,
    ParentKeyColumn) VALUES
    (0, 'FK_Orders_Customers', 'Samples', 'Orders', 'CustomerId', 'Samples', 'Customers', 'Id');
