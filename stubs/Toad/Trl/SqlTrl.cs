// Stand-in for Toad's query nodes (Quest.Toad.Trl): SqlTrl runs its Sql into a FastTable, ShowTrl adds a view, DataTabShowTrl shows table data.
using System;
using System.Data;
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Filter;

namespace Quest.Toad.Trl
{
    public class SqlTrl : BaseTrl, ITrlList
    {
        private FastTable data;
        private bool loaded;

        public SqlTrl(string location, IConnection conn) : base(location, conn)
        {
        }

        public event EventHandler QueryDone;

        public Sql Sql { get; set; }
        public object[] Parameters { get; set; }
        public Exception Exception { get; set; }
        public bool BackgroundProcessing { get; set; }

        // The result; the first read runs the query.
        public object Data
        {
            get
            {
                if (!loaded)
                    Refresh();
                return data;
            }
        }

        public FastTable FastTable => Data as FastTable;

        internal bool Loaded => loaded;

        // Runs the query (again); a failure leaves an empty table and sets Exception. Raises QueryDone.
        public void Refresh()
        {
            var table = new FastTable();
            Exception = null;
            IDbConnection db = null;
            try
            {
                db = Connection.Db(ConnectionType.Primary);
                table = LoadData(db);
            }
            catch (Exception exc)
            {
                Exception = exc;
            }
            finally
            {
                if (db != null)
                    Connection.Release(db);
            }
            data = table;
            loaded = true;
            EncapsulateData(table);
            EventHandler handler = QueryDone;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        internal virtual FastTable LoadData(IDbConnection db)
        {
            var table = new FastTable();
            Connection.Adapter(db, Sql.String(Connection), Parameters).Fill(table);
            return table;
        }

        protected virtual object EncapsulateData(object data) => data;

        protected virtual ITrl CreateTrl(FastRow row) => null;

        public virtual TrlCollection GetTrls()
        {
            var result = new TrlCollection();
            FastTable table = Data as FastTable;
            if (table != null)
            {
                foreach (FastRow row in table.Rows)
                {
                    ITrl trl = CreateTrl(row);
                    if (trl != null)
                        result.Add(trl);
                }
            }
            return result;
        }
    }

    public class ShowTrl : SqlTrl, ITrlShowExtended
    {
        public ShowTrl(string location, IConnection conn) : base(location, conn)
        {
        }

        public ShowTrlCallback ShowCallback { get; set; }

        // Builds the view, then runs the query that the view shows.
        public virtual Control Show(Control previous)
        {
            Control control = ShowCallback == null ? null : ShowCallback(this, previous);
            Refresh();
            return control;
        }

        public Control Show() => Show(null);
    }

    // Table data: loaded through CreateAdapter, optionally filtered; the plug-in limits it to ReadRows (-1 = all).
    public class DataTabShowTrl : ShowTrl, ITrlHelpTopic
    {
        public DataTabShowTrl(string trl, IConnection conn, string helpFile, string helpTopic) : base(trl, conn)
        {
            HelpFile = helpFile;
            HelpTopic = helpTopic;
            ReadRows = -1;
        }

        public string HelpFile { get; }
        public string HelpTopic { get; }
        public int ReadRows { get; set; }
        public FilterInfo Filter { get; set; }

        internal override FastTable LoadData(IDbConnection db)
        {
            var table = new FastTable();
            CreateAdapter(db, Filter, false).Fill(table);
            return table;
        }

        public long RowCount()
        {
            IDbConnection db = Connection.Db(ConnectionType.Primary);
            try
            {
                var table = new FastTable();
                CreateAdapter(db, Filter, true).Fill(table);
                return Convert.ToInt64(table.Rows[0][0]);
            }
            finally
            {
                Connection.Release(db);
            }
        }

        protected virtual ToadDataAdapter CreateAdapter(IDbConnection connection, FilterInfo filterInfo, bool countOnly)
        {
            throw new NotSupportedException("No data adapter for " + Location);
        }

        // The row count query of a data query (countOnly), or the query itself.
        public string PrepareCountAndExtraColumns(string sql, bool countOnly)
        {
            return countOnly ? string.Format(CommonSql.QueryRowCount.String(Connection), sql) : sql;
        }
    }
}
