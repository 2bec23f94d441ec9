// Stand-in for the Teradata .NET provider's TdTransaction: a SAVEPOINT on the stand-in server's shared SQLite connection.
using System;
using System.Data;
using System.Data.Common;
using System.Threading;

namespace Teradata.Client.Provider;

public sealed class TdTransaction : DbTransaction
{
    private static int counter;
    private readonly TdConnection connection;
    private readonly string name = "td_transaction_" + Interlocked.Increment(ref counter);
    private bool done;

    internal TdTransaction(TdConnection connection, IsolationLevel isolationLevel)
    {
        this.connection = connection;
        IsolationLevel = isolationLevel == IsolationLevel.Unspecified ? IsolationLevel.Serializable : isolationLevel;
        connection.Server.BeginTransaction(name);
        connection.Transactions.Add(this);
    }

    public new TdConnection Connection => done ? null : connection;
    public override IsolationLevel IsolationLevel { get; }
    protected override DbConnection DbConnection => Connection;

    public override void Commit() => End(true);

    public override void Rollback() => End(false);

    protected override void Dispose(bool disposing)
    {
        if (disposing && !done)
        {
            Rollback();
        }
        base.Dispose(disposing);
    }

    private void End(bool commit)
    {
        if (done)
        {
            throw new InvalidOperationException("The transaction has already been committed or rolled back.");
        }
        done = true;
        connection.Transactions.Remove(this);
        connection.Server.EndTransaction(name, commit);
    }
}
