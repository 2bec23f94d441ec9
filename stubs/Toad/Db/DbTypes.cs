// Stand-in for Toad's Quest.Toad.Db support types: IConnection, SQL registry (Sql, CommonSql), DatabaseVersion, ToadDataAdapter, enums.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Quest.FastData;
using Quest.Toad.Trl;
using Quest.Toad.Util.Meta;

namespace Quest.Toad.Db
{
    public interface IConnection
    {
        string ConnectionType { get; }
        ITrl TypeTrl { get; }
        DatabaseVersion DatabaseVersion { get; }
        IDbConnection Db(ConnectionType type);
        void Release(IDbConnection connection);
        ToadDataAdapter Adapter(IDbConnection connection, string sql, params object[] parameters);
    }

    public enum ConnectionType
    {
        Primary
    }

    public enum IncludePasswordEnum
    {
        Omit,
        ClearText,
        MaskedPassword,
        CredentialParameter
    }

    public enum ToadObjectType
    {
        Database,
        Schema,
        Table,
        View,
        Index,
        Function,
        StoredProc,
        Trigger,
        User,
        Host,
        Session,
        Variable,
        Status
    }

    // A server version such as "6.0" or "16.20.12.01".
    public sealed class DatabaseVersion : IComparable<DatabaseVersion>
    {
        private readonly Version version;
        private readonly string text;

        public DatabaseVersion(string version)
        {
            text = version ?? string.Empty;
            string number = Regex.Match(text, @"\d+(\.\d+){0,3}").Value;
            this.version = number.Contains(".") ? new Version(number) : new Version(number.Length > 0 ? int.Parse(number) : 0, 0);
        }

        public int CompareTo(DatabaseVersion other) => other == null ? 1 : version.CompareTo(other.version);

        public override string ToString() => text;
    }

    // A named SQL text with one variant per connection type and server version.
    public class Sql
    {
        private readonly List<Tuple<string, DatabaseVersion, string>> texts = new List<Tuple<string, DatabaseVersion, string>>();

        public Sql(Type owner, string name, string description)
        {
            Name = name;
        }

        public Sql(Type owner, string name, string description, string text, string connectionType, string version)
            : this(owner, name, description)
        {
            Add(text, connectionType, version);
        }

        public string Name { get; }

        // Used when no text is registered for the connection's type.
        public string DefaultText { get; set; }

        public void Add(string text, string connectionType, string version)
        {
            var dbVersion = new DatabaseVersion(version);
            lock (texts)
            {
                texts.RemoveAll(t => string.Equals(t.Item1, connectionType, StringComparison.OrdinalIgnoreCase) && t.Item2.CompareTo(dbVersion) == 0);
                texts.Add(Tuple.Create(connectionType, dbVersion, text));
            }
        }

        public string String(IConnection conn)
        {
            List<Tuple<string, DatabaseVersion, string>> candidates;
            lock (texts)
            {
                candidates = texts.Where(t => string.Equals(t.Item1, conn.ConnectionType, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(t => t.Item2).ToList();
            }
            if (candidates.Count == 0)
            {
                if (DefaultText != null)
                    return DefaultText;
                throw new InvalidOperationException(string.Format("SQL '{0}' has no text for {1}.", Name, conn.ConnectionType));
            }
            if (candidates.Count == 1)
                return candidates[0].Item3;

            DatabaseVersion server = conn.DatabaseVersion;
            var fitting = candidates.LastOrDefault(t => server != null && t.Item2.CompareTo(server) <= 0);
            return (fitting ?? candidates[0]).Item3;
        }
    }

    // SQL texts shared by all connection types; each plug-in registers its own variants.
    public static class CommonSql
    {
        public static readonly Sql ChangeCurrentDatabase = new Sql(typeof(CommonSql), "ChangeCurrentDatabase", null);
        public static readonly Sql ColumnHistogramTop = new Sql(typeof(CommonSql), "ColumnHistogramTop", null);
        public static readonly Sql ColumnHistogramBottom = new Sql(typeof(CommonSql), "ColumnHistogramBottom", null);
        public static readonly Sql ListTables = new Sql(typeof(CommonSql), "ListTables", null);
        public static readonly Sql ListViews = new Sql(typeof(CommonSql), "ListViews", null);
        public static readonly Sql ListDatabases = new Sql(typeof(CommonSql), "ListDatabases", null);
        public static readonly Sql TruncateTable = new Sql(typeof(CommonSql), "TruncateTable", null);
        public static readonly Sql SelectTableData = new Sql(typeof(CommonSql), "SelectTableData", null);
        public static readonly Sql SelectTableDataLimited = new Sql(typeof(CommonSql), "SelectTableDataLimited", null);
        public static readonly Sql TableRowCount = new Sql(typeof(CommonSql), "TableRowCount", null);
        public static readonly Sql QueryRowCount = new Sql(typeof(CommonSql), "QueryRowCount", null)
        {
            DefaultText = "SELECT COUNT(*) FROM ({0}) t"
        };
    }

    // Runs a prepared command of a Connection and reads its result into a FastTable.
    public class ToadDataAdapter
    {
        public ToadDataAdapter(Connection owner, IDbCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public IDbCommand SelectCommand { get; set; }
        public string OriginalSql { get; set; }
        public bool SpoolResults { get; set; }
        // Reads every row; returns the number of rows read.
        public int Fill(FastTable table)
        {
            using (IDataReader reader = SelectCommand.ExecuteReader())
            {
                if (table.Columns.Count == 0)
                {
                    foreach (FastColumn column in ResultSetMeta.ReadColumns(reader))
                        table.Columns.Add(column);
                }
                int count = 0;
                table.BeginLoadData();
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.AddRow(values);
                    count++;
                }
                table.EndLoadData();
                return count;
            }
        }
    }
}
