// Stand-in for the Teradata .NET provider's TdCommand: runs its SQL on the stand-in server; results are read from memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Teradata.Client.Provider;

public sealed class TdCommand : DbCommand
{
    public TdCommand(string commandText, TdConnection connection)
    {
        CommandText = commandText;
        Connection = connection;
    }

    public override string CommandText { get; set; }
    public override int CommandTimeout { get; set; } = 30;
    public override CommandType CommandType { get; set; } = CommandType.Text;
    public override bool DesignTimeVisible { get; set; }
    public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;
    public new TdConnection Connection { get; set; }
    public new TdParameterCollection Parameters { get; } = new();
    public new TdTransaction Transaction { get; set; }
    protected override DbConnection DbConnection { get => Connection; set => Connection = (TdConnection)value; }
    protected override DbParameterCollection DbParameterCollection => Parameters;
    protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (TdTransaction)value; }

    public new TdParameter CreateParameter() => new();

    /// <summary>
    /// Prepare and Cancel do nothing here, whereas the provider's TdCommand prepares the statement
    /// on the database and aborts a running request.
    /// </summary>
    public override void Prepare()
    {
    }

    public override void Cancel()
    {
    }

    public override int ExecuteNonQuery()
    {
        Execute(out int affected);
        return affected;
    }

    public override object ExecuteScalar()
    {
        List<DataTable> results = Execute(out _);
        return results.Count > 0 && results[0].Rows.Count > 0 ? results[0].Rows[0][0] : null;
    }

    internal object[] Arguments() => Parameters.Cast<TdParameter>().Select(p => p.Value).ToArray();

    /// <summary>
    /// behavior is ignored here, unlike in the provider, so CommandBehavior.CloseConnection leaves
    /// the connection open when the reader closes.
    /// </summary>
    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
        List<DataTable> results = Execute(out _);
        return new DataTableReader(results.Count > 0 ? results.ToArray() : new[] { new DataTable() });
    }

    protected override DbParameter CreateDbParameter() => CreateParameter();

    private List<DataTable> Execute(out int affected)
    {
        (Connection ?? throw new InvalidOperationException("The command has no connection.")).CheckOpen();
        return Connection.Server.Execute(this, out affected);
    }
}
