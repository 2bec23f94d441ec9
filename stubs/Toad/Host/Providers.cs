// Stand-in for Toad's connection provider model (mediator, provider, capabilities), the query builder dialect and the QP5 parser shell.
using System;
using System.Collections;
using System.Linq;
using Quest.QP5;
using Quest.Toad.Db;
using Quest.Toad.ModelerDrawing.DrawingControls;
using Quest.Toad.QueryBuilder;
using Quest.Toad.Trl;

namespace Quest.Toad.ConnectionManager
{
    // The fields of a connection dialog; Password holds Encryption.Encrypt's text.
    public abstract class ConnectMediator
    {
        public string Database { get; set; }
        public string Password { get; set; }
        public abstract string ConnectString { get; }
    }
}

namespace Quest.Toad.ConnectionProvider
{
    public abstract class ConnectionProviderBase
    {
        public abstract string ConnectionType { get; }
        public abstract Connection CreateConnection(ConnectionManager.ConnectMediator mediator);
        public abstract TrlScheme Scheme { get; }
        public abstract SqlEngine SqlEngine { get; }
    }
}

namespace Quest.Toad.Plugin
{
    // What a connection type supports; nothing here reads the flags, so the stand-in keeps none.
    public class ConnectionCapabilities
    {
        public ConnectionCapabilities(bool remoteTest, bool recompile, bool schemaVersion, bool userSchema, bool schemaExtraction,
            bool connectionInformation, bool vssEditor, bool scriptWizards, bool queryBuilder, bool debugging, bool dataImport,
            bool explainPlan, bool defaultReadOnly)
        {
        }
    }
}

namespace Quest.Toad.ModelerDrawing.DrawingControls
{
    // A table on the query builder's diagram; Text is its qualified name (database.table).
    public class TableObject
    {
        public string Text { get; set; }
    }
}

namespace Quest.Toad.QueryBuilder
{
    // The generic (ANSI) SQL dialect of the query builder; connection types override what differs.
    [Serializable]
    public class SqlEngine
    {
        private static readonly string[] aggregates = { "Avg", "Count", "Max", "Min", "Sum", "Stddev" };
        private static readonly string[] stringAggregates = { "Count", "Max", "Min" };

        public virtual string FormatDateTime(IConnection connection, DateTime dateTime)
        {
            return string.Format("TIMESTAMP '{0}'", dateTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        public virtual ArrayList AggregateFunctions(IConnection connection, bool stringFunctions)
        {
            return new ArrayList(stringFunctions ? stringAggregates : aggregates);
        }

        // "AVG({0})" for "Avg"; null for an unknown function.
        public virtual string AggregateFunctionDisplayToSql(IConnection connection, string function)
        {
            if (function == null || !aggregates.Contains(function, StringComparer.OrdinalIgnoreCase))
                return null;
            return function.ToUpperInvariant() + "({0})";
        }

        public virtual ArrayList ScalarFunctions(IConnection connection)
        {
            return new ArrayList { "LOWER($Fieldname$)", "UPPER($Fieldname$)", "TRIM($Fieldname$)", "SUBSTRING($Fieldname$ FROM $StartPos$ FOR $Length$)" };
        }

        // Each part of the qualified name, quoted where the scheme needs it.
        public virtual string BuildTableName(TableObject table, ITrlScheme quotingScheme)
        {
            if (table == null || table.Text == null || quotingScheme == null)
                return table == null ? null : table.Text;
            return string.Join(".", table.Text.Split('.').Select(part =>
            {
                string name = quotingScheme.Unquote(null, part, true);
                return quotingScheme.NeedsQuoteInSql(null, name) ? quotingScheme.Quote(null, name, true) : name;
            }));
        }

        public virtual string GetCreateTableAsStatement(IConnection connection, string query) => null;

        public virtual bool IsCreateTableAsSupported(IConnection connection) => false;
    }
}

namespace Quest.QP5
{
    public enum Language
    {
        Teradata
    }

    public enum ParseInfoVersion
    {
        TeradataPE5_Prod
    }

    // The QP5 parser engine for one SQL language; Init must run first.
    public class Shell
    {
        private static bool initialized;

        public static void Init() => initialized = true;

        public Shell(Language language)
        {
            if (!initialized)
                throw new InvalidOperationException("Shell.Init() has not run.");
            Language = language;
        }

        public Language Language { get; }
        public ParseInfoVersion ParseInfoVersion { get; private set; }
        public string ParameterPrefix { get; set; }

        public void SetParseInfoVersion(ParseInfoVersion version) => ParseInfoVersion = version;
    }
}

namespace Quest.Toad.Parser
{
    public interface IParser
    {
        string ParameterPrefix { get; }
    }

    // The editor's parser over a QP5 shell.
    public class ParserShell : IParser
    {
        public ParserShell(Shell shell) => Shell = shell;

        public Shell Shell { get; }

        public string ParameterPrefix => Shell.ParameterPrefix;
    }
}
