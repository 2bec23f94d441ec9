/*
 * Tests that the plug-in's object tree, reached by path through Plugin.Trl on the test data,
 * exposes macros, procedures and functions with parameter grids, property rows and creation
 * scripts, and that drop SQL quotes its names. Each test goes from a list node to its single
 * child, then to named children found by the end of their Location. It then reads whole grid
 * columns as arrays of cell values and compares them in row order.
 */
using System.Linq;
using Quest.FastData;
using Quest.Toad.Trl;
using Quest.Toad.Teradata.Trl.Tables;
using Xunit;

namespace Quest.Toad.Teradata.Tests
{
    // Macros, procedures, functions and drop SQL.
    public class ObjectTests
    {
        /// <summary>
        /// Matches a child by the last segment of its Location. The cast fails if the node is not a
        /// list, and Single throws when no child or more than one child ends with "/" plus that
        /// segment, so any change in tree shape fails the test loudly.
        /// </summary>
        private static ITrl Child(ITrl trl, string last)
        {
            return ((ITrlList)trl).GetTrls().Single(c => c.Location.EndsWith("/" + last));
        }

        /// <summary>
        /// Collects one named column across all rows, in row order, so a whole column can be
        /// compared to an expected array in one assertion.
        /// </summary>
        private static object[] Column(SqlTrl trl, string column)
        {
            return trl.FastTable.Rows.Select(r => r[column]).ToArray();
        }

        [Fact]
        public void MacroListGivesMacroWithParametersAndDdl()
        {
            // The schema's macro list must hold exactly one macro, or Single throws.
            ITrl macro = ((ITrlList)Plugin.Trl("MACRO/Shop")).GetTrls().Single();
            Assert.Equal("AddOwner", macro.Name);
            SqlTrl parameters = (SqlTrl)Child(macro, "PARAMS");
            Assert.Equal(new object[] { "Id", "Name" }, Column(parameters, "Name"));
            Assert.Equal(new object[] { "INTEGER", "VARCHAR(20)" }, Column(parameters, "Type"));
            Assert.Equal(new object[] { false, false }, Column(parameters, "Not Null"));
            Assert.Equal(new object[] { "", "Not Specific" }, Column(parameters, "Case Specific"));
            // The raw SPParameterType column stays in the grid but is hidden, while the readable
            // columns above carry the decoded values.
            Assert.True(parameters.FastTable.Columns["SPParameterType"].Hidden);
            Assert.Equal("CREATE MACRO Shop.AddOwner (Id INTEGER, Name VARCHAR(20)) AS (INSERT INTO Shop.Owners VALUES (:Id, :Name););",
                ((ITrlSource)Child(macro, "SCRIPT")).Source);
        }

        [Fact]
        public void ProcedureListGivesProcedureWithInOutParametersAndScript()
        {
            ITrl procedure = ((ITrlList)Plugin.Trl("PROCEDURE/Shop")).GetTrls().Single();
            Assert.Equal("CountPets", procedure.Name);
            SqlTrl parameters = (SqlTrl)Child(procedure, "PARAMS");
            Assert.Equal(new object[] { "OwnerId", "N" }, Column(parameters, "Name"));
            Assert.Equal(new object[] { "In", "Out" }, Column(parameters, "In_Out"));
            // The column is looked up by its name In_Out, while its caption shows "In/Out".
            Assert.Equal("In/Out", parameters.FastTable.Columns["In_Out"].Caption);
            // The OUT parameter's Type reads DECIMAL(12,2) although the script declares N INTEGER,
            // so the Type column is not taken from the script text.
            Assert.Equal(new object[] { "INTEGER", "DECIMAL(12,2)" }, Column(parameters, "Type"));
            Assert.Equal("CREATE PROCEDURE Shop.CountPets (IN OwnerId INTEGER, OUT N INTEGER) BEGIN SELECT COUNT(*) INTO :N FROM Shop.Pets; END;",
                ((ITrlSource)Child(procedure, "SCRIPT")).Source);
        }

        [Fact]
        public void FunctionListGivesFunctionWithPropertiesParametersAndScript()
        {
            ITrl function = ((ITrlList)Plugin.Trl("FUNCTION/Shop")).GetTrls().Single();
            // The display name puts the specific name in parentheses after the function name. The
            // Location below orders specific name, then name, then function type.
            Assert.Equal("Twice (Twice_Int)", function.Name);
            Assert.EndsWith("/FUNCTION/Shop/Twice_Int/Twice/Standard", function.Location);
            FastTable properties = ((SqlTrl)Child(function, "PROPERTIES")).FastTable;
            FastRow row = properties.Rows.Single();
            Assert.Equal("Standard", row["Function type"]);
            Assert.Equal("C", row["File language"]);
            Assert.Equal("No SQL in the external stored procedures", row["SQL data access"]);
            Assert.Equal("TD_GENERAL", row["Parameter style"]);
            Assert.Equal("Deterministic", row["Deterministic option"]);
            Assert.Equal("Return Null", row["Call with Null parameter"]);
            Assert.Equal("Protected mode", row["Execution protection mode"]);
            // The raw FunctionType and NumParameters columns are hidden, and the readable property
            // columns show decoded text instead.
            Assert.True(properties.Columns["FunctionType"].Hidden && properties.Columns["NumParameters"].Hidden);
            SqlTrl parameters = (SqlTrl)Child(function, "PARAMS");
            Assert.Equal(new object[] { "X", "RETURN0" }, Column(parameters, "Parameter Name"));
            Assert.Equal(new object[] { "INTEGER", "INTEGER" }, Column(parameters, "Type2"));
            Assert.Equal(new object[] { "In", "Result" }, Column(parameters, "In/Out"));
            // Index 1 of GetTrls is the RETURN0 row, in the same order as the grid rows, so an
            // unrecognised nullable flag yields AllowNulls true.
            Assert.True(((ColumnTrl)parameters.GetTrls()[1]).AllowNulls); // RETURN0's Nullable flag is neither Y nor N
            Assert.Equal("CREATE FUNCTION Shop.Twice (X INTEGER) RETURNS INTEGER LANGUAGE C EXTERNAL NAME 'twice';",
                ((ITrlSource)Child(function, "SCRIPT")).Source);
        }

        [Fact]
        public void DropSqlQuotesDatabaseAndObjectNames()
        {
            // GetDropSql is passed null here, and each name comes back wrapped in double quotes.
            Assert.Equal("DROP VIEW \"Shop\".\"Dogs\";", ((ITrlDrop)Plugin.Trl("VIEW/Shop/Dogs")).GetDropSql(null));
            Assert.Equal("DROP PROCEDURE \"Shop\".\"CountPets\";", ((ITrlDrop)Plugin.Trl("PROCEDURE/Shop/CountPets")).GetDropSql(null));
            // A function is dropped by its specific name Twice_Int, not by Twice, using DROP
            // SPECIFIC FUNCTION.
            Assert.Equal("DROP SPECIFIC FUNCTION \"Shop\".\"Twice_Int\";",
                ((ITrlDrop)((ITrlList)Plugin.Trl("FUNCTION/Shop")).GetTrls().Single()).GetDropSql(null));
            Assert.Equal("DROP TABLE \"Shop\".\"Pets\";", ((ITrlDrop)Plugin.Trl("TABLE/Shop/Pets")).GetDropSql(null));
            // Embedded quotes are doubled: database My"Db becomes "My""Db" and macro Add "x"
            // becomes "Add ""x""".
            Assert.Equal("DROP MACRO \"My\"\"Db\".\"Add \"\"x\"\"\";", ((ITrlDrop)Plugin.Trl("MACRO/My\"Db/Add \"x\"")).GetDropSql(null));
        }
    }
}
