// Stand-in for the Teradata .NET provider's TdDataAdapter (batched updates are sent to the stand-in server row by row).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Teradata.Client.Provider;

public sealed class TdDataAdapter : DbDataAdapter
{
    private List<TdCommand> batch;
    private List<int> affected;
    private int updateBatchSize = 1;

    public event EventHandler<RowUpdatingEventArgs> RowUpdating;

    public new TdCommand SelectCommand { get => (TdCommand)base.SelectCommand; set => base.SelectCommand = value; }

    public override int UpdateBatchSize
    {
        get => updateBatchSize;
        set => updateBatchSize = value >= 0 ? value : throw new ArgumentOutOfRangeException(nameof(value));
    }

    protected override void OnRowUpdating(RowUpdatingEventArgs value) => RowUpdating?.Invoke(this, value);

    protected override void InitializeBatching() => batch = new List<TdCommand>();

    protected override int AddToBatch(IDbCommand command)
    {
        TdCommand source = (TdCommand)command;
        TdCommand copy = new(source.CommandText, source.Connection) { Transaction = source.Transaction };
        foreach (TdParameter parameter in source.Parameters)
        {
            copy.Parameters.Add(new TdParameter { TdType = parameter.TdType, Value = parameter.Value });
        }
        batch.Add(copy);
        return batch.Count - 1;
    }

    /// <summary>
    /// Runs each batched command on its own, whereas the provider sends a batch together.
    /// </summary>
    protected override int ExecuteBatch()
    {
        affected = new List<int>();
        foreach (TdCommand command in batch)
        {
            affected.Add(command.ExecuteNonQuery()); // when one fails, those before it stay counted
        }
        return affected.Sum();
    }

    // The adapter asks after a failed batch too: the commands from the failed one on were not executed.
    protected override bool GetBatchedRecordsAffected(int commandIdentifier, out int recordsAffected, out Exception error)
    {
        bool executed = commandIdentifier < affected.Count;
        recordsAffected = executed ? affected[commandIdentifier] : 0;
        error = null;
        return executed;
    }

    protected override IDataParameter GetBatchedParameter(int commandIdentifier, int parameterIndex) =>
        batch[commandIdentifier].Parameters[parameterIndex];

    protected override void ClearBatch() => batch.Clear();

    protected override void TerminateBatching() => batch = null;
}
