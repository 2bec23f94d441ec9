/*
 * Checks lower-level rules: code-to-kind conversions in ConvertUtils, transaction behaviour by
 * session mode, rollback of a failed bulk import, and explain-plan input checks. Writing tests
 * each work on a private copy from Plugin.ConnectToCopy and read the results back through the
 * table's DATA node.
 */
using System;
using System.Data;
using System.Linq;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Exceptions;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Trl;
using Xunit;

namespace Quest.Toad.Teradata.Tests
{
    // The rules that functions, transactions, import and explain rest on: function and parameter codes, session-mode transactions, import rollback, explain input.
    public class RuleTests
    {
        /// <summary>
        /// Resolves the table's DATA grid on the given connection, so it reads that connection's
        /// own copy rather than the shared file.
        /// </summary>
        private static object[] Ids(Connection conn, string table)
        {
            return ((SqlTrl)Example.Program.Resolve(conn, "TABLE/" + table, "DATA")).FastTable.Rows.Select(r => r["Id"]).ToArray();
        }

        [Fact]
        public void FunctionKindsAndParameterDirections()
        {
            // Codes are trimmed before matching, so " F " maps to Standard. Note that S maps to
            // Ordered, and an unknown code or null maps to Unknown.
            Assert.Equal(new[] { "Aggregate", "CombinedAggregateOrdered", "Table", "Ordered", "Standard", "Unknown", "Unknown" },
                new[] { "A", "B", "R", "S", " F ", "X", null }.Select(k => ConvertUtils.GetFunctionType(k).ToString()));
            // Any procedure parameter code outside B, E, C and S falls back to Unknown.
            Assert.Equal(new[] { "In/Out", "Result Type", "Column", "Self", "Unknown" },
                new[] { "B", "E", "C", "S", "X" }.Select(ConvertUtils.GetParamTypeForProcedure));
            // " I" is trimmed to In. B is valid for procedures but gives Unknown for functions, as
            // does the empty string.
            Assert.Equal(new object[] { "In", "Unknown", "Unknown" },
                new[] { " I", "B", "" }.Select(ConvertUtils.GetParamTypeForFunction));
        }

        [Fact]
        public void SessionModeDecidesOnTransactions()
        {
            // In the default mode StartTransaction opens a real transaction on the primary
            // database. Commit keeps row 3 and rollback drops row 4, leaving Ids 1, 2, 3.
            Connection ansi = Plugin.ConnectToCopy();
            ansi.StartTransaction();
            Assert.NotNull(ansi.Transaction(ansi.Db(ConnectionType.Primary)));
            ansi.Query("INSERT INTO Shop.Owners (Id, Name) VALUES (3, 'Cid')").Close();
            ansi.Commit();
            ansi.StartTransaction();
            ansi.Query("INSERT INTO Shop.Owners (Id, Name) VALUES (4, 'Dan')").Close();
            ansi.Rollback();
            Assert.Equal(new object[] { 1, 2, 3 }, Ids(ansi, "Shop/Owners"));
            // A fresh copy starts without row 3. In Teradata mode no transaction object is made,
            // so Rollback does not undo the insert and Id 4 stays.
            Connection teradata = Plugin.ConnectToCopy(SessionMode.Teradata);
            teradata.StartTransaction();
            Assert.Null(teradata.Transaction(teradata.Db(ConnectionType.Primary)));
            teradata.Query("INSERT INTO Shop.Owners (Id, Name) VALUES (4, 'Dan')").Close();
            teradata.Rollback();
            Assert.Equal(new object[] { 1, 2, 4 }, Ids(teradata, "Shop/Owners"));
        }

        [Fact]
        public void FailedImportRollsBackItsRows()
        {
            Connection conn = Plugin.ConnectToCopy();
            // The new Id 5 is followed by a duplicate of the existing Id 1, so the second row
            // breaks the unique constraint.
            FastTable table = ConnectionTests.Rows(conn, "Shop/Owners", new object[] { 5, "Eve", null }, new object[] { 1, "Ada", null });
            DatabaseBulkException error = Assert.Throws<DatabaseBulkException>(() => conn.ImportData("Shop.Owners", table, null));
            Assert.Contains("Failed inserting from row #0 to #2", error.Message);
            Assert.Contains("UNIQUE constraint failed", error.Message);
            Assert.Same(table, error.Table);
            // Id 5 is gone afterwards, so the whole batch was rolled back, not only the failing
            // row.
            Assert.Equal(new object[] { 1, 2 }, Ids(conn, "Shop/Owners"));
        }

        [Fact]
        public void ExplainRejectsEmptySqlAndShowsServerErrors()
        {
            Connection conn = Plugin.Connect();
            // Null, empty and whitespace-only SQL all throw before any query reaches the server.
            foreach (string sql in new[] { null, "", " \r\n\t" })
                Assert.StartsWith("SQL statement was empty", Assert.Throws<Exception>(() => conn.GenerateExplainPlan(sql, "Shop", null)).Message);
            // A server error does not throw. Its text comes back as the plan result, and the
            // explain data set holds one row.
            Assert.Contains("no such table", conn.GenerateExplainPlan("SELECT * FROM Shop.Cats", "Shop", null));
            Assert.Equal(1, conn.ExplainPlanDataSet.Rows.Count);
        }
    }
}
