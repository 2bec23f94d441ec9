using System;
using System.Collections;
using Quest.Toad.Db;
using Quest.Toad.QueryBuilder;

namespace Quest.Toad.Teradata
{
    /// <summary>
    /// Query builder SQL engine for Teradata.
    /// </summary>
    [Serializable]
    public sealed class TdSqlEngine : SqlEngine
    {
        public TdSqlEngine()
        {
        }

        /// <summary>
        /// Formats the value of a DateTime object as a string representing a date with ommited partition of time-of-day.
        /// </summary>
        /// <returns>The date as and ANSI SQL formatted literal for Teradata</returns> 
        public override string FormatDateTime(IConnection connection, DateTime dateTime)
        {
            // Only the date part is written; the time of day is dropped. The result is a quoted
            // literal of the form 'yyyy-MM-dd'.
            return string.Format("'{0}'", dateTime.ToString("yyyy-MM-dd"));
        }

        /// <summary>Gets a list of aggregate functions for a connection.</summary>    
        public override ArrayList AggregateFunctions(IConnection connection, bool stringFunctions)
        {
            // ArrayList.IndexOf is case-sensitive and finds only the first "Stddev". That entry is
            // replaced by "Stddev_Samp", and the list is returned unchanged if it is absent.
            ArrayList list = base.AggregateFunctions(connection, stringFunctions);
            int idx = list.IndexOf("Stddev");
            if (idx >= 0)
                list[idx] = "Stddev_Samp";
            return list;
        }

        /// <summary>
        /// Gets the SQL expression to display from the entry in AggregateFunctions()
        /// </summary>
        /// <param name="connection">A database connection.</param>
        /// <param name="function">Function entry returned from 
        /// SqlEngine.AggregateFunctions().</param>
        /// <returns>The expression to display for the function or null if the function type not valid. 
        /// The expression returned will contain a format element {0} which indicates where the 
        /// fieldname should go.</returns>
        public override string AggregateFunctionDisplayToSql(IConnection connection, string function)
        {
            // With no function the template is just {0}, so the bare field name is shown.
            if (function == null)
                return "{0}";

            // These names are compared case-insensitively. Every other name goes to the base
            // engine.
            if (string.Compare(function, "STDEV_POP", StringComparison.InvariantCultureIgnoreCase) == 0)
                return "STDEV_POP({0})";

            if (string.Compare(function, "STDDEV_SAMP", StringComparison.InvariantCultureIgnoreCase) == 0)
                return "STDDEV_SAMP({0})";

            return base.AggregateFunctionDisplayToSql(connection, function);
        }

        /// <summary>
        /// Gets a list of the scalar functions for a connection.
        /// </summary>
        /// <param name="connection">A database connection.</param>
        /// <returns>ArrayList or functions usable in the controlstatement conditions</returns>
        public override ArrayList ScalarFunctions(IConnection connection)
        {
            // A new list is built on each call. Entries are looked up under the SqlEngine type so
            // they share its localized strings. $Fieldname$, $Const$, $StartPos$ and $Length$ are
            // placeholders filled in later.
            return new ArrayList 
            {                
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine), "AVG($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"BETWEEN $Const$ AND $Const$ "),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"COUNT($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"COUNT(DISTINCT $Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"LOWER($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"MAX($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"MIN($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"STDDEV_POP($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"STDDEV_SAMP($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"SUBSTRING($Fieldname$ FROM $StartPos$ FOR $Length$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"SUM($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"TRIM($Fieldname$)" ),
                Toad.Util.Global.GetString(typeof(Toad.QueryBuilder.SqlEngine),"UPPER($Fieldname$)" )
            };
        }

        /// <summary>
        /// Gets a fully qualified table name without need of quoting.
        /// </summary>
        /// <param name="table">The database name qualified name of the table,
        /// such as {database}.{schema}.{table name}. This is typically the fully qualified name
        /// of the table navigator TableObject.</param>
        /// <param name="quotingScheme">Specifies how we detect quote carachter in table name</param>
        /// <returns>The string with a fully qualified table name quoted as needed. If the {table}.
        /// Text is not an expected type then the passed in text is returned.</returns>
        public override string BuildTableName(ModelerDrawing.DrawingControls.TableObject table, Toad.Trl.ITrlScheme quotingScheme)
        {
            return base.BuildTableName(table, quotingScheme);
        }


        /// <summary>
        /// Gets the SQL supported by the connection type to create a table from a select statement.
        /// </summary>
        /// <param name="query">The query to inculde in the SQL finished statement.</param>
        /// <returns>SQL to create a table from a query.</returns>
        /// <param name="connection">A database connection.</param>
        public override string GetCreateTableAsStatement(IConnection connection, string query)
        {
            // In string.Format, {{{{ becomes {{, so the output holds the literal
            // {{Unquote(:Table_Name)}} marker.
            return string.Format("CREATE TABLE {{{{Unquote(:Table_Name)}}}} AS \n( {0} ) WITH DATA", query);
        }

        /// <summary>
        /// Indicates if CreateTableAs is supported for a connection type.
        /// </summary>
        /// <param name="connection">The actual connection.</param>
        /// <returns>true if GetCreateTableAsStatement is supported, otherwise false.</returns>
        public override bool IsCreateTableAsSupported(IConnection connection)
        {
            return true;
        }

    }

}
