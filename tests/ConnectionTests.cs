/*
 * Exercises connection-level services of the plugin. These are name quoting and routing of
 * locations to node types, switching catalog views through a global setting, explain plans, bulk
 * import and saving edited rows, ODBC strings for each password mode, the query-builder dialect,
 * editor actions, error mapping, and the parser and type lists. Tests that change data use
 * Plugin.ConnectToCopy and read results back through Example.Program.Resolve on that same
 * connection. Rows builds the import input for them.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.XtraBars;
using Quest.FastData;
using Quest.Toad.ActionManagement;
using Quest.Toad.Db;
using Quest.Toad.Editor;
using Quest.Toad.Exceptions;
using Quest.Toad.Notification;
using Quest.Toad.Parser;
using Quest.Toad.Teradata.Settings;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Teradata.Client.Provider;
using Xunit;

namespace Quest.Toad.Teradata.Tests
{
    // Names and routing, catalog views, explain, import, edits, ODBC, query builder, editor actions, errors, parser.
    public class ConnectionTests
    {
        // Rows to import, in a FastTable shaped like the table's data (its column names and types).
        internal static FastTable Rows(Connection conn, string table, params object[][] rows)
        {
            // Columns are copied by name and type from the table's DATA node, so ImportData gets a
            // table laid out like the target. Each row's values must follow that column order.
            FastTable result = new FastTable();
            foreach (FastColumn column in ((SqlTrl)Example.Program.Resolve(conn, "TABLE/" + table, "DATA")).FastTable.Columns)
                result.Columns.Add(column.Name, column.DataType);
            foreach (object[] row in rows)
                result.AddRow(row);
            return result;
        }

        [Fact]
        public void SchemeQuotesNamesAndRoutesTrls()
        {
            Connection conn = Plugin.Connect();
            TrlScheme scheme = conn.Scheme;
            // Quoting doubles an embedded double quote, and a name already in double quotes is
            // left as it is. With false, the name becomes a string literal with its single quote
            // doubled.
            Assert.Equal("\"My\"\"Pets\"", scheme.Quote(conn, "My\"Pets", true));
            Assert.Equal("\"Pets\"", scheme.Quote(conn, "\"Pets\"", true));
            Assert.Equal("'O''Hara'", scheme.Quote(conn, "O'Hara", false));
            Assert.Equal("My\"Pets", scheme.Unquote(conn, "\"My\"\"Pets\"", true));
            // A name needs quoting when it has a space or is a reserved word in any case, as macro
            // and Select show.
            Assert.True(scheme.NeedsQuoteInSql(conn, "My Pets"), "space");
            Assert.True(scheme.NeedsQuoteInSql(conn, "macro"), "macro");
            Assert.True(scheme.NeedsQuoteInSql(conn, "Select"), "Select");
            Assert.False(scheme.NeedsQuoteInSql(conn, "Pets"));
            // Assert.IsType needs this exact node type for each location. STOREDPROC resolves to
            // ProcedureTrl, and INDEX gets a plain BaseTrl.
            var routes = new (string Trl, Type Node)[] { ("DATABASE", typeof(Trl.Database.DatabaseListTrl)),
                ("DATABASE/Shop", typeof(Trl.Database.DatabaseTrl)), ("TABLE/Shop", typeof(Trl.Tables.TableListTrl)),
                ("TABLE/Shop/Pets/COLUMNS", typeof(Trl.Tables.TableColumnListTrl)), ("TABLE/Shop/Pets/COLUMNS/Kind", typeof(Trl.Tables.ColumnTrl)),
                ("VIEW/Shop/Dogs/COLUMNS", typeof(Trl.Views.ViewColumnListTrl)), ("MACRO/Shop/AddOwner", typeof(Trl.Macros.MacroTrl)),
                ("PROCEDURE/Shop", typeof(Trl.Procedures.ProcedureListTrl)), ("STOREDPROC/Shop/CountPets", typeof(Trl.Procedures.ProcedureTrl)), ("FUNCTION/Shop/Twice_Int/Twice/Standard", typeof(Trl.Functions.FunctionTrl)),
                ("INDEX/Shop/PetsByKind", typeof(BaseTrl)) };
            foreach (var route in routes)
                Assert.IsType(route.Node, Plugin.Trl(route.Trl));
            // Quoted name parts are unquoted when the location is built, so it reads
            // TABLE/Shop/Pets.
            ITrl table = scheme.ImplementTrl("TABLE", "\"Shop\"", "\"Pets\"", null, null, conn);
            Assert.IsType<Trl.Tables.TableTrl>(table);
            Assert.Equal(conn.TypeTrlPath + "TABLE/Shop/Pets", table.Location);
            Assert.Equal("Database", scheme.ResolveDisplayName(conn, "SCHEMA"));
            Assert.Equal("VIEW", scheme.ResolveTrlName(conn, ToadObjectType.View));
        }

        [Fact]
        public void UseNonXViewSwitchesListsToVViews()
        {
            Connection conn = Plugin.Connect();
            // This is a Func so that the list nodes and their SQL are built anew after each change
            // to the setting.
            Func<SqlTrl[]> lists = () => new[] { "TABLE", "VIEW", "MACRO", "PROCEDURE", "FUNCTION" }
                .Select(type => (SqlTrl)Plugin.Trl(type + "/Shop")).ToArray();
            try
            {
                // UseNonXView is a shared singleton setting. The finally block turns it off again
                // so that later code sees the VX views.
                TeradataSettings.Instance.UseNonXView = true;
                foreach (SqlTrl list in lists())
                {
                    // With the setting on, list SQL reads DBC.TablesV or DBC.FunctionsV. Requiring
                    // whitespace after V keeps the VX names from matching.
                    Assert.Matches(@"DBC\.(Tables|Functions)V\s", list.Sql.String(conn));
                    Assert.NotEmpty(list.GetTrls());
                }
            }
            finally
            {
                TeradataSettings.Instance.UseNonXView = false;
            }
            Assert.All(lists(), list => Assert.Matches(@"DBC\.(Tables|Functions)VX\s", list.Sql.String(conn)));
        }

        [Fact]
        public void ExplainPlanPutsEachStepOnItsLine()
        {
            Connection conn = Plugin.Connect();
            // The plan comes back as one string of lines. StringSplitOptions.None keeps empty
            // entries, so a count of 3 also shows there is no trailing line break.
            string[] plan = conn.GenerateExplainPlan("SELECT * FROM Shop.Pets WHERE Id = 1", "Shop", null)
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(3, plan.Length);
            Assert.Equal("  1) First, we SEARCH Shop.Pets USING INTEGER PRIMARY KEY (rowid=?).", plan[0]);
            Assert.StartsWith("  2) Finally, we send out an END TRANSACTION step", plan[1]);
            Assert.Equal(" -> The contents of Spool 1 are sent back to the user as the result of statement 1.", plan[2]);
            // ExplainPlanDataSet holds the same plan with one line per row, each at its full text.
            DataTable rows = conn.ExplainPlanDataSet;
            Assert.Equal(3, rows.Rows.Count);
            Assert.Equal("  2) Finally, we send out an END TRANSACTION step to all AMPs involved in processing the request.", rows.Rows[1][0]);
        }

        [Fact]
        public void ImportDataBulkInsertsAFastTable()
        {
            Connection conn = Plugin.ConnectToCopy();
            // Dan's City is null, to check how a missing value is stored.
            FastTable table = Rows(conn, "Shop/Owners", new object[] { 3, "Cid", "Bergen" }, new object[] { 4, "Dan", null });
            Assert.Equal(2, conn.ImportData("Shop.Owners", table, null));
            FastTable owners = ((SqlTrl)Example.Program.Resolve(conn, "TABLE/Shop/Owners", "DATA")).FastTable;
            Assert.Equal(new object[] { "Ada", "Bob", "Cid", "Dan" }, owners.Rows.Select(r => r["Name"]).ToArray());
            Assert.Equal(DBNull.Value, owners.Rows[3]["City"]);
        }

        [Fact]
        public void SaveChangesWritesInsertsUpdatesAndDeletes()
        {
            Connection conn = Plugin.ConnectToCopy();
            // GetDataTable gives an editable DataTable of the Pets data, whose edits, deletions
            // and additions SaveChanges writes back.
            DataTable pets = ((SqlTrl)Example.Program.Resolve(conn, "TABLE/Shop/Pets", "DATA")).FastTable.GetDataTable(conn);
            pets.Rows[2]["Kind"] = "CAT";
            pets.Rows[1].Delete();
            pets.Rows.Add(4, 2, "EEL");
            // One modified, one deleted and one added row make 3 changes. Reading back shows the
            // second pet gone, the third pet now CAT and the new EEL last.
            Assert.Equal(3, conn.SaveChanges("Shop.Pets", pets));
            FastTable saved = ((SqlTrl)Example.Program.Resolve(conn, "TABLE/Shop/Pets", "DATA")).FastTable;
            Assert.Equal(new object[] { "DOG", "CAT", "EEL" }, saved.Rows.Select(r => r["Kind"]).ToArray());
            TdParameter parameter = Assert.IsType<TdParameter>(conn.CreateParameter("Decimal", null));
            parameter.TdType = TdType.Decimal;
            parameter.Precision = 12;
            parameter.Scale = 2;
            parameter.Value = 1.5m;
            // CloneParameter returns a distinct object with the same value. The type name and the
            // information string are then read from the clone.
            IDataParameter clone = conn.CloneParameter(parameter);
            Assert.NotSame(parameter, clone);
            Assert.Equal(1.5m, clone.Value);
            Assert.Equal("Decimal", conn.GetDataTypeName(clone));
            // The information string carries the precision 12 and scale 2 set above, ending with
            // the type name.
            Assert.Equal("0;12;2;Decimal", conn.GetOtherInformation(clone));
        }

        [Fact]
        public void OdbcStringForEachPasswordMode()
        {
            Connection conn = Plugin.Connect();
            // ODBCSYSINI is pointed at a fresh empty temp folder; the old value is kept so finally
            // can restore it.
            string previous = Environment.GetEnvironmentVariable("ODBCSYSINI");
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                Environment.SetEnvironmentVariable("ODBCSYSINI", folder);
                // With no driver list in that folder, the string cannot be built and an
                // InformationException names the driver.
                Assert.Contains("Teradata ODBC driver", Assert.Throws<InformationException>(() => conn.GetODBCString("Shop", IncludePasswordEnum.Omit)).Message);
                File.WriteAllText(Path.Combine(folder, "odbcinst.ini"), "[ODBC Drivers]\nTeradata=Installed\n\n[Teradata]\nDriver=/opt/tdodbc.so\n");
                // DBCName is the sample data source from Plugin.Data, and the password modes
                // differ only in the trailing Pwd part.
                string common = "Driver={Teradata};DBCName=" + Plugin.Data + ";Uid=dbc;RunInQuietMode=Yes;DefaultDatabase=Shop";
                Assert.Equal(common, conn.GetODBCString("Shop", IncludePasswordEnum.Omit));
                Assert.Equal(common + ";Pwd=dbc", conn.GetODBCString("Shop", IncludePasswordEnum.ClearText));
                Assert.Equal(common + ";Pwd=XXX", conn.GetODBCString("Shop", IncludePasswordEnum.MaskedPassword));
                // The credential form wraps the string in an Odbc template with a {0} slot for the
                // password, followed by the encrypted password after a comma.
                Assert.Equal("{{Odbc(\"" + common + ";Pwd={0};," + Encryption.Encrypt("dbc") + "\")}}",
                    conn.GetODBCString("Shop", IncludePasswordEnum.CredentialParameter));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ODBCSYSINI", previous);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void QueryBuilderDialect()
        {
            Connection conn = Plugin.Connect();
            QueryBuilder.SqlEngine engine = conn.Provider.SqlEngine;
            // Only the date part is formatted, in quotes; the time of day is dropped.
            Assert.Equal("'2024-03-05'", engine.FormatDateTime(conn, new DateTime(2024, 3, 5, 13, 14, 15)));
            ArrayList aggregates = engine.AggregateFunctions(conn, false);
            Assert.Contains("Stddev_Samp", aggregates.Cast<string>());
            Assert.DoesNotContain("Stddev", aggregates.Cast<string>());
            Assert.Equal("STDDEV_SAMP({0})", engine.AggregateFunctionDisplayToSql(conn, "Stddev_Samp"));
            Assert.Equal("AVG({0})", engine.AggregateFunctionDisplayToSql(conn, "Avg"));
            // A null display name maps to the bare {0} placeholder, while named aggregates map to
            // their SQL name around it.
            Assert.Equal("{0}", engine.AggregateFunctionDisplayToSql(conn, null));
            Assert.Contains("SUBSTRING($Fieldname$ FROM $StartPos$ FOR $Length$)", engine.ScalarFunctions(conn).Cast<string>());
            // The template keeps a parameter for the new table's name and wraps the given query in
            // CREATE TABLE AS ... WITH DATA.
            Assert.Equal("CREATE TABLE {{Unquote(:Table_Name)}} AS \n( SELECT * FROM Shop.Pets ) WITH DATA",
                engine.GetCreateTableAsStatement(conn, "SELECT * FROM Shop.Pets"));
        }

        [Fact]
        public void EditorActionsOpenSourceAndCreateTableSnippet()
        {
            BarItem source = new BarItem();
            ITrl procedure = Plugin.Trl("PROCEDURE/Shop/CountPets");
            // The UIActionEntry is not kept, and the handler receives only the bar item through
            // ItemClickEventArgs. The test therefore relies on the entry tying that item to the
            // procedure node.
            new UIActionEntry(source, new UIInvocationPoint(procedure));
            Doe.Actions.SendSourceToEditor(null, new ItemClickEventArgs(source));
            Assert.Equal(((ITrlSource)procedure).Source, SqlDocument.Last.Editor.Text); // ObjectDdl_SourcesAndScriptControl checks the DDL itself
            BarItem create = new BarItem();
            new UIActionEntry(create, new UIInvocationPoint(Plugin.Trl("TABLE/Shop")));
            Doe.Actions.CreateTable(null, new ItemClickEventArgs(create));
            string text = SqlDocument.Last.Editor.Text;
            Assert.Contains("Create Table DatabaseName.TableName (", text);
            Assert.Contains("COL1_Name Integer Primary Key Not Null,", text);
            // No $ sign may remain in the snippet text.
            Assert.DoesNotContain("$", text);
        }

        [Fact]
        public void TeradataErrorsBecomeDatabaseExceptions()
        {
            TdException error = Assert.Throws<TdException>(() => Plugin.Connect().Query("SELECT * FROM Shop.Cats"));
            // HandleException turns a TdException into a DatabaseException whose InnerException is
            // the original error.
            Exception handled = NotificationManager.HandleException(this, error);
            Assert.IsType<DatabaseException>(handled);
            Assert.Same(error, handled.InnerException);
            TargetInvocationException wrapped = new TargetInvocationException(error);
            // A TdException wrapped in a TargetInvocationException still becomes a
            // DatabaseException, but its inner exception is the wrapper itself.
            Assert.Same(wrapped, Assert.IsType<DatabaseException>(NotificationManager.HandleException(this, wrapped)).InnerException);
            InvalidOperationException other = new InvalidOperationException("not Teradata");
            // Any other exception comes back as the same object.
            Assert.Same(other, NotificationManager.HandleException(this, other));
        }

        [Fact]
        public void ParserAndColumnTypes()
        {
            Connection conn = Plugin.Connect();
            ParserShell parser = Assert.IsType<ParserShell>(conn.Parser);
            // The colon prefix matches the :Id style parameters in the sample macro.
            Assert.Equal(":", parser.ParameterPrefix);
            Assert.Equal(QP5.Language.Teradata, parser.Shell.Language);
            Assert.Equal(QP5.ParseInfoVersion.TeradataPE5_Prod, parser.Shell.ParseInfoVersion);
            Assert.Equal(new[] { "INTEGER", "BIGINT", "DECIMAL(10, 2)", "DATE", "TIME", "VARCHAR(50)" }, conn.GetAvailableColumnTypes());
            Assert.Equal("TIMESTAMP", conn.GetDateTimeDatatype());
            Assert.Equal(new[] { "VarChar", "Integer", "Decimal", "Date", "Time", "Timestamp", "Interval" }, conn.GetDataTypeNames());
        }
    }
}
