-- Test data of the Teradata stand-in server: one database Shop with every kind of object the plug-in browses.
ATTACH ':memory:' AS Shop;
CREATE TABLE Shop.Owners (Id INTEGER NOT NULL PRIMARY KEY, Name VARCHAR(20) NOT NULL, City VARCHAR(20) DEFAULT 'Oslo');
CREATE TABLE Shop.Pets (Id INTEGER NOT NULL PRIMARY KEY, OwnerId INTEGER NOT NULL REFERENCES Owners (Id), Kind CHAR(3));
CREATE VIEW Shop.Dogs AS SELECT Id, Kind FROM Pets WHERE Kind = 'DOG';
INSERT INTO Shop.Owners VALUES (1, 'Ada', 'Oslo'), (2, 'Bob', 'Rome');
INSERT INTO Shop.Pets VALUES (1, 1, 'DOG'), (2, 1, 'CAT'), (3, 2, 'DOG');

INSERT INTO DBC.DatabasesV (DatabaseName, CreatorName, OwnerName, ProtectionType, JournalFlag, CommentString, DBKind) VALUES
    ('DBC', 'DBC', 'DBC', 'F', 'NN', 'Dictionary', 'U'), ('Shop', 'DBC', 'DBC', 'F', 'SD', 'Pet shop', 'D');
INSERT INTO DBC.TablesV (DatabaseName, TableName, TableKind, CommentString, ProtectionType, JournalFlag, RequestText) VALUES
    ('Shop', 'Owners', 'T', 'Pet owners', 'N', 'NL', 'CREATE TABLE Shop.Owners (Id INTEGER, Name VARCHAR(20));'),
    ('Shop', 'Pets', 'T', 'Pets', 'F', 'SD', 'CREATE TABLE Shop.Pets (Id INTEGER, OwnerId INTEGER, Kind CHAR(3));'),
    ('Shop', 'Dogs', 'V', NULL, 'N', 'NN', 'CREATE VIEW Shop.Dogs AS SELECT Id, Kind FROM Pets;'),
    ('Shop', 'AddOwner', 'M', NULL, 'N', 'NN', 'CREATE MACRO Shop.AddOwner (Id INTEGER, Name VARCHAR(20)) AS '),
    ('Shop', 'CountPets', 'P', NULL, 'N', 'NN', 'CREATE PROCEDURE Shop.CountPets (IN OwnerId INTEGER, OUT N INTEGER) '),
    ('Shop', 'Twice_Int', 'F', NULL, 'N', 'NN', 'CREATE FUNCTION Shop.Twice (X INTEGER) RETURNS INTEGER ');
INSERT INTO DBC.TableTextV (DatabaseName, TableName, TableKind, LineNo, RequestText) VALUES
    ('Shop', 'AddOwner', 'M', 1, '(INSERT INTO Shop.Owners VALUES (:Id, :Name););'),
    ('Shop', 'CountPets', 'P', 1, 'BEGIN SELECT COUNT(*) INTO :N FROM Shop.Pets; END;'),
    ('Shop', 'Twice_Int', 'F', 1, 'LANGUAGE C EXTERNAL NAME ''twice'';');
INSERT INTO DBC.TableSizeV VALUES (0, 'Shop', 'Owners', 524288, 1048576), (1, 'Shop', 'Owners', 524288, 1048576), (0, 'Shop', 'Pets', 2097152, 2097152);
INSERT INTO DBC.ColumnsV (DatabaseName, TableName, ColumnName, ColumnId, ColumnType, ColumnLength, CharType, ColumnFormat,
    Nullable, DefaultValue, UpperCaseFlag, CommentString, SPParameterType, DecimalTotalDigits, DecimalFractionalDigits) VALUES
    ('Shop', 'Owners', 'Id', 1, 'I', 4, NULL, '-(10)9', 'N', NULL, 'N', 'Owner number', NULL, NULL, NULL),
    ('Shop', 'Owners', 'Name', 2, 'CV', 40, 2, 'X(20)', 'N', NULL, 'C', NULL, NULL, NULL, NULL),
    ('Shop', 'Owners', 'City', 3, 'CV', 20, 1, 'X(20)', 'U', '''Oslo''', 'U', 'Home', NULL, NULL, NULL),
    ('Shop', 'Pets', 'Id', 1, 'I', 4, NULL, '-(10)9', 'N', NULL, 'N', NULL, NULL, NULL, NULL),
    ('Shop', 'Pets', 'OwnerId', 2, 'I', 4, NULL, '-(10)9', 'N', NULL, 'N', NULL, NULL, NULL, NULL),
    ('Shop', 'Pets', 'Kind', 3, 'CF', 3, 1, 'X(3)', 'Y', NULL, 'B', NULL, NULL, NULL, NULL),
    ('Shop', 'Dogs', 'Id', 1, 'I', 4, NULL, '-(10)9', 'N', NULL, 'N', NULL, NULL, NULL, NULL),
    ('Shop', 'Dogs', 'Kind', 2, 'CF', 3, 1, 'X(3)', 'U', NULL, 'U', NULL, NULL, NULL, NULL),
    ('Shop', 'AddOwner', 'Id', 1, 'I', 4, NULL, '-(10)9', 'Y', NULL, 'N', NULL, 'I', NULL, NULL),
    ('Shop', 'AddOwner', 'Name', 2, 'CV', 20, 1, 'X(20)', 'Y', NULL, 'N', NULL, 'I', NULL, NULL),
    ('Shop', 'CountPets', 'OwnerId', 1, 'I', 4, NULL, '-(10)9', 'Y', NULL, 'N', NULL, 'I', NULL, NULL),
    ('Shop', 'CountPets', 'N', 2, 'D', 8, NULL, '-(10)9', 'Y', NULL, 'N', 'Count', 'O', 12, 2),
    ('Shop', 'Twice_Int', 'X', 1, 'I', 4, NULL, '-(10)9', 'Y', NULL, 'N', 'Input', 'I', NULL, NULL),
    ('Shop', 'Twice_Int', 'RETURN0', 2, 'I', 4, NULL, '-(10)9', 'U', NULL, 'N', NULL, 'O', NULL, NULL);
INSERT INTO DBC.FunctionsV VALUES ('Shop', 'Twice', 'Twice_Int', '0001', 1, 'I', 'F', 'twice', 'C', 'Y', 'G', 'Y', 'N', 'P');
INSERT INTO DBC.IndicesV VALUES ('Shop', 'Owners', 1, 'P', 'Y', NULL, 'Id', 1, 'H'), ('Shop', 'Pets', 1, 'P', 'Y', NULL, 'Id', 1, 'H'),
    ('Shop', 'Pets', 4, 'S', 'N', 'PetsByKind', 'Kind', 1, 'V'), ('Shop', 'Pets', 4, 'S', 'N', 'PetsByKind', 'OwnerId', 2, 'V');
INSERT INTO DBC.All_RI_ChildrenV VALUES (0, 'FK_Pets_Owners', 'Shop', 'Pets', 'OwnerId', 'Shop', 'Owners', 'Id');
