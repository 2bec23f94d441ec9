/*
 * Drives the plugin through the Plugin helper and checks each layer of the browser tree against a
 * fixed sample database. It covers the SQL registered at load, the connection and its connect
 * string, the object-type nodes, databases, tables with their columns, indexes, properties, data
 * and DDL, foreign keys and views. Each test asks Plugin for a node by location path, sometimes
 * with an extra segment such as COLUMNS or DATA. It then reads either the node's children or the
 * FastTable its query filled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Dov;
using Quest.Toad.Filter;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Dov;
using Quest.Toad.Teradata.Trl.Database;
using Quest.Toad.Teradata.Trl.Tables;
using Teradata.Client.Provider;
using Xunit;

namespace Quest.Toad.Teradata.Tests
{
    // Loading, connecting and browsing a database down to its tables and views.
    public class BrowseTests
    {
        /// <summary>
        /// PetsDdl is expected both as the table node's Source and as the text of its SCRIPT
        /// control; DogsDdl is expected as the view's Source and from its script node.
        /// </summary>
        private const string PetsDdl = "CREATE TABLE Shop.Pets (Id INTEGER, OwnerId INTEGER, Kind CHAR(3));";
        private const string DogsDdl = "CREATE VIEW Shop.Dogs AS SELECT Id, Kind FROM Pets;";

        [Fact]
        public void LoadPlugin_RunsEveryInitStep()
        {
            Connection conn = Plugin.Connect();
            // Each CommonSql entry renders its statement for the given connection, and a fixed
            // fragment of each is checked. A failure here means loading did not run the step that
            // registers that entry.
            Assert.StartsWith("SET SESSION DATABASE", CommonSql.ChangeCurrentDatabase.String(conn)); // explicit step
            Assert.Contains("DBC.DatabasesV", CommonSql.ListDatabases.String(conn));                 // [InitStep] classes
            Assert.Contains("TableKind = 'T'", CommonSql.ListTables.String(conn));
            Assert.Contains("TableKind = 'V'", CommonSql.ListViews.String(conn));
            Assert.StartsWith("SELECT TOP", CommonSql.SelectTableDataLimited.String(conn));
        }

        [Fact]
        public void Connect_DefaultDatabaseVersionAndConnectString()
        {
            Connection conn = Plugin.Connect();
            // The sample connection opens on Shop, so the default schema and the current schema of
            // the primary database connection agree.
            Assert.Equal("Shop", conn.DefaultSchema);
            Assert.Equal("Shop", conn.CurrentSchema(conn.Db(ConnectionType.Primary)));
            Assert.Equal("16.20.53.07", ((IConnection)conn).DatabaseVersion.ToString());
            // The mediator holds the password encrypted, and the connect string the provider
            // builds from it must carry the decrypted value, which the third expected entry
            // checks.
            TeradataConnectMediator mediator = new TeradataConnectMediator
            {
                HostName = "td1", UserName = "ann", Password = Encryption.Encrypt("pw"), Database = "Shop",
                SessionMode = SessionMode.Teradata, AccountString = "acct", DataEncryption = true
            };
            TdConnectionStringBuilder cs = new TdConnectionStringBuilder(new TeradataProvider().CreateConnection(mediator).ConnectString);
            Assert.Equal(new[] { "td1", "ann", "pw", "Shop", "Teradata", "acct", "" },
                new[] { cs.DataSource, cs.UserId, cs.Password, cs.Database, cs.SessionMode, cs.AccountString, cs.SessionCharacterSet });
            Assert.True(cs.DataEncryption);
            // The connection from Plugin.Connect uses the default session mode, which the connect
            // string leaves out, so the builder reads SessionMode back as empty.
            Assert.Equal("", new TdConnectionStringBuilder(conn.ConnectString).SessionMode); // Default mode is left out
        }

        [Fact]
        public void ObjectTypes_FromTypeTrl()
        {
            Connection conn = Plugin.Connect();
            // The three assertions compare whole sequences, so a reordered or extra type node
            // fails all of them.
            TrlCollection types = ((ITrlList)conn.TypeTrl).GetTrls();
            Assert.Equal(new[] { "Tables", "Views", "Macros", "Procedures", "Functions", "Databases" }, types.Select(t => t.Name));
            // Each type location is TypeTrlPath followed by the type keyword, and Substring strips
            // that prefix before the comparison.
            Assert.Equal(new[] { "TABLE", "VIEW", "MACRO", "PROCEDURE", "FUNCTION", "DATABASE" }, types.Select(t => t.Location.Substring(conn.TypeTrlPath.Length)));
            Assert.Equal(new[] { "TableListTrl", "ViewListTrl", "MacroListTrl", "ProcedureListTrl", "FunctionListTrl", "DatabaseListTrl" },
                types.Select(t => t.GetType().Name));
        }

        [Fact]
        public void Databases_ListAndDatabaseChildren()
        {
            Connection conn = Plugin.Connect();
            SqlTrl list = (SqlTrl)conn.SchemaTrl;
            Assert.Equal(new[] { "DBC", "Shop" }, list.FastTable.Rows.Select(r => r[0]));
            DatabaseTrl shop = Assert.IsType<DatabaseTrl>(list.GetTrls()[1]);
            Assert.Equal(conn.TypeTrlPath + "DATABASE/Shop", shop.Location);
            Assert.Equal("Database Shop", shop.Description);
            // A database node's first child is its DATABASEINFO node under its own location. The
            // other children are the type lists narrowed to that database, such as TABLE/Shop.
            Assert.Equal(new[] { "DATABASE/Shop/DATABASEINFO", "TABLE/Shop", "VIEW/Shop", "MACRO/Shop", "PROCEDURE/Shop", "FUNCTION/Shop" },
                shop.GetTrls().Select(t => t.Location.Substring(conn.TypeTrlPath.Length)));
            Assert.IsType<DatabaseInfoTrl>(shop.GetTrls()[0]);
        }

        [Fact]
        public void DatabaseProperties_JournalFlagSplit()
        {
            FastTable table = ((SqlTrl)Plugin.Trl("DATABASE/Shop", "DATABASEINFO")).FastTable;
            FastRow row = Assert.Single(table.Rows);
            Assert.Equal(new object[] { "Shop", "Fallback", "Database", "Pet shop" },
                new[] { row["Database name"], row["Protection type"], row["Kind"], row["Comment"] });
            // The single raw journal flag is split into two readable columns. For Shop it yields a
            // single before journal and a dual after journal.
            Assert.Equal("Single journal", row["Before journal"]);
            Assert.Equal("Dual journal", row["After journal"]);
            Assert.True(table.Columns["JournalFlag"].Hidden);
            // The derived journal columns are inserted directly after Protection type.
            Assert.Equal(table.Columns.IndexOf("Protection type") + 1, table.Columns.IndexOf("Before journal"));
        }

        [Fact]
        public void TablesOfDatabase_TableTrlsAndTheirNodes()
        {
            TrlCollection tables = ((ITrlList)Plugin.Trl("TABLE/Shop")).GetTrls();
            Assert.Equal(new[] { "Owners", "Pets" }, tables.Select(t => t.Name)); // the view Dogs is no table
            TableTrl pets = Assert.IsType<TableTrl>(tables[1]);
            Assert.Equal("Table Shop.Pets", pets.Description);
            // Every table node has the same five children. TrlParser splits each child location,
            // and Extra[0] is its first extra segment, such as COLUMNS.
            Assert.Equal(new[] { "COLUMNS", "INDEXES", "PROPERTIES", "DATA", "SCRIPT" }, pets.GetTrls().Select(t => new TrlParser(t.Location).Extra[0]));
            Assert.Equal(new[] { "TableColumnListTrl", "TableIndexesListTrl", "TablePropertiesTrl", "TableDataTrl", "TableScriptTrl" },
                pets.GetTrls().Select(t => t.GetType().Name));
        }

        [Fact]
        public void TableColumns_TypeNullabilityDefaultComment()
        {
            SqlTrl list = (SqlTrl)Plugin.Trl("TABLE/Shop/Owners", "COLUMNS");
            ColumnTrl[] columns = list.GetTrls().Cast<ColumnTrl>().ToArray();
            Assert.Equal(new[] { "Id", "Name", "City" }, columns.Select(c => c.Name));
            // Lengths are shown in characters, not bytes, so for the Unicode Name column 40 / 2
            // gives VARCHAR(20).
            Assert.Equal(new[] { "INTEGER", "VARCHAR(20)", "VARCHAR(20)" }, columns.Select(c => c.Datatype)); // Name: Unicode, 40 bytes
            Assert.Equal(new[] { false, false, true }, columns.Select(c => c.AllowNulls));
            // A column without a default yields an empty string, not null, while a default keeps
            // its quotes, as City's does.
            Assert.Equal(new object[] { "", "", "'Oslo'" }, columns.Select(c => c.DefaultValue));
            Assert.Equal(new[] { "Owner number", "", "Home" }, columns.Select(c => c.Comment));
            FastRow name = list.FastTable.Rows[1];
            Assert.Equal(new object[] { "UNICODE", "Specific", "" }, new[] { name["Character Set"], name["Case Specific"], name["Uppercase"] });
            Assert.True(list.FastTable.Columns["Nullable"].Hidden);
            // Show builds the grid, and GetRowTrl(2) maps the third grid row back to its column
            // node, which must be City with its default value.
            ColumnTrl selected = Assert.IsType<ColumnTrl>(((BaseGridViewControl)((ShowTrl)list).Show()).GetRowTrl(2)); // the grid's row node
            Assert.Equal(new object[] { "City", "'Oslo'" }, new object[] { selected.Name, selected.DefaultValue });
        }

        [Fact]
        public void TableIndexes_PrimarySecondaryUniqueOrdering()
        {
            FastTable table = ((SqlTrl)Plugin.Trl("TABLE/Shop/Pets", "INDEXES")).FastTable;
            // These columns are derived from the raw index rows and are read by name into one
            // array per index.
            string[] derived = { "Primary or Secondary", "Unique", "Ordered or Partitioned", "Column Names2", "Index Name" };
            // The first row is the unnamed unique primary index on Id. The second is the named
            // secondary index over two columns, which are listed in one comma-joined cell.
            Assert.Equal(new[]
            {
                new object[] { "Primary", true, "Hash-ordered", "Id", "" },
                new object[] { "Secondary", false, "Value-ordered", "Kind,OwnerId", "PetsByKind" }
            }, table.Rows.Select(r => derived.Select(c => r[c]).ToArray()));
            // The raw primary-or-secondary flag column is hidden, and the readable Primary or
            // Secondary column takes its place.
            Assert.True(table.Columns["Primary//or//Secondary?"].Hidden);
            Assert.Equal("ColumnName", table.Columns["Column Names2"].Caption);
        }

        [Fact]
        public void TableProperties_SizesAndJournalFlags()
        {
            FastTable table = ((SqlTrl)Plugin.Trl("TABLE/Shop/Owners", "PROPERTIES")).FastTable;
            FastRow row = Assert.Single(table.Rows);
            Assert.Equal(1m, Convert.ToDecimal(row["Curent size (Mb)"]));
            Assert.Equal(2m, Convert.ToDecimal(row["Peak size (Mb)"]));
            Assert.Equal(new object[] { "None", "Pet owners" }, new[] { row["Protection type"], row["Comment"] });
            Assert.Equal("No journal", row["Before journal"]);
            Assert.Equal("Local journal", row["After journal"]);
            Assert.True(table.Columns["JournalFlag"].Hidden);
        }

        [Fact]
        public void TableData_RowsTopCountFilterAndError()
        {
            TableDataTrl data = (TableDataTrl)Plugin.Trl("TABLE/Shop/Pets", "DATA");
            // After Show, the node's table holds all three Pets rows.
            Assert.IsType<TdTableDataViewControl>(data.Show());
            Assert.Equal(3, data.FastTable.Rows.Count);
            // ReadRows caps the rows fetched on Refresh. With 2, the table holds two rows while
            // RowCount still counts all three in the table.
            data.ReadRows = 2;
            data.Refresh();
            Assert.Equal(2, data.FastTable.Rows.Count);
            Assert.Equal(3, data.RowCount());
            // ReadRows of -1 lifts the cap, and the filter's SQL replaces the node's query. Both
            // the rows and RowCount then follow the filter: Ids 1 and 3, a count of 2.
            data.ReadRows = -1;
            data.Filter = new DataFilterInfo { Sql = "SELECT * FROM Shop.Pets WHERE Kind = 'DOG'" };
            data.Refresh();
            Assert.Equal(new long[] { 1, 3 }, data.FastTable.Rows.Select(r => Convert.ToInt64(r["Id"])));
            Assert.Equal(2, data.RowCount());
            // A failing filter query leaves Exception null. The error is shown in the grid
            // instead, as a single Message column whose first cell names the unknown table.
            data.Filter = new DataFilterInfo { Sql = "SELECT * FROM Shop.NoSuchTable" };
            data.Refresh();
            DataGridView grid = ((TdTableDataViewControl)data.Show()).Grid;
            Assert.Null(data.Exception);
            Assert.Equal("Message", grid.Columns[0].HeaderText);
            Assert.Contains("NoSuchTable", (string)grid.Rows[0].Cells[0].Value);
        }

        [Fact]
        public void ObjectDdl_SourcesAndScriptControl()
        {
            Func<string, string> source = location => ((ITrlSource)Plugin.Trl(location)).Source;
            Assert.Equal(PetsDdl, source("TABLE/Shop/Pets"));
            Assert.Equal(DogsDdl, source("VIEW/Shop/Dogs"));
            Assert.Equal("CREATE MACRO Shop.AddOwner (Id INTEGER, Name VARCHAR(20)) AS (INSERT INTO Shop.Owners VALUES (:Id, :Name););",
                source("MACRO/Shop/AddOwner"));
            Assert.Equal("CREATE PROCEDURE Shop.CountPets (IN OwnerId INTEGER, OUT N INTEGER) BEGIN SELECT COUNT(*) INTO :N FROM Shop.Pets; END;",
                source("PROCEDURE/Shop/CountPets"));
            Assert.Equal("CREATE FUNCTION Shop.Twice (X INTEGER) RETURNS INTEGER LANGUAGE C EXTERNAL NAME 'twice';",
                source("FUNCTION/Shop/Twice_Int"));
            // This part writes to the catalog, so it uses the copy connection and resolves the
            // SCRIPT node through Example.Program.Resolve on that same connection.
            Connection conn = Plugin.ConnectToCopy();
            ShowTrl script = (ShowTrl)Example.Program.Resolve(conn, "TABLE/Shop/Pets", "SCRIPT");
            Control shown = script.Show();
            Assert.Equal(PetsDdl, shown.Text);
            // Rewriting RequestText in DBC.TablesV changes the DDL the script node reads. The
            // query result is disposed at once because only the update matters.
            conn.Query("UPDATE DBC.TablesV SET RequestText = 'CREATE TABLE Shop.Pets (Id INTEGER);' WHERE TableName = 'Pets'").Dispose();
            script.Refresh(); // TeradataScriptControl reloads the text when the query is done again
            // The control checked here is the one obtained before the update, so Refresh must
            // change its Text in place.
            Assert.Equal("CREATE TABLE Shop.Pets (Id INTEGER);", shown.Text);
        }

        [Fact]
        public void ForeignKeys_ParentsAndChildren()
        {
            ITrlRelations pets = (ITrlRelations)Plugin.Trl("TABLE/Shop/Pets");
            ITrlRelations owners = (ITrlRelations)Plugin.Trl("TABLE/Shop/Owners");
            // There is one foreign key, seen from both ends: it is Pets' only parent and Owners'
            // only child, so a single loop checks both views of it.
            foreach (TrlRelation relation in new[] { Assert.Single(pets.GetParents()), Assert.Single(owners.GetChildren()) })
            {
                Assert.Equal("FK_Pets_Owners", relation.Name);
                // Table is the referenced side (Owners.Id) and RelatedTable is the referencing
                // side (Pets.OwnerId). Locations are compared by suffix only, past TypeTrlPath.
                Assert.EndsWith("/TABLE/Shop/Owners", relation.Table.Location);
                Assert.EndsWith("/TABLE/Shop/Owners/COLUMNS/Id", Assert.Single(relation.Columns).Location);
                Assert.EndsWith("/TABLE/Shop/Pets", relation.RelatedTable.Location);
                Assert.EndsWith("/TABLE/Shop/Pets/COLUMNS/OwnerId", Assert.Single(relation.RelatedColumns).Location);
            }
            Assert.Empty(pets.GetChildren());
            Assert.Empty(owners.GetParents());
        }

        [Fact]
        public void Views_ColumnsDataAndScript()
        {
            ITrl dogs = Assert.Single(((ITrlList)Plugin.Trl("VIEW/Shop")).GetTrls());
            Assert.Equal("View Shop.Dogs", dogs.Description);
            TrlCollection nodes = ((ITrlList)dogs).GetTrls();
            // The view's children come in a fixed order: columns, data, then script, read as
            // nodes[0] to nodes[2] below.
            SqlTrl columns = (SqlTrl)nodes[0];
            FastTable table = columns.FastTable;
            // Type2 is the readable type built from the hidden raw Type code; for Kind it gives
            // CHAR(3).
            Assert.Equal(new[] { "INTEGER", "CHAR(3)" }, table.Rows.Select(r => r["Type2"]));
            Assert.True(table.Columns["Type"].Hidden);
            FastRow kind = table.Rows[1];
            Assert.Equal(new object[] { "LATIN", null, "Not Specific", "Uppercase" }, // Kind's Nullable flag is neither Y nor N
                new[] { kind["Character Set"], kind["Not Null"], kind["Case Specific"], kind["Uppercase2"] });
            ColumnTrl[] columnNodes = columns.GetTrls().Cast<ColumnTrl>().ToArray();
            // Id's column node disallows nulls, while Kind, whose flag is neither Y nor N, is
            // reported as allowing them.
            Assert.Equal(new object[] { "Id", "INTEGER", false, true }, new object[] { columnNodes[0].Name, columnNodes[0].Datatype, columnNodes[0].AllowNulls, columnNodes[1].AllowNulls });
            Assert.Equal(2, ((SqlTrl)nodes[1]).FastTable.Rows.Count);
            Assert.Equal(DogsDdl, ((ITrlSource)nodes[2]).Source);
        }
    }
}
