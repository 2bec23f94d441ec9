/*
 * Checks how raw catalog codes become display text, including unknown and missing values. Type
 * codes and journal flags are tested by calling ConvertUtils directly on small hand-built
 * FastTables. Index flags are tested through the INDEXES node on a copied connection that has
 * extra index rows.
 */
using System;
using System.Linq;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using Quest.Toad.Teradata.Trl.Utils;
using Teradata.Client.Provider;
using Xunit;

namespace Quest.Toad.Teradata.Tests
{
    // The rules that columns, properties and indexes rest on: type codes, journal flags, index flags.
    public class ConvertRuleTests
    {
        /// <summary>
        /// DBNull.Value under a short name, so test rows look like catalog rows.
        /// </summary>
        private static readonly object Null = DBNull.Value;

        /// <summary>
        /// Builds an empty FastTable whose columns, all of type object, carry the given names, so
        /// rows of mixed values can be added.
        /// </summary>
        private static FastTable Table(params string[] columns)
        {
            FastTable table = new FastTable();
            foreach (string column in columns)
                table.Columns.Add(column, typeof(object));
            return table;
        }

        [Fact]
        public void ColumnTypeCodes_GetType()
        {
            FastTable table = Table("Type", "Max Length", "Char Type", "Decimal Total Digits", "Decimal Fractional Digits");
            // GetType reads the row's columns by these names; AddRow hands back the row it added.
            Func<object[], string> type = values => ConvertUtils.GetType(table.AddRow(values));
            Assert.Equal("CHAR(10)", type(new[] { "CF", 20, 2, Null, Null }));    // Unicode: two bytes a character
            Assert.Equal("VARCHAR(5)", type(new[] { "CV ", 10, 4, Null, Null })); // Graphic; codes come blank-padded
            Assert.Equal("CLOB(100)", type(new[] { "CO", 100, 1, Null, Null }));  // Latin: bytes are characters
            Assert.Equal("VARBYTE(8)", type(new[] { "BV", 8, Null, Null, Null }));
            // DECIMAL is built from the total and fractional digits, 12 and 2.
            Assert.Equal("DECIMAL ( 12, 2)", type(new[] { "D", 8, Null, 12, 2 }));
            Assert.Equal("TIMESTAMP (6)", type(new[] { "TS", 26, Null, Null, 6 }));
            // An unrecognised code yields Unknown Type.
            Assert.Equal("Unknown Type", type(new[] { "UT", 4, Null, Null, Null }));
        }

        [Fact]
        public void JournalFlagLetters_SplitIntoBeforeAndAfter()
        {
            FastTable table = Table("Name", "JournalFlag");
            foreach (string flag in new[] { "X?", "D" })
                table.AddRow("t", flag);
            // InsertJournalFlag adds the Before and After columns ahead of JournalFlag, and
            // SetJournalFlag then fills them row by row, so insertion has to come first.
            ConvertUtils.InsertJournalFlag(table);
            foreach (FastRow row in table.Rows)
                ConvertUtils.SetJournalFlag(row);
            Assert.Equal(new[] { "Name", "Before journal", "After journal", "JournalFlag" }, table.Columns.Select(c => c.Name));
            Assert.Equal(new[]
            {
                new object[] { "Unknown", "Unknown" },
                new object[] { "Dual journal", Null } // one letter: no after journal
            }, table.Rows.Select(r => new[] { r["Before journal"], r["After journal"] }));
            // A table without a JournalFlag column gets no new columns.
            FastTable plain = Table("Name");
            ConvertUtils.InsertJournalFlag(plain);
            Assert.Single(plain.Columns);
        }

        [Fact]
        public void IndexFlags_PartitionedAndUnknownBranches()
        {
            Connection conn = Plugin.ConnectToCopy();
            // Both rows use codes outside the known set: Q as the index kind, ? as the unique
            // flag, and P and Z as ordering codes. The test expects them at rows 1 and 2.
            conn.Query("INSERT INTO DBC.IndicesV VALUES ('Shop', 'Owners', 2, 'Q', '?', 'ByName', 'Name', 1, 'P'), "
                + "('Shop', 'Owners', 3, 'S', 'Y', 'ByCity', 'City', 1, 'Z')").Close();
            FastTable table = ((SqlTrl)Example.Program.Resolve(conn, "TABLE/Shop/Owners", "INDEXES")).FastTable;
            FastRow odd = table.Rows[1];
            Assert.Equal("Unknown - Q", odd["Primary or Secondary"]);
            Assert.Null(odd["Unique"]);
            Assert.Equal("Partitioned", odd["Ordered or Partitioned"]);
            Assert.Equal("Unknow type - Z", table.Rows[2]["Ordered or Partitioned"]);
            // For a table that does not exist, the query fails: the node keeps the TdException and
            // its table gets no columns.
            SqlTrl missing = (SqlTrl)Example.Program.Resolve(conn, "TABLE/Shop/Nope", "INDEXES");
            Assert.Empty(missing.FastTable.Columns); // nothing to derive: the error stays on the node
            Assert.IsType<TdException>(missing.Exception);
        }
    }
}
