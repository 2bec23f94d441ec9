// Stand-in for Toad's Connection (Quest.Toad.Db): the base of a plug-in connection; opens physical connections, runs SQL, calls the plug-in's overrides.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Quest.FastData;
using Quest.Toad.Conn;
using Quest.Toad.ConnectionManager;
using Quest.Toad.ConnectionProvider;
using Quest.Toad.Editor.Actions;
using Quest.Toad.Parser;
using Quest.Toad.Plugin;
using Quest.Toad.Trl;
using DbKind = Quest.Toad.Db.ConnectionType;

namespace Quest.Toad.Db
{
    public abstract class Connection : IConnection
    {
        private static readonly Regex tokens = new Regex(@"'[^']*'|""[^""]*""|--[^\n]*|/\*.*?\*/|\{\{(Quote|Unquote)\(\?\)\}\}|\?", RegexOptions.Singleline);
        private readonly ConnectionPool pool = new ConnectionPool();

        protected Connection(ConnectionProviderBase provider, ConnectMediator mediator)
        {
            Provider = provider;
            ConnectOptions = mediator;
            Name = provider.ConnectionType;
        }

        public ConnectionProviderBase Provider { get; }
        public ConnectMediator ConnectOptions { get; }
        public string Name { get; set; }

        public string ConnectString => ConnectOptions.ConnectString;

        public string ConnectionType => Provider.ConnectionType;

        public TrlScheme Scheme => Provider.Scheme;

        public string TypeTrlPath => ConnectionType.ToLowerInvariant() + "://" + TrlParser.Encode(Name) + "/";

        public bool IsConnected => pool.Primary != null;

        DatabaseVersion IConnection.DatabaseVersion => DatabaseVersion();

        // Opens the primary physical connection.
        public void Connect()
        {
            if (IsConnected)
                return;
            IDbConnection db = CreateConnection();
            OpenConnection(db);
            pool.Add(db);
            DoAfterConnect();
        }

        public void Disconnect()
        {
            foreach (IDbConnection db in pool.All)
                CloseConnection(db);
            pool.Clear();
        }

        // The primary connection.
        public IDbConnection Db(ConnectionType type)
        {
            if (!IsConnected)
                Connect();
            return pool.Primary;
        }

        public void Release(IDbConnection connection) { }

        public object SyncObject(IDbConnection connection) => pool.SyncObject(connection);

        public IDbTransaction Transaction(IDbConnection connection) => pool.GetTransaction(connection) as IDbTransaction;

        public void EnsureOpenConnection(IDbConnection connection, bool forceReopen)
        {
            if (forceReopen && connection.State != ConnectionState.Closed)
                CloseConnection(connection);
            if (connection.State != ConnectionState.Open)
                OpenConnection(connection);
        }

        protected abstract IDbConnection CreateConnection();

        protected virtual void OpenConnection(IDbConnection connection) => connection.Open();

        protected virtual void CloseConnection(IDbConnection connection) => connection.Close();

        protected virtual void DoAfterConnect() { }

        protected virtual bool CheckConnectionLost(IDbConnection conn, Exception exc) =>
            conn == null || conn.State == ConnectionState.Closed || conn.State == ConnectionState.Broken;

        public virtual string ConnectionIdentifier(IDbConnection dbConnection) => null;

        public virtual void Cancel(IDbCommand command) => command.Cancel();

        // ---- Transactions

        // Starts a transaction on the primary connection (the plug-in may decline one: null).
        public void StartTransaction()
        {
            IDbConnection db = Db(DbKind.Primary);
            if (pool.GetTransaction(db) == null)
                pool.SetTransaction(db, BeginTransaction(db));
        }

        public void Commit() => EndTransaction(true);

        public void Rollback() => EndTransaction(false);

        private void EndTransaction(bool commit)
        {
            IDbConnection db = Db(DbKind.Primary);
            if (commit)
                CommitTransaction(db, pool.GetTransaction(db), true);
            else
                RollbackTransaction(db, pool.GetTransaction(db), true);
            pool.SetTransaction(db, null);
        }

        protected virtual object BeginTransaction(IDbConnection connection) => connection.BeginTransaction();

        protected virtual void CommitTransaction(IDbConnection connection, object transaction, bool explicitOrigin)
        {
            (transaction as IDbTransaction)?.Commit();
        }

        protected virtual void RollbackTransaction(IDbConnection connection, object transaction, bool explicitOrigin)
        {
            (transaction as IDbTransaction)?.Rollback();
        }

        // ---- Running SQL

        public IDataReader Query(string sql, params object[] parameters)
        {
            IDbConnection db = Db(DbKind.Primary);
            IDbCommand command = PrepareCommand(db, sql, parameters);
            try
            {
                return command.ExecuteReader();
            }
            catch (Exception exc)
            {
                if (CheckConnectionLost(db, exc))
                    EnsureOpenConnection(db, true);
                throw;
            }
        }

        public ToadDataAdapter Adapter(IDbConnection connection, string sql, params object[] parameters) =>
            new ToadDataAdapter(this, PrepareCommand(connection, sql, parameters));

        // Expands {{Quote(?)}} / {{Unquote(?)}} with the next parameter and binds the other '?' in order
        // (string literals, quoted names and comments are left alone).
        internal IDbCommand PrepareCommand(IDbConnection connection, string sql, object[] parameters)
        {
            parameters = parameters ?? new object[0];
            var bound = new List<object>();
            int next = 0;
            Func<object> take = () =>
            {
                if (next >= parameters.Length)
                    throw new ArgumentException("Not enough parameters for: " + sql);
                return parameters[next++];
            };
            string text = tokens.Replace(sql, m =>
            {
                if (m.Groups[1].Success)
                {
                    string name = Convert.ToString(take());
                    return m.Groups[1].Value == "Quote" ? Scheme.Quote(this, name, true) : Scheme.Unquote(this, name, true);
                }
                if (m.Value != "?")
                    return m.Value;
                bound.Add(take());
                return UnnamedBinding(bound.Count - 1);
            });

            IDbCommand command = connection.CreateCommand();
            command.CommandText = text;
            command.Transaction = Transaction(connection);
            foreach (object value in bound)
            {
                IDbDataParameter parameter = command.CreateParameter();
                parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        protected virtual bool ReadDataColumn(FastColumn column, FastReadOptions options) => true;

        public virtual void SpecialExecute(SpecialExecuteContext context) => context.Handled = false;

        // ---- Table edits and import

        // Writes the changed rows of a DataTable back to a table through the plug-in's adapter and command builder.
        public int SaveChanges(string tableName, DataTable changes)
        {
            IDbConnection db = Db(DbKind.Primary);
            lock (SyncObject(db))
            {
                object own = Transaction(db) == null ? BeginTransaction(db) : null;
                IDbTransaction tx = (own ?? Transaction(db)) as IDbTransaction;
                try
                {
                    DbDataAdapter adapter = Adapter();
                    IDbDataAdapter dbAdapter = adapter;
                    IDbCommand select = db.CreateCommand();
                    select.CommandText = "SELECT * FROM " + tableName;
                    select.Transaction = tx;
                    dbAdapter.SelectCommand = select;
                    object builder = CommandBuilder(adapter);
                    PrepareCommandBuilder(builder);
                    DataRow added = changes.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState == DataRowState.Added);
                    string[] fields = changes.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
                    dbAdapter.InsertCommand = GetInsertCommand(adapter, builder, added, fields);
                    dbAdapter.UpdateCommand = GetUpdateCommand(changes, builder);
                    dbAdapter.DeleteCommand = GetDeleteCommand(changes, builder);
                    foreach (IDbCommand command in new[] { dbAdapter.InsertCommand, dbAdapter.UpdateCommand, dbAdapter.DeleteCommand }.Where(c => c != null))
                        command.Transaction = tx;
                    int count = adapter.Update(changes);
                    if (own != null)
                        CommitTransaction(db, own, false);
                    return count;
                }
                catch
                {
                    if (own != null)
                        RollbackTransaction(db, own, false);
                    throw;
                }
            }
        }

        protected virtual DbDataAdapter Adapter() => throw new NotSupportedException("No data adapter for " + ConnectionType);

        protected virtual object CommandBuilder(IDbDataAdapter adapter) => null;

        public virtual void PrepareCommandBuilder(object commandBuilder) { }

        public virtual IDbCommand GetInsertCommand(IDbDataAdapter adapter, object commandBuilder, DataRow row, string[] fields) =>
            GetFullInsertCommand(commandBuilder);

        protected virtual IDbCommand GetFullInsertCommand(object commandBuilder) => (commandBuilder as DbCommandBuilder)?.GetInsertCommand();

        public virtual IDbCommand GetUpdateCommand(DataTable changes, object commandBuilder) => (commandBuilder as DbCommandBuilder)?.GetUpdateCommand();

        public virtual IDbCommand GetDeleteCommand(DataTable changes, object commandBuilder) => (commandBuilder as DbCommandBuilder)?.GetDeleteCommand();

        public long ImportData(string tableName, FastTable table, int[] columnMapping)
        {
            if (!ImportDataAllowedInternal)
                throw new NotSupportedException("Import is not supported for " + ConnectionType);
            IDbConnection db = Db(DbKind.Primary);
            long imported = 0;
            lock (SyncObject(db))
                ImportDataInternal(db, tableName, table, columnMapping, ref imported);
            return imported;
        }

        protected virtual bool ImportDataAllowedInternal => false;

        protected virtual void ImportDataInternal(IDbConnection dbConnection, string tableName, FastTable fastTable, int[] columnMapping, ref long imported) =>
            throw new NotSupportedException("Import is not supported for " + ConnectionType);

        // ---- Parameters

        public virtual string ParameterMarker => "?";

        public virtual string ParameterName(string fieldName) => ParameterMarker + fieldName;

        public virtual string BindingString(string fieldName) => ParameterName(fieldName);

        public virtual string UnnamedBinding(int index) => ParameterMarker;

        public virtual IDataParameter CreateParameter(string datatype, string other)
        {
            IDataParameter parameter = Db(DbKind.Primary).CreateCommand().CreateParameter();
            AssignParameterType(parameter, datatype, other);
            return parameter;
        }

        public virtual void AssignParameterType(IDataParameter par, string datatype, string other) { }

        public virtual IDataParameter CloneParameter(IDataParameter parameter) => (parameter as ICloneable)?.Clone() as IDataParameter;

        public virtual string[] GetDataTypeNames() => new string[0];

        public virtual string GetDataTypeName(IDataParameter parameter) => parameter?.DbType.ToString();

        public virtual string GetOtherInformation(IDataParameter parameter) => null;

        public virtual IDataParameter[] GetRunParameters(ITrl procedure) => throw new NotSupportedException();

        public virtual string GetRunBlock(ITrl procedure, IDataParameter[] parameters) => throw new NotSupportedException();

        // ---- Capabilities, schema, datatypes

        public virtual ConnectionCapabilities Capabilities => new ConnectionCapabilities(false, false, false, false, false, false, false, false, false, false, false, false, DefaultReadOnly());

        protected virtual bool DefaultReadOnly() => false;

        protected virtual DatabaseVersion DatabaseVersion() => null;

        public virtual string DefaultSchema => ConnectOptions?.Database;

        public virtual string CurrentSchema(IDbConnection connection) => connection?.Database;

        public virtual void ChangeSchema(IDbConnection connection, string schema) => connection.ChangeDatabase(schema);

        public virtual ITrl TypeTrl => new BaseTrl(TypeTrlPath, this);

        public virtual ITrl SchemaTrl => null;

        public virtual IParser Parser => null;

        public virtual string StatementTerminator { get; set; } = ";";

        public virtual bool BatchSupported => false;

        public virtual string BatchTerminator { get; set; }

        public virtual bool CanChangePassword => false;

        public virtual bool ChangePassword() => false;

        public virtual string GetSimpleStringDatatype(int size) => size <= 0 ? "VARCHAR" : string.Format("VARCHAR({0})", size);

        public virtual string GetIntegerDatatype() => "INTEGER";

        public virtual string GetBigIntegerDatatype() => "BIGINT";

        public virtual string GetDateDatatype() => "DATE";

        public virtual string GetTimeDatatype() => "TIME";

        public virtual string GetDateTimeDatatype() => "TIMESTAMP";

        public virtual List<string> GetAvailableColumnTypes() =>
            new List<string> { GetIntegerDatatype(), GetBigIntegerDatatype(), GetDateDatatype(), GetDateTimeDatatype(), GetSimpleStringDatatype(50) };

        // ---- Explain plan and ODBC

        public virtual string ExplainPlanMetaData => null;

        public virtual DataTable ExplainPlanDataSet => null;

        public virtual string ExplainPlan => null;

        public virtual string ExplainPlanColDefs => null;

        public virtual string GenerateExplainPlan(string sql, string currentSchema, object[] paramaters) =>
            throw new NotSupportedException("No explain plan for " + ConnectionType);

        public virtual void SaveExplainPlan(string FileName) { }

        public virtual void LoadExplainPlan(string plan) { }

        public virtual bool OdbcAccurateColumnInformation() => true;

        public virtual bool IsODBCDriverInstalled() => false;

        public virtual string GetODBCString(string schema, IncludePasswordEnum includePassword) => string.Empty;
    }
}
