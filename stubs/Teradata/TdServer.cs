// Stand-in for the Teradata database server: per data source (a SQL script) one in-memory SQLite database shared by all
// sessions, with the DBC catalog; statements SQLite lacks (HELP, SHOW, EXPLAIN, TOP) read that catalog.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Teradata.Client.Provider;

internal sealed class TdServer
{
    private const string Name = @"(?:""(?:[^""]|"""")+""|[\w$#]+)";
    private const string Show = @"WITH p (d, n, k) AS (SELECT ?, ?, ?) SELECT RequestText AS ""Request Text"" FROM (
        SELECT 0 AS LineNo, t.RequestText FROM DBC.TablesV t, p WHERE t.DatabaseName = p.d AND t.TableName = p.n
            AND t.TableKind = p.k AND (t.RequestTxtOverflow IS NULL OR t.RequestTxtOverflow <> 'R')
        UNION ALL SELECT x.LineNo, x.RequestText FROM DBC.TableTextV x, p
            WHERE x.DatabaseName = p.d AND x.TableName = p.n AND x.TableKind = p.k) ORDER BY LineNo";

    // Statement -> its query on the catalog, taking the database, the object's name (and its kind); no rows: no object.
    private static readonly Dictionary<string, string> help = new()
    {
        ["HELP INDEX"] = @"SELECT UniqueFlag AS ""Unique?"", IndexType AS ""Primary//or//Secondary?"",
            group_concat(ColumnName, ',') AS ""Column Names"", IndexNumber AS ""Index Id"", 0 AS ""Approximate Count"",
            IndexName AS ""Index Name"", OrderedOrPartitioned AS ""Ordered//or//Partitioned?"" FROM (SELECT * FROM DBC.IndicesV
            WHERE DatabaseName = ? AND TableName = ? ORDER BY IndexNumber, ColumnPosition) GROUP BY IndexNumber ORDER BY IndexNumber",
        ["HELP COLUMN * FROM"] = @"SELECT c.ColumnName AS ""Column Name"", c.ColumnType AS ""Type"",
            c.Nullable AS ""Nullable"", c.ColumnFormat AS ""Format"", c.ColumnLength AS ""Max Length"",
            c.DecimalTotalDigits AS ""Decimal Total Digits"", c.DecimalFractionalDigits AS ""Decimal Fractional Digits"",
            NULL AS ""Range Low"", NULL AS ""Range High"", c.UpperCaseFlag AS ""UpperCase"", t.TableKind AS ""Table/View?"",
            c.DefaultValue AS ""Default value"", c.CharType AS ""Char Type"", c.IdColType AS ""IdCol Type"", NULL AS ""UDT Name"",
            CASE WHEN i.p IS NULL THEN 'N' ELSE 'Y' END AS ""Indexed?"", i.u AS ""Unique?"", i.p AS ""Primary?"",
            c.ColumnTitle AS ""Title"", NULL AS ""Column Constraint""
            FROM DBC.ColumnsV c JOIN DBC.TablesV t ON t.DatabaseName = c.DatabaseName AND t.TableName = c.TableName
            LEFT JOIN (SELECT DatabaseName d, TableName n, ColumnName cn, max(UniqueFlag) u, min(IndexType) p
                FROM DBC.IndicesV GROUP BY 1, 2, 3) i ON i.d = c.DatabaseName AND i.n = c.TableName AND i.cn = c.ColumnName
            WHERE c.DatabaseName = ? AND c.TableName = ? ORDER BY c.ColumnId",
        ["HELP SPECIFIC FUNCTION"] = @"SELECT ColumnName AS ""Parameter Name"", ColumnType AS ""Type"", Nullable AS ""Nullable"",
            ColumnFormat AS ""Format"", ColumnLength AS ""Max Length"", DecimalTotalDigits AS ""Decimal Total Digits"",
            DecimalFractionalDigits AS ""Decimal Fractional Digits"", 'F' AS ""Table/View?"", CharType AS ""Char Type"",
            SPParameterType AS ""Parameter Type"", NULL AS ""UDT Name"", CommentString AS ""Comment""
            FROM DBC.ColumnsV WHERE DatabaseName = ? AND TableName = ? ORDER BY ColumnId",
        ["SHOW TABLE"] = Show, ["SHOW VIEW"] = Show, ["SHOW PROCEDURE"] = Show
    };

    private static readonly Dictionary<string, TdServer> servers = new();
    private static readonly Regex leading = new(@"^(?:\s+|--[^\n]*|/\*.*?\*/)*", RegexOptions.Singleline);
    private static readonly Regex part = new(Name);
    private static readonly Regex helpOrShow = Statement(@"(?<s>HELP\s+(?:INDEX|COLUMN\s+\*\s+FROM|SPECIFIC\s+FUNCTION)|"
        + @"SHOW\s+(?:TABLE|VIEW|PROCEDURE))\s+(?<o>" + Name + @"(?:\s*\.\s*" + Name + ")?)");
    private static readonly Regex explain = Statement(@"EXPLAIN\s+(?<s>.+)");
    private static readonly Regex top = Statement(@"SELECT\s+TOP\s+(?<n>\d+)\s+(?<s>.+)");

    private readonly SqliteConnection db = new("Data Source=:memory:");
    private readonly List<(string name, bool committed)> savepoints = new();

    private TdServer(string script)
    {
        db.Open();
        using (StreamReader catalog = new(typeof(TdServer).Assembly.GetManifestResourceStream("DbcCatalog.sql")))
        {
            try
            {
                string sql = "PRAGMA foreign_keys = ON; ATTACH ':memory:' AS DBC;\n" + catalog.ReadToEnd();
                Run(sql + "\n" + File.ReadAllText(script));
            }
            catch (TdException e)
            {
                db.Dispose();
                throw new TdException(Path.GetFileName(script) + ": " + e.Message, e);
            }
        }
    }

    internal static TdServer Get(string dataSource)
    {
        if (string.IsNullOrEmpty(dataSource))
        {
            throw new TdException("No Data Source: it names the SQL script that the stand-in server serves.");
        }
        string path = Path.GetFullPath(dataSource);
        lock (servers)
        {
            if (!servers.TryGetValue(path, out TdServer server))
            {
                server = File.Exists(path) ? new TdServer(path)
                    : throw new TdException(string.Format("Data Source '{0}' not found: no such SQL script.", dataSource));
                servers[path] = server;
            }
            return server;
        }
    }

    internal string FindDatabase(string name) =>
        string.IsNullOrEmpty(name) ? null : Scalar("SELECT DatabaseName FROM DBC.DatabasesV WHERE DatabaseName = ?", name) as string;

    internal void Run(string sql) => Query(out _, sql);

    internal void BeginTransaction(string name)
    {
        lock (db)
        {
            Run("SAVEPOINT " + name);
            savepoints.Add((name, false));
        }
    }

    // Savepoints nest, sessions' transactions may not: a committed one is released once those begun after it have ended.
    internal void EndTransaction(string name, bool commit)
    {
        lock (db)
        {
            int i = savepoints.FindIndex(savepoint => savepoint.name == name);
            if (i < 0)
            {
                return; // rolled back with an earlier transaction
            }
            if (commit)
            {
                savepoints[i] = (name, true);
            }
            else
            {
                // Rolling back removes this savepoint and every one begun after it, whichever
                // session began them, so later transactions of other sessions are undone too,
                // unlike Teradata, where one session's rollback leaves other sessions' work alone.
                // A commit only marks its entry; for example, with A then B begun and A committed,
                // A stays until B ends.
                Run("ROLLBACK TO " + name + "; RELEASE " + name);
                savepoints.RemoveRange(i, savepoints.Count - i);
            }
            for (i = savepoints.Count - 1; i >= 0 && savepoints[i].committed; i--)
            {
                Run("RELEASE " + savepoints[i].name);
                savepoints.RemoveAt(i);
            }
        }
    }

    internal List<DataTable> Execute(TdCommand command, out int affected)
    {
        affected = 0;
        string sql = Clean(command.CommandText);
        Match m;
        if ((m = helpOrShow.Match(sql)).Success)
        {
            string statement = Regex.Replace(m.Groups["s"].Value.ToUpperInvariant(), @"\s+", " ");
            string[] parts = part.Matches(m.Groups["o"].Value).Cast<Match>().Select(p => Unquote(p.Value)).ToArray();
            // The database, the object, and for SHOW its TableKind (the first letter of TABLE, VIEW, PROCEDURE).
            object[] arguments = { parts.Length == 2 ? parts[0] : command.Connection.Database, parts.Last(), statement.Substring(5, 1) };
            int count = statement.StartsWith("SHOW") ? 3 : 2;
            List<DataTable> result = Query(out _, help[statement], arguments.Take(count).ToArray());
            return result[0].Rows.Count > 0 ? result
                : throw new TdException(string.Format("Object '{0}.{1}' does not exist.", arguments));
        }
        if ((m = explain.Match(sql)).Success)
        {
            return new List<DataTable> { Explain(Translate(m.Groups["s"].Value), command.Arguments()) };
        }
        return Query(out affected, Translate(command.CommandText), command.Arguments());
    }

    internal DataTable SchemaTable(TdCommand command)
    {
        lock (db)
        {
            using SqliteCommand sqlite = Command(Translate(command.CommandText), command.Arguments());
            using SqliteDataReader reader = sqlite.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
            DataTable schema = reader.GetSchemaTable();
            foreach (DataRow row in schema.Rows)
            {
                // A Teradata database is an attached SQLite database: tables are named "Database"."Table".
                row["BaseSchemaName"] = row["BaseCatalogName"];
                row["BaseCatalogName"] = DBNull.Value;
            }
            return schema;
        }
    }

    private static Regex Statement(string pattern) =>
        new("^" + pattern + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    private static string Clean(string sql) => leading.Replace(sql ?? "", "").TrimEnd(' ', '\t', '\r', '\n', ';');

    private static string Unquote(string name) =>
        name.StartsWith("\"") ? name.Substring(1, name.Length - 2).Replace("\"\"", "\"") : name;

    private static string Translate(string sql)
    {
        Match m = top.Match(Clean(sql));
        return m.Success ? "SELECT " + m.Groups["s"].Value + "\nLIMIT " + m.Groups["n"].Value : sql;
    }

    private DataTable Explain(string sql, object[] arguments)
    {
        DataTable result = new();
        result.Columns.Add("Explanation", typeof(string));
        int step = 0;
        foreach (DataTable plan in Query(out _, "EXPLAIN QUERY PLAN " + sql, arguments))
        {
            foreach (DataRow row in plan.Rows)
            {
                // The plan text is built from SQLite's query plan, one numbered step per plan row
                // using its last column, then a fixed closing step and result line. This differs
                // from Teradata, whose EXPLAIN describes its own optimizer's AMP and spool steps
                // with estimates.
                result.Rows.Add(string.Format("  {0}) {1}, we {2}.", ++step, step == 1 ? "First" : "Next", row[plan.Columns.Count - 1]));
            }
        }
        result.Rows.Add(string.Format("  {0}) Finally, we send out an END TRANSACTION step to all AMPs involved in processing "
            + "the request.", ++step));
        result.Rows.Add(Regex.IsMatch(Clean(sql), @"^(SELECT|WITH)\b", RegexOptions.IgnoreCase)
            ? "  -> The contents of Spool 1 are sent back to the user as the result of statement 1."
            : "  -> No rows are returned to the user as the result of statement 1.");
        return result;
    }

    private object Scalar(string sql, params object[] arguments)
    {
        DataTable table = Query(out _, sql, arguments)[0];
        return table.Rows.Count > 0 ? table.Rows[0][0] : null;
    }

    private List<DataTable> Query(out int affected, string sql, params object[] arguments)
    {
        lock (db)
        {
            using SqliteCommand sqlite = Command(sql, arguments);
            try
            {
                List<DataTable> results = new();
                using SqliteDataReader reader = sqlite.ExecuteReader();
                do
                {
                    if (reader.FieldCount > 0)
                    {
                        results.Add(Load(reader));
                    }
                }
                while (reader.NextResult());
                affected = reader.RecordsAffected;
                return results;
            }
            catch (SqliteException e)
            {
                // SQLite's message follows a first line naming the error code.
                throw new TdException(e.Message.Substring(e.Message.IndexOf('\n') + 1).Trim(), e);
            }
            catch (FormatException e)
            {
                throw new TdException("A stored value does not fit its column's type: " + e.Message, e);
            }
        }
    }

    private SqliteCommand Command(string sql, object[] arguments)
    {
        SqliteCommand command = new(sql, db);
        foreach (object value in arguments)
        {
            command.Parameters.Add(new SqliteParameter
            {
                Value = value switch
                {
                    null => DBNull.Value,
                    DateTime d => d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.FFFFFFF",
                        CultureInfo.InvariantCulture),
                    TimeSpan t => t.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture),
                    _ => value
                }
            });
        }
        return command;
    }

    // Columns of tables keep their declared types; those of expressions follow their values (mixed numbers: decimal).
    private static DataTable Load(SqliteDataReader reader)
    {
        Type[] declared = Enumerable.Range(0, reader.FieldCount)
            .Select(i => reader.GetDataTypeName(i).Length == 0 ? null
                : reader.GetDataTypeName(i).Equals("INTEGER", StringComparison.OrdinalIgnoreCase) ? typeof(int) : reader.GetFieldType(i)).ToArray();
        List<object[]> rows = new();
        while (reader.Read())
        {
            object[] row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        DataTable table = new();
        for (int i = 0; i < declared.Length; i++)
        {
            Type type = declared[i];
            foreach (Type t in rows.Where(row => declared[i] == null && !(row[i] is DBNull)).Select(row => row[i].GetType()))
            {
                // With no declared type, the column type follows the non-null values in row order:
                // Int64 then Int64 stays Int64, Int64 then Double becomes decimal, and a number
                // mixed with text becomes string; a column holding only nulls ends as string.
                // Teradata instead gives every expression a fixed result type.
                type = type == null || type == t ? t : IsNumber(type) && IsNumber(t) ? typeof(decimal) : typeof(string);
            }
            string name = reader.GetName(i);
            for (int n = 2; table.Columns.Contains(name); n++)
            {
                name = reader.GetName(i) + n;
            }
            table.Columns.Add(name, type ?? typeof(string));
        }
        foreach (object[] row in rows)
        {
            for (int i = 0; i < row.Length; i++)
            {
                Type type = table.Columns[i].DataType;
                if (!(row[i] is DBNull) && row[i].GetType() != type)
                {
                    row[i] = Convert.ChangeType(row[i], type, CultureInfo.InvariantCulture);
                }
            }
            table.Rows.Add(row);
        }
        table.AcceptChanges();
        return table;
    }

    private static bool IsNumber(Type type) => Type.GetTypeCode(type) is >= TypeCode.SByte and <= TypeCode.Decimal;
}
