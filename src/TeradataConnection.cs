/*
 * Adapts the generic Connection base to the Teradata .NET provider and answers dialect questions
 * such as parameter markers, type names and terminators. Static Init registers Teradata variants
 * of shared SQL and must run before DatabaseVersion, which runs the version query once and caches
 * the answer. Opening a connection switches to the configured database, and transactions are
 * skipped when the connection string selects Teradata session mode. TdExplain runs EXPLAIN;
 * GenerateExplainPlan reflows its rows into text and keeps the table for ExplainPlanDataSet. Bulk
 * import loads the target's schema, merges the rows and inserts them in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Teradata.Client.Provider;
using Quest.FastData;
using Quest.Toad.ConnectionManager;
using Quest.Toad.Db;
using Quest.Toad.Editor.Actions;
using Quest.Toad.ModelerDrawing.DrawingControls;
using Quest.Toad.Parser;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.QP5;
using Quest.Toad.Exceptions;
using Quest.Toad.Plugin;
using System.Drawing;
using Quest.Toad.Teradata.Utils;

namespace Quest.Toad.Teradata
{
    /// <summary>
    /// Methods take the physical IDbConnection as an argument, so one instance can serve several
    /// TdConnection objects; per-connection work is guarded by SyncObject locks or the identifiers
    /// lock.
    /// </summary>
    public class TeradataConnection : Connection
    {
        /// <summary>
        /// Filled by DatabaseVersion after the first non-empty read, and null until then.
        /// </summary>
        private DatabaseVersion tdVersion;

        // Sql instances
        private static Sql serverVersionSql;

        // explain result
        FastTable explainTable;

        /// <summary>
        /// Public Constructor
        /// </summary>
        public TeradataConnection(TeradataProvider provider, TeradataConnectMediator mediator)
            : base(provider, mediator)
        {
        }

        /// <summary>
        /// Must be called before any connection asks for its DatabaseVersion, because that method
        /// waits until serverVersionSql is assigned here. The CommonSql entries added here are
        /// keyed to Teradata 6.0 and take positional placeholders.
        /// </summary>
        public static void Init()
        {
            // Server information
            serverVersionSql = new Sql(typeof(TeradataConnection),
                "ServerVersion",
                "Provide server Info",
                "SELECT * FROM DBC.dbcinfoV WHERE infokey= 'VERSION'",
                "Teradata", "6.0");

            // {0} is the target database name, so switching to SALES yields "SET SESSION DATABASE
            // SALES".
            CommonSql.ChangeCurrentDatabase.Add(@"SET SESSION DATABASE  {0}", "Teradata", "6.0");
            // {0} is the row limit, {1} the column and {2} the table. ORDER BY 1 DESC sorts on the
            // count, so TOP 10 gives the ten most frequent values.
            CommonSql.ColumnHistogramTop.Add(@"SELECT TOP {0} count({1}) AS cnt, {1} FROM {2} GROUP BY {1} ORDER BY 1 DESC", "Teradata", "6.0");
            // This is the same query sorted ascending, so the TOP rows are the least frequent
            // values.
            CommonSql.ColumnHistogramBottom.Add(@"SELECT TOP {0} count({1}) AS cnt, {1} FROM {2} GROUP BY {1} ORDER BY 1", "Teradata", "6.0");
        }

        #region - - - Caps & Defaults - - -

        /// <summary>
        /// A new object is built on every read. Only remote test, schema versioning, user schema
        /// and explain plan gathering are enabled, and the read-only default comes from
        /// DefaultReadOnly.
        /// </summary>
        public override ConnectionCapabilities Capabilities
        {
            get
            {
                ConnectionCapabilities caps = new ConnectionCapabilities(
                    true,   // Supports Remote Test Capabilty
                    false,  // Supports Recompile Capability
                    true,   // Supports Schema Version Caps
                    true,   // Supports User Schema
                    false,  // Supports Schema Object Extraction
                    false,  // Supports Connection Information
                    false,  // Supports VSS Editor
                    false,  // Supports Script Wizards
                    false,  // Supports Query Builder
                    false,  // Supports Stored Procedure Debugging
                    false,  // Supports Data Import
                    true,   // Supports Explain Plan Gathering
                    DefaultReadOnly()); // Default for Read Only
                return caps;
            }
        }

        /// <summary>
        /// The database chosen in the connect options serves as the default schema, matching
        /// ChangeSchema, which switches Teradata databases.
        /// </summary>
        public override string DefaultSchema
        {
            get { return ConnectOptions.Database; }
        }

        public override ITrl TypeTrl
        {
            // A new root node for the object-type tree is returned on each read; its children
            // append type keywords to this path.
            get { return new Trl.TypeListTrl(TypeTrlPath, this); }
        }

        public override ITrl SchemaTrl
        {
            // Schema browsing uses the DATABASE list under the same type path, so Teradata
            // databases play the role of schemas.
            get { return new Trl.Database.DatabaseListTrl(TypeTrlPath + "DATABASE", this); }
        }

        public override IParser Parser
        {
            get
            {
                // QP5 is initialised on every access before a new Shell is built, so each caller
                // gets a fresh parser.
                Quest.QP5.Shell.Init();
                Shell shell = new Shell(Language.Teradata);
                shell.SetParseInfoVersion(ParseInfoVersion.TeradataPE5_Prod);

                // Parsed scripts recognise named parameters by a colon prefix, while execution
                // binds with the positional "?" returned by ParameterMarker.
                shell.ParameterPrefix = ":";

                return new Quest.Toad.Parser.ParserShell(shell);
            }
        }
        #endregion

        /// <summary>
        /// A size of zero or less gives a bare VARCHAR; 50 gives VARCHAR(50).
        /// </summary>
        public override string GetSimpleStringDatatype(int size)
        {
            if (size <= 0)
                return "VARCHAR";
            else
                return string.Format("VARCHAR({0})", size);
        }

        public override string CurrentSchema(IDbConnection connection)
        {
            // Returns null for a null or closed connection, and also for one that is not a
            // TdConnection; otherwise it returns the provider's current Database.
            if (connection == null || connection.State != ConnectionState.Open)
                return null;

            // The read takes the same per-connection lock that ChangeSchema uses, so it never
            // interleaves with a switch.
            lock (SyncObject(connection))
            {
                TdConnection conn = connection as TdConnection;
                if (conn != null)
                {
                    return conn.Database;
                }
            }
            return null;
        }

        public override void ChangeSchema(IDbConnection connection, string database)
        {
            // Empty names and closed connections are ignored rather than raising an error.
            if (string.IsNullOrEmpty(database))
                return;

            if (connection == null || connection.State != ConnectionState.Open)
                return;

            lock (SyncObject(connection))
            {
                EnsureOpenConnection(connection, false);
                TdConnection conn = connection as TdConnection;
                // The switch happens only when the name differs. The comparison is case-sensitive,
                // so sales versus SALES still issues ChangeDatabase.
                if (conn != null && !conn.Database.Equals(database))
                {
                    conn.ChangeDatabase(database);
                    // After the switch, any transaction the base tracks for this connection is
                    // committed.
                    IDbTransaction mt = Transaction(conn);
                    try
                    {
                        if (mt != null)
                            mt.Commit();
                    }
                    catch (ObjectDisposedException) { } // Sometimes a transaction already got rollback    
                }
            }
        }

        protected override bool CheckConnectionLost(IDbConnection conn, Exception exc)
        {
            if (base.CheckConnectionLost(conn, exc))
                return true;

            return false;
        }


        /// <summary>
        /// When the connection string's SessionMode is Teradata, this returns null, and
        /// CommitTransaction and RollbackTransaction treat a null transaction as nothing to do.
        /// Other modes use the base transaction.
        /// </summary>
        protected override object BeginTransaction(IDbConnection connection)
        {
            TdConnection tdConnection = (TdConnection)connection;
            TdConnectionStringBuilder connectionstring = new TdConnectionStringBuilder(tdConnection.ConnectionString);
            if (connectionstring.SessionMode.Equals(SessionMode.Teradata.ToString(), StringComparison.InvariantCultureIgnoreCase))
                return null;
            return base.BeginTransaction(connection);
        }

        protected override void CommitTransaction(IDbConnection connection, object transaction, bool explicitOrigin)
        {
            if (transaction == null)
                return;

            // The connection string is parsed again so that commits are skipped in Teradata
            // session mode, even when a transaction object exists.
            TdConnection tdConnection = (TdConnection)connection;
            TdConnectionStringBuilder connectionstring = new TdConnectionStringBuilder(tdConnection.ConnectionString);
            if (connectionstring.SessionMode.Equals(SessionMode.Teradata.ToString(), StringComparison.InvariantCultureIgnoreCase))
                return;
            base.CommitTransaction(connection, transaction, explicitOrigin);
        }

        protected override void RollbackTransaction(IDbConnection connection, object transaction, bool explicitOrigin)
        {
            // Null means BeginTransaction skipped the transaction, so there is nothing to roll
            // back.
            if (transaction == null)
                return;
            base.RollbackTransaction(connection, transaction, explicitOrigin);
        }

        /// <summary>
        /// Teradata uses positional parameter markers
        /// </summary>        
        public override string ParameterMarker
        {
            get { return "?"; }
        }

        /// <summary>
        /// Every field name maps to the same "?" marker, so position, not name, decides which value
        /// fills which marker.
        /// </summary>
        public override string ParameterName(string fieldName)
        {
            return ParameterMarker;
        }

        public override string BindingString(string fieldName)
        {
            return ParameterMarker;
        }

        /// <summary>
        /// The index is ignored; every unnamed binding is "?".
        /// </summary>
        public override string UnnamedBinding(int index)
        {
            return ParameterMarker;
        }

        /// <summary>
        /// Teradata do not support password changing
        /// </summary>
        public override bool CanChangePassword
        {
            get { return false; }
        }
             
        /// <summary>
        /// Teradata do not support password changing
        /// </summary>
        public override bool ChangePassword()
        {
            return false;
        }

        public override void AssignParameterType(IDataParameter par, string datatype, string other)
        {
            TdParameter dbParameter = (TdParameter)par;
        }

        /// <summary>
        /// Returns a new TdParameter after passing the type text through AssignParameterType.
        /// </summary>
        public override IDataParameter CreateParameter(string datatype, string other)
        {
            IDbDataParameter result = new TdParameter();
            AssignParameterType(result, datatype, other);
            return result;
        }

        public override string[] GetDataTypeNames()
        {
            return new string[] {
                    "VarChar",                    
                    "Integer",
                    "Decimal",
                    "Date",
                    "Time",
                    "Timestamp",
                    "Interval" };
        }

        public override string GetDataTypeName(IDataParameter parameter)
        {
            if (parameter == null)
                return null;  
            // A null parameter gives null. Any other non-Td parameter throws InvalidCastException,
            // because a hard cast is used.
            TdParameter tdParameter = (TdParameter)parameter;
            return tdParameter.TdType.ToString();
        }

        public override string GetOtherInformation(IDataParameter parameter)
        {
            if (parameter == null)
                return null;
            TdParameter tdParameter = (TdParameter)parameter;

            // Joins size, precision, scale and type with semicolons. For example, Size 50,
            // Precision 0, Scale 0 and type VarChar give 50;0;0;VarChar.
            string result = string.Format("{1}{0}{2}{0}{3}{0}{4}",
                ";",
                tdParameter.Size,      // int SizeType
                tdParameter.Precision, // byte PrecisionType
                tdParameter.Scale,     // byte Scale Type
                tdParameter.TdType.ToString());

            return result;
        }

        protected override DbDataAdapter Adapter()
        {
            return new TdDataAdapter();
        }

        /// <summary>
        /// Creates a command builder
        /// </summary>        
        protected override object CommandBuilder(IDbDataAdapter adapter)
        {
            // Returns null instead of a builder when there is no adapter or its select command is
            // not bound to a TdConnection. The cast below then assumes a TdDataAdapter.
            if (adapter == null)
                return null;

            TdConnection conn = adapter.SelectCommand.Connection as TdConnection;
            if (conn == null)
                return null;

            return new TdCommandBuilder((TdDataAdapter)adapter);
        }

        /// <summary>
        /// The Teradata builder needs no extra configuration.
        /// </summary>
        public override void PrepareCommandBuilder(object commandBuilder)
        {
            return;
        }

        #region DatabaseVersion
        protected override DatabaseVersion DatabaseVersion()
        {
            // The version is queried lazily. It is cached only when non-empty, so an empty answer
            // is queried again on the next call.
            if (tdVersion == null)
            {
                // initializing static SQL
                while (serverVersionSql == null) ;
                string version = string.Empty;
                // Runs the DBC.dbcinfoV query registered in Init and takes the second column of
                // the first row; the loop stops after one row.
                IDataReader reader = Query(serverVersionSql.String(this), null);
                try
                {
                    while (reader.Read())
                    {
                        version = reader.GetString(1);
                        break;
                    }
                }
                finally
                {
                    // The reader is closed in finally, so it is released even when reading fails.
                    reader.Close();
                }
                if (!string.IsNullOrEmpty(version))
                    tdVersion = new DatabaseVersion(version);
            }
            return tdVersion;
        }
        #endregion


        /// <summary>
        /// Maps each physical connection to its identifier. It can be read from several threads, so
        /// every access goes through its own lock.
        /// </summary>
        Dictionary<IDbConnection, string> identifiers = new Dictionary<IDbConnection, string>();
        /// <summary>
        /// Returns the stored identifier, or null when the connection has none.
        /// </summary>
        public override string ConnectionIdentifier(IDbConnection dbConnection)
        {
            lock (identifiers)
            {
                if (identifiers.ContainsKey(dbConnection))
                    return identifiers[dbConnection];
            }
            return null;
        }

        /// <summary>
        /// Establishes a physical teradata connection (and not reflected by connection manager).
        /// </summary>
        protected override IDbConnection CreateConnection()
        {
            // trying connection
            return new TdConnection(ConnectString);
        }

        /// <summary>
        /// Open connection 
        /// </summary>
        protected override void OpenConnection(IDbConnection connection)
        {
            // After the base opens the connection, ChangeSchema switches it to the configured
            // database; ChangeSchema ignores a null or empty name.
            base.OpenConnection(connection);

            if (ConnectOptions != null)
                ChangeSchema(connection, ConnectOptions.Database);
        }


        /// <summary>
        /// After connect stuff           
        /// </summary>
        protected override void DoAfterConnect()
        {
        }



        /// <summary>
        /// Statement terminator 
        /// </summary>
        public override string StatementTerminator
        {
            // The setter discards assignments, so the terminator is always a semicolon.
            get { return ";"; }
            set { ;}            
        }

        /// <summary>
        /// Teradata do not support batch processing of scripts
        /// </summary>
        public override bool BatchSupported
        {
            get { return false; }
        }

        /// <summary>
        /// Teradata do not support batch processing of scripts
        /// </summary>
        public override string BatchTerminator
        {
            // Null with an ignored setter, consistent with BatchSupported being false.
            get { return null; }
            set { ;  }
        }




        protected override void CloseConnection(IDbConnection connection)
        {
            base.CloseConnection(connection);
        }

        public override void Cancel(IDbCommand command)
        {
            base.Cancel(command);
        }
               
        #region - - - Explain plan facilities - - -
        /// <summary>
        /// Gets an explain plan for a SQL statement
        /// </summary>
        public override string ExplainPlanMetaData
        {
            get
            {
                // No metadata text is given; plan data is exposed through ExplainPlanDataSet and
                // GenerateExplainPlan instead.
                return string.Empty;
            }
        }

        public override DataTable ExplainPlanDataSet
        {
            get
            {
                   // Returns the table kept by the most recent GenerateExplainPlan, so that method
                   // must run first.
                   return explainTable.GetDataTable(null);
             }
        }



        public override string ExplainPlan
        {
            // Not used in Teradata
            get { return null; }
        }

        /// <summary>
        /// Turns EXPLAIN rows into readable text. A row that starts with optional tabs, spaces or
        /// pipes and then a number followed by ")" begins a new step on its own line. Other rows
        /// are trimmed and appended after one space. Finally, a newline is put before every
        /// "-&gt;". For example, rows "1) First, we lock", "the table" and "2) Next -&gt; done"
        /// give "1) First, we lock the table", then "2) Next ", then " -&gt; done".
        /// </summary>
        public override string GenerateExplainPlan(string sql, string currentSchema, object[] parameters)
        {
          // The first digit must be 1-9, so "10)" starts a step while "0)" or "05)" rows are
          // treated as continuations.
          string patternIndentStart = @"^[\t| ]*[1-9]+[0-9]*\)";
            Regex regX = new Regex(patternIndentStart);

            FastTable explainPlan = TdExplain.GetExplainPlan(this, sql, null, parameters);
            StringBuilder result = new StringBuilder();
            string line;
            bool firstLine = true;
            foreach (FastRow explainRow in explainPlan.Rows)
            {
                line = explainRow[0].ToString();
                if (regX.IsMatch(line))
                {
                    // firstLine stops a blank line from appearing before the first step.
                    if (!firstLine)
                        result.AppendLine();
                    firstLine = false;
                    result.Append(line.TrimEnd());
                }
                else
                {
                    // Continuation rows that come before any numbered row are also appended, so
                    // the text can begin with a space.
                    result.Append(" " + line.Trim());
                }
            }
            // Kept for ExplainPlanDataSet; each call replaces the previous plan.
            explainTable = explainPlan;          
            line = result.ToString();
            return line.Replace("->", string.Format("{0} ->", Environment.NewLine));
        }

        /// <summary>
        /// Column Definitions SQL
        /// </summary>
        public override string ExplainPlanColDefs
        {
            get { return null; }
        }

        public override void SaveExplainPlan(string FileName)
        {
            throw new NotImplementedException("SaveExplainPlan(string FileName)");
        }

        public override void LoadExplainPlan(string plan)
        {
        }

        #endregion

        /// <summary>
        /// Teradata ODBC driver (v2.20) does not return accurate column information.
        /// </summary>
        /// <returns></returns>
        public override bool OdbcAccurateColumnInformation()
        {
            return false;
        }

        /// <summary>
        /// Reports the driver as installed unconditionally; GetODBCString checks
        /// TdUtils.IsOdbcInstalled itself before building.
        /// </summary>
        public override bool IsODBCDriverInstalled()
        {
            return true;
        }
         
        /// <summary>
        /// Builds an ODBC connection string from the Teradata connect options. If the driver check
        /// fails, it goes through OdbcNotInstalled, which throws. Optional keys are added only when
        /// set. With host h, user u, default session mode, no other options and Omit, the result is
        /// Driver={Teradata};DBCName=h;Uid=u;RunInQuietMode=Yes.
        /// </summary>
        public override string GetODBCString(string schema, IncludePasswordEnum includePassword)
        {
            if (!TdUtils.IsOdbcInstalled())
            {
                OdbcNotInstalled();
                return string.Empty;
            }

            // Returns an empty string when the options are not Teradata-specific.
            TeradataConnectMediator connectionMediator = ConnectOptions as TeradataConnectMediator;
            if (connectionMediator == null)
                return string.Empty;

            StringBuilder resultBuilder = new StringBuilder();
            // In CredentialParameter mode, the string is opened with {{Odbc(" here and closed by
            // the matching case of the password switch.
            if (includePassword == IncludePasswordEnum.CredentialParameter)
                resultBuilder.Append("{{Odbc(\"");

            resultBuilder.Append("Driver={Teradata};");
            // Host, user and quiet mode are always present; every later key depends on an option.
            resultBuilder.AppendFormat("DBCName={0};Uid={1};RunInQuietMode=Yes", connectionMediator.HostName, connectionMediator.UserName);
            if (connectionMediator.SessionMode != SessionMode.Default)
            {
                // SessionMode is written by its enum name, and only when it differs from Default.
                resultBuilder.AppendFormat(";SessionMode={0}", connectionMediator.SessionMode.ToString());
            }
            if (!string.IsNullOrEmpty(connectionMediator.SessionCharacterSet))
            {
                resultBuilder.AppendFormat(";CharacterSet={0}", connectionMediator.SessionCharacterSet);
            }
            if (!string.IsNullOrEmpty(connectionMediator.AuthenticationMechanism))
            {
                resultBuilder.AppendFormat(";MechanismName={0}", connectionMediator.AuthenticationMechanism);
            }
            if (!string.IsNullOrEmpty(connectionMediator.AuthenticationString))
            {
                resultBuilder.AppendFormat(";MechanismKey={0}", connectionMediator.AuthenticationString);
            }
            if (!string.IsNullOrEmpty(connectionMediator.AccountString))
            {
                resultBuilder.AppendFormat(";AccountString={0}", connectionMediator.AccountString);
            }
            if (connectionMediator.DataEncryption)
            {
                resultBuilder.Append(";DsnOptions=0000000000000000000001000");
            }
            if (!string.IsNullOrEmpty(connectionMediator.Database))
            {
                resultBuilder.AppendFormat(";DefaultDatabase={0}", connectionMediator.Database);
            }
            // ClearText writes the decrypted stored password and MaskedPassword writes XXX.
            // CredentialParameter writes a {0} slot, then a comma and the stored password value,
            // then closes the wrapper. Omit adds no Pwd key.
            switch (includePassword)
            {
                case IncludePasswordEnum.ClearText:
                    resultBuilder.AppendFormat(";Pwd={0}", Encryption.Decrypt(connectionMediator.Password));
                    break;
                case IncludePasswordEnum.MaskedPassword:
                    resultBuilder.Append(";Pwd=XXX");
                    break;
                case IncludePasswordEnum.CredentialParameter:
                    resultBuilder.Append(";Pwd={0};,");
                    resultBuilder.Append(ConnectOptions.Password);
                    resultBuilder.Append("\")}}");
                    break;
                case IncludePasswordEnum.Omit:
                    break;
            }
            return resultBuilder.ToString();
        }
        /// <summary>
        /// This text is passed to Global.GetString to get the message shown by OdbcNotInstalled.
        /// </summary>
        private static string youMustHaveTeradataMsg = "You must have a Teradata ODBC driver installed to execute a Teradata cross-connection query.";
        /// <summary>
        /// Goes through the main form's Invoke when called off its thread. It shows a warning
        /// dialog unless in batch mode, and throws InformationException with the same message.
        /// </summary>
        private void OdbcNotInstalled()
        {
            if (Global.MainForm.InvokeRequired)
            {
                Global.MainForm.Invoke(new Action(OdbcNotInstalled));
            }
            string message = Global.GetString(typeof(TeradataConnection), youMustHaveTeradataMsg);
            if (!Global.BatchMode)
            {
                ConfirmationForm.Show(SystemIcons.Warning, message);
            }
            throw new InformationException(SystemIcons.Warning, message);

        }

        #region - - - Import Data facilities - - -

        protected override bool ImportDataAllowedInternal
        {
            get { return true; }
        }

        /// <summary>
        /// Inserts the rows of fastTable into tableName inside one Teradata transaction and adds
        /// the number of rows written to imported. On any failure, the transaction is rolled back
        /// and a DatabaseBulkException reports the affected row range. The transaction and adapter
        /// are disposed either way.
        /// </summary>
        protected override void ImportDataInternal(
            IDbConnection dbConnection,
            string tableName,
            FastTable fastTable,
            int[] columnMapping,
            ref long imported)
        {
            // WHERE 0=1 returns no rows, so Fill below loads only the target's column schema.
            string sampleStatement = string.Format("SELECT * FROM {0} WHERE 0=1;", tableName);
            TdConnection conn = (TdConnection)dbConnection;
            TdTransaction trans = conn.BeginTransaction();
            TdDataAdapter adapter = new TdDataAdapter();
            {
                try
                {
                    adapter.SelectCommand = new TdCommand(sampleStatement, conn);

                    // The batch size equals this table's row count, so the rows can go to the
                    // server in one batch.
                    adapter.UpdateBatchSize = fastTable.Rows.Count;

                    // In turn for registering pre-defined insert/update/delete commands
                    new TdCommandBuilder(adapter);

                    // Assign the system transaction
                    adapter.SelectCommand.Transaction = trans;

                    // Fill matching schema
                    DataTable realSchema = new DataTable(tableName);
                    adapter.Fill(realSchema);
                    // Converts our fast datatable to a DataTable, and merges this into the physical table
                    DataTable source = fastTable.GetDataTable(this);
                    // Source rows are merged into the schema-only table, and columns the target
                    // lacks are added rather than dropped.
                    realSchema.Merge(source, true, MissingSchemaAction.Add);

                    // Make sure all rows are Added rows
                    foreach (DataRow row in realSchema.Rows)
                    {
                        // DataAdapter.Update skips Unchanged rows, so these are marked Added to
                        // make Update insert them.
                        if (row.RowState == DataRowState.Unchanged)
                        {
                            row.SetAdded();
                        }
                    }

                    // Updates the data base
                    imported += adapter.Update(realSchema);
                    trans.Commit();
                }
                catch (Exception exc)
                {
                    // RowAlreadyProcessed holds the position of these rows in the whole import.
                    // With 100 and a 50-row table, the message reads rows #100 to #150. A missing
                    // or unparsable value leaves 0.
                    long processed = 0;
                    if (fastTable.ExtendedProperties.Contains("RowAlreadyProcessed")
                        && fastTable.ExtendedProperties["RowAlreadyProcessed"] != null)
                        long.TryParse(fastTable.ExtendedProperties["RowAlreadyProcessed"].ToString(), out processed);

                    StringBuilder msg = new StringBuilder();
                    msg.AppendFormat("\r\nFailed inserting from row #{0} to #{1} without detailed row number info : {2}",
                        processed, processed + fastTable.Rows.Count, exc.Message);

                    // The rollback comes before the throw, so none of these rows stay committed.
                    trans.Rollback();
                    throw new DatabaseBulkException(msg.ToString(), this, fastTable);

                }
                finally
                {
                    trans.Dispose();
                    adapter.Dispose();
                }
            }
        }
        #endregion


        public override IDataParameter[] GetRunParameters(ITrl procedure)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override string GetRunBlock(ITrl procedure, IDataParameter[] parameters)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Copies each listed TdParameter property into a new parameter; returns null for any other
        /// parameter type.
        /// </summary>
        public override IDataParameter CloneParameter(IDataParameter parameter)
        {
            TdParameter source = parameter as TdParameter;
            if (source == null)
                return null;
            return new TdParameter()
            {
                DbType = source.DbType,
                Direction = source.Direction,
                IsNullable = source.IsNullable,
                Offset = source.Offset,
                ParameterName = source.ParameterName,
                Precision = source.Precision,
                ProviderSpecificValue = source.ProviderSpecificValue, 
                Scale = source.Scale,
                Size = source.Size,
                SourceColumn = source.SourceColumn,
                TdType = source.TdType,
                Value = source.Value
   
            }; 
        }

        protected override bool ReadDataColumn(FastColumn column, FastReadOptions options)
        {
            return base.ReadDataColumn(column, options);
        }

        public override IDbCommand GetInsertCommand(
            IDbDataAdapter adapter,
            object commandBuilder,
            DataRow row,
            string[] fields)
        {
            return base.GetInsertCommand(adapter, commandBuilder, row, fields);
        }

        protected override IDbCommand GetFullInsertCommand(object commandBuilder)
        {
            // This is a hard cast: the builder must be a TdCommandBuilder, such as the one
            // CommandBuilder creates.
            TdCommandBuilder teradataCommandBuilder = (TdCommandBuilder)commandBuilder;
            return teradataCommandBuilder.GetInsertCommand();
        }

        /// <summary>
        /// The command comes from the builder alone; the changes table is not consulted, and
        /// GetDeleteCommand below works the same way.
        /// </summary>
        public override IDbCommand GetUpdateCommand(DataTable changes, object commandBuilder)
        {
            TdCommandBuilder teradataCommandBuilder = commandBuilder as TdCommandBuilder;
            return teradataCommandBuilder.GetUpdateCommand();
        }

        public override IDbCommand GetDeleteCommand(DataTable changes, object commandBuilder)
        {
            TdCommandBuilder teradataCommandBuilder = commandBuilder as TdCommandBuilder;
            return teradataCommandBuilder.GetDeleteCommand();
        }

        /// <summary>
        /// Virtual, so a subclass can report a different connection type name.
        /// </summary>
        protected virtual string ExceptionConnectionTypeName()
        {
            return "Teradata";
        }

        public override void SpecialExecute(SpecialExecuteContext context)
        {
            base.SpecialExecute(context);
        }

        /// <summary>
        /// Builds the default column type choices: INTEGER, BIGINT, DECIMAL(10, 2), DATE, TIME and
        /// VARCHAR(50). The Contains checks drop BIGINT or TIME if an override makes either equal
        /// to the type added just before it.
        /// </summary>
        public override List<string> GetAvailableColumnTypes()
        {
            List<string> returnValue = new List<string>();
            returnValue.Add(GetIntegerDatatype());
            if (!returnValue.Contains(GetBigIntegerDatatype()))
            {
                returnValue.Add(GetBigIntegerDatatype());
            }
            returnValue.Add("DECIMAL(10, 2)");
            returnValue.Add(GetDateDatatype());
            if (!returnValue.Contains(GetTimeDatatype()))
            {
                returnValue.Add(GetTimeDatatype());
            }
            returnValue.Add(GetSimpleStringDatatype(50));
            return returnValue;
        }

        /// <summary>
        /// These type-name methods feed GetAvailableColumnTypes and other base-class callers;
        /// TIMESTAMP serves as the combined date and time type.
        /// </summary>
        public override string GetIntegerDatatype()
        {
            return "INTEGER";
        }
        public override string GetBigIntegerDatatype()
        {
            return "BIGINT";
        }
        public override string GetDateDatatype()
        {
            return "DATE";
        }

        public override string GetTimeDatatype()
        {
            return "TIME";
        }

        public override string GetDateTimeDatatype()
        {
            return "TIMESTAMP";
        }
    }

    /// <summary>
    /// Special feature for teradata
    /// </summary>
    class TdExplain
    {
        /// <summary>
        /// Runs EXPLAIN on the trimmed statement over the primary connection and returns the
        /// provider's rows. Empty or whitespace-only text throws, and a connection that is not a
        /// TeradataConnection yields null. A provider error comes back as a table whose single row
        /// holds the message; a blank-named string column is added first if Fill created none.
        /// After success or a provider error, the physical connection is released in finally.
        /// </summary>
        internal static FastTable GetExplainPlan(Connection conn, string text, string currentSchema, object[] parameters)
        {
            FastTable ft = new FastTable();

            string strError = "SQL statement was empty for explain request. Please high light sql statement.";

            IDbConnection dbConnection = conn.Db(ConnectionType.Primary);
            TeradataConnection tdConnection = conn as TeradataConnection;
            if (tdConnection == null)
                return null;

            if (string.IsNullOrEmpty(text))
                throw new Exception(strError);

            string prepared = text.Trim();
            if (string.IsNullOrEmpty(prepared))
                throw new Exception(strError);

            try
            {
                string sqlExp = string.Format("EXPLAIN {0}",
                                prepared);

                ToadDataAdapter da = tdConnection.Adapter(dbConnection, sqlExp, parameters);
                da.Fill(ft);
                return ft;
            }
            catch (Exception x)
            {
                object[] vals = { x.Message };

                // No columns yet?
                if (ft.Columns.Count == 0)
                {
                    FastColumn c1 = new FastColumn(string.Empty, typeof(string));
                    ft.Columns.Add(c1);
                }
                ft.AddRow(vals);
                return ft;
            }
            finally
            {
                conn.Release(dbConnection);
            }
        }
    }
}
