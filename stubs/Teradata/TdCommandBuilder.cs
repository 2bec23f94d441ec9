// Stand-in for the Teradata .NET provider's TdCommandBuilder: insert/update/delete commands with positional `?` markers.
using System;
using System.Data;
using System.Data.Common;

namespace Teradata.Client.Provider;

public sealed class TdCommandBuilder : DbCommandBuilder
{
    public TdCommandBuilder()
    {
        QuotePrefix = QuoteSuffix = "\"";
    }

    public TdCommandBuilder(TdDataAdapter adapter) : this()
    {
        DataAdapter = adapter;
    }

    public new TdDataAdapter DataAdapter { get => (TdDataAdapter)base.DataAdapter; set => base.DataAdapter = value; }

    public new TdCommand GetInsertCommand() => (TdCommand)base.GetInsertCommand();
    public new TdCommand GetUpdateCommand() => (TdCommand)base.GetUpdateCommand();
    public new TdCommand GetDeleteCommand() => (TdCommand)base.GetDeleteCommand();

    protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
    {
        if (row["DataType"] is Type type)
        {
            ((TdParameter)parameter).TdType = TdParameter.ToTdType(type);
        }
    }

    protected override string GetParameterName(int parameterOrdinal) => "p" + parameterOrdinal;
    protected override string GetParameterName(string parameterName) => parameterName;
    protected override string GetParameterPlaceholder(int parameterOrdinal) => "?";

    protected override DataTable GetSchemaTable(DbCommand sourceCommand)
    {
        TdCommand command = (TdCommand)sourceCommand;
        command.Connection.CheckOpen();
        return command.Connection.Server.SchemaTable(command);
    }

    protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
    {
        if (adapter == base.DataAdapter)
        {
            ((TdDataAdapter)adapter).RowUpdating -= OnRowUpdating;
        }
        else
        {
            ((TdDataAdapter)adapter).RowUpdating += OnRowUpdating;
        }
    }

    private void OnRowUpdating(object sender, RowUpdatingEventArgs e) => RowUpdatingHandler(e);
}
