/*
 * Shows a function's parameters as a grid. The query is filled with the schema and object name
 * parsed from the location. When rows arrive, OnQueryDone inserts display columns (Type2,
 * Character Set, Not Null, In/Out), hides the raw source columns and fills the new ones row by
 * row. Init registers the statement text for Teradata 6.0 and is scheduled at start-up through
 * InitStepAttribute. Choosing a row yields a ColumnTrl built from the derived values.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Db;
using Quest.FastData;
using Quest.Toad.Trl;
using Quest.Toad.Dov;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Util;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Trl.Tables;
using Quest.Toad.Loading;

namespace Quest.Toad.Teradata.Trl.Functions
{
    [InitStep(InitPriority.Two)]
    public class FunctionParamListTrl : TdShowListTrl
    {
        static private Sql paramList = new Sql(typeof(FunctionParamListTrl), "ShowFunctionParamList", "Provide parameter list for a function.");

        private static readonly string[] columnToHide = new string[] {
            "Type", "Nullable", "Max Length", "Decimal Total Digits", "Decimal Fractional Digits", "Table/View?",
            "Char Type",  "Parameter Type", "UDT Name"};

        public FunctionParamListTrl(string location, IConnection connection) : base(location, connection, CreateControl, CreateChildTrl)
        {
            Sql = paramList;
            Parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            Name = Global.GetString(typeof(FunctionParamListTrl), "Parameters");
        }

        public static void Init()
        {
            paramList.Add(SelectStatements.FunctionParamsSql, "Teradata", "6.0");
        }

        protected override void OnQueryDone(object sender)
        {
            FastTable table = FastTable;
            table.BeginLoadData();
            try
            {
                CommonUtils.SetCaption(table, "Parameter Name", "Name");
                int idx = table.Columns.IndexOf("Type");
                // Without a Type column nothing is inserted, yet the finally block still accepts
                // changes and ends the load.
                if (idx < 0) return;
                // Type2 takes Type's position and pushes Type right; for example, Type at 3 gives
                // Type2 at 3, Character Set at 4 and Type at 5.
                table.Columns.Insert(idx, new FastColumn("Type2", typeof(string)));
                CommonUtils.SetCaption(table, "Type2", "Type");
                table.Columns.Insert(++idx, new FastColumn("Character Set", typeof(string)));
                idx = table.Columns.IndexOf("Format");
                // Not Null is placed directly after Format.
                table.Columns.Insert(++idx, new FastColumn("Not Null", typeof(bool)));
                idx = table.Columns.IndexOf("Parameter Type");
                // In/Out is placed directly before Parameter Type, which is hidden afterwards.
                table.Columns.Insert(idx, new FastColumn("In/Out", typeof(string)));
                CommonUtils.HideColumns(table, columnToHide);
                setValueForNewColumns(table);
            }
            finally
            {
                // Accepting changes leaves the derived values as unchanged row data before the
                // load ends.
                table.AcceptChanges();
                table.EndLoadData();
            }
        }

        private void setValueForNewColumns(FastTable table)
        {
            foreach (FastRow row in table.Rows)
            {
                row["Parameter Name"] = row["Parameter Name"].ToString().TrimEnd();
                setType(row);
                setNull(row);
                row["Character Set"] = ConvertUtils.GetCharType(row["Char Type"].ToString());
                // The In/Out text comes from the raw Parameter Type code through ConvertUtils.
                row["In/Out"] = ConvertUtils.GetParamTypeForFunction((string)row["Parameter Type"]);
            }
        }

        /// <summary>
        /// The Nullable flag maps as follows: N gives true, Y gives false, and any other text
        /// leaves Not Null null.
        /// </summary>
        private void setNull(FastRow row)
        {
            if (((string)row["Nullable"]).Equals("N"))
            {
                row["Not Null"] = true;
            }
            else if (((string)row["Nullable"]).Equals("Y"))
            {
                row["Not Null"] = false;
            }
            else
            {
                row["Not Null"] = null;
            }
        }

        private void setType(FastRow row)
        {
            row["Type2"] = ConvertUtils.GetType(row);
        }

        public static Control CreateControl(ShowTrl trl, Control oldControl)
        {
            DovUserControl ctrl = BaseGridViewControl.CheckControl(trl, oldControl, CreateChildTrl);
            ctrl.Trl = trl;
            return ctrl;
        }

        private static ITrl CreateChildTrl(ITrl parent, FastRow row)
        {
            // Rows from a table without a Parameter Name column produce no child.
            if (!row.Table.Columns.Contains("Parameter Name"))
            {
                return null;
            }
            string name = row["Parameter Name"].ToString();
            ColumnTrl.ColumnProperties prop = new ColumnTrl.ColumnProperties();
            prop.DataType = row["Type2"].ToString();
            prop.Key = false;
            // Not Null true gives AllowNull false; false or any non-bool value, such as null,
            // gives true.
            prop.AllowNull = row["Not Null"] is bool ? !((bool)row["Not Null"]) : true;
            prop.Comment = row["Comment"].ToString();
            // The child location appends the encoded parameter name to the parent's location.
            return new ColumnTrl(parent.Location + "/" + TrlParser.Encode(name), parent.Connection, prop);
        }
    }
}
