// Stand-in for the Teradata .NET provider's TdConnection, over SQLite: a session on the stand-in server of its Data Source.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Teradata.Client.Provider;

public sealed class TdConnection : DbConnection
{
    internal readonly List<TdTransaction> Transactions = new();
    private string connectionString = "";
    private string database = "";
    private ConnectionState state = ConnectionState.Closed;

    public TdConnection(string connectionString)
    {
        ConnectionString = connectionString;
    }

    public override string ConnectionString
    {
        get => connectionString;
        set
        {
            if (state == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection string cannot change while the connection is open.");
            }
            connectionString = value ?? "";
            database = DefaultDatabase(new TdConnectionStringBuilder(connectionString));
        }
    }

    public override string Database => database;
    public override string DataSource => new TdConnectionStringBuilder(connectionString).DataSource;
    /// <summary>
    /// This stub always reports an empty server version, unlike the Teradata provider, which
    /// returns the version of the connected database server.
    /// </summary>
    public override string ServerVersion => "";
    public override ConnectionState State => state;
    internal TdServer Server { get; private set; }

    public override void Open()
    {
        if (state == ConnectionState.Open)
        {
            return;
        }
        TdConnectionStringBuilder builder = new(connectionString);
        Server = TdServer.Get(builder.DataSource);
        // The default database: the Database keyword (which must exist), else the user's own.
        string found = Server.FindDatabase(DefaultDatabase(builder));
        database = found ?? (builder.Database.Length == 0 ? builder.UserId
            : throw new TdException(string.Format("Database '{0}' does not exist.", builder.Database)));
        state = ConnectionState.Open;
    }

    public override void Close()
    {
        for (int i = Transactions.Count - 1; i >= 0; i--)
        {
            Transactions[i].Rollback();
        }
        state = ConnectionState.Closed;
    }

    public override void ChangeDatabase(string databaseName)
    {
        CheckOpen();
        database = Server.FindDatabase(databaseName)
            ?? throw new TdException(string.Format("Database '{0}' does not exist.", databaseName));
    }

    public new TdTransaction BeginTransaction() => (TdTransaction)BeginDbTransaction(IsolationLevel.Unspecified);

    public new TdCommand CreateCommand() => new(null, this);

    internal void CheckOpen()
    {
        if (state != ConnectionState.Open)
        {
            throw new InvalidOperationException("The connection is not open.");
        }
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
        CheckOpen();
        return new TdTransaction(this, isolationLevel);
    }

    protected override DbCommand CreateDbCommand() => CreateCommand();

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Close();
        }
        base.Dispose(disposing);
    }

    private static string DefaultDatabase(TdConnectionStringBuilder builder) =>
        builder.Database.Length > 0 ? builder.Database : builder.UserId;
}
