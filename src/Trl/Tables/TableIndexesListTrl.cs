/*
 * Lists the indexes of one table and reshapes the query result for display. The constructor binds
 * the shared index query with the schema and object name from the location, and Init fills that
 * query's Teradata text. When the query finishes, OnQueryDone adds readable columns, renames
 * captions and hides the raw code columns. It then fills the new columns row by row from the coded
 * values. Rows get no child nodes, because the child callback returns null.
 */
using System.Windows.Forms;
using System.Drawing.Design;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Dov;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Tables
{
    [InitStep(InitPriority.HIGH)]
    public class TableIndexesListTrl : TdShowListTrl
    {
        public TableIndexesListTrl(string location, IConnection connection)
            : base(location, connection, CreateControl, new CreateTrlCallback(CreateChildTrl))
        {
            Sql = tableIndexesSql;
            Parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            Name = Global.GetString(typeof(TableIndexesListTrl), "Indexes");
        }

        public static void Init()
        {
            tableIndexesSql.Add(SQLs.SelectStatements.IndexListSql, "Teradata", "6.0");
        }

        /// <summary>
        /// All edits run inside BeginLoadData. The finally block calls AcceptChanges and
        /// EndLoadData even on the early returns, so the table leaves load mode even when a needed
        /// column is absent.
        /// </summary>
        protected override void OnQueryDone(object sender)
        {
            FastTable table = FastTable;
            table.BeginLoadData();
            try
            {
                // A result with no columns gets no display columns at all.
                if (table.Columns.Count == 0)
                {
                    return;
                }

                table.Columns.Add("Primary or Secondary", typeof(string));
                table.Columns.Add("Unique", typeof(bool));
                FastColumn cols = new FastColumn("Column Names2", typeof(string));
                cols.Caption = "ColumnName";
                table.Columns.Add(cols);

                // If this check or the next one returns early, the display columns above have
                // already been added and are left unfilled.
                if (!table.Columns.Contains("Index Id"))
                {
                    return;
                }
                table.Columns["Index Id"].Caption = "Id";

                if (!table.Columns.Contains("Index Name"))
                {
                    return;
                }
                table.Columns["Index Name"].Caption = "Name";

                table.Columns.Add("Ordered or Partitioned", typeof(string));

                // Hiding happens before the values are derived. The raw columns stay in the table,
                // and the setters below still read them.
                CommonUtils.HideColumns(table, columnToHide);

                setValueForNewColumns(table);
            }
            finally
            {
                table.AcceptChanges();
                table.EndLoadData();
            }
        }

        private void setValueForNewColumns(FastTable table)
        {
            foreach (FastRow row in table.Rows)
            {
                setPrimaryOrSecondary(row);
                setUnique(row);
                setOrderedOrPartitioned(row);
                setColumnNames(row);

                // A DBNull index name is replaced with an empty string.
                if (row["Index Name"] is System.DBNull)
                {
                    row["Index Name"] = string.Empty;
                }
            }
        }

        private void setColumnNames(FastRow row)
        {
            row["Column Names2"] = (row["Column Names"] is System.DBNull)
                                       ? string.Empty
                                       : row["Column Names"];
        }

        private void setOrderedOrPartitioned(FastRow row)
        {
            // Codes are trimmed before matching, so "V " maps to Value-ordered. Any other code is
            // kept as the text after the prefix.
            switch (row["Ordered//or//Partitioned?"].ToString().Trim())
            {
                case "H":
                    row["Ordered or Partitioned"] = "Hash-ordered";
                    break;
                case "P":
                    row["Ordered or Partitioned"] = "Partitioned";
                    break;
                case "V":
                    row["Ordered or Partitioned"] = "Value-ordered";
                    break;
                default:
                    row["Ordered or Partitioned"] =
                        string.Format("Unknow type - {0}", row["Ordered//or//Partitioned?"].ToString().Trim());
                    break;
            }
        }

        private void setUnique(FastRow row)
        {
            switch (row["Unique?"].ToString().Trim())
            {
                case "Y":
                    row["Unique"] = true;
                    break;
                case "N":
                    row["Unique"] = false;
                    break;
                default:
                    // A value other than Y or N leaves the Unique cell null rather than true or
                    // false.
                    row["Unique"] = null;
                    break;
            }
        }

        private void setPrimaryOrSecondary(FastRow row)
        {
            string type;
            // For example, " S" trims to S and gives Secondary, while X gives "Unknown - X".
            switch (row[primaryOrSecondary].ToString().Trim())
            {
                case "P":
                    type = "Primary";
                    break;
                case "S":
                    type = "Secondary";
                    break;
                default:
                    type = string.Format("Unknown - {0}", row[primaryOrSecondary].ToString().Trim());
                    break;
            }

            row["Primary or Secondary"] = type;
        }

        public static Control CreateControl(ShowTrl trl, Control oldControl)
        {
            BaseGridViewControl control =
                BaseGridViewControl.CheckControl(trl, oldControl, new CreateTrlCallback(CreateChildTrl));
            control.Trl = trl;

            return control;
        }

        /// <summary>
        /// Returns null for every row; the same callback is handed to the base class and to the
        /// grid control.
        /// </summary>
        private static ITrl CreateChildTrl(ITrl parent, FastRow row)
        {
            return null;
        }

        private static Sql tableIndexesSql =
           new Sql(typeof(TableIndexesListTrl), "TableIndexes", "Get information about indexes for a table");
        private static string primaryOrSecondary = "Primary//or//Secondary?";
        /// <summary>
        /// Static fields initialise in declaration order, so primaryOrSecondary is already set
        /// here. Moving it below this array would put null in the list.
        /// </summary>
        private static readonly string[] columnToHide = new[]{
                                                          "Unique?",
                                                          primaryOrSecondary,
                                                          "Approximate Count",
                                                          "Ordered//or//Partitioned?",
                                                          "Column Names"
                                                      };
    }
}
