/*
 * Shows a view's columns as a grid. The query is filled with the schema and view name parsed from
 * the location. When rows arrive, OnQueryDone inserts display columns (Type2, Character Set, Not
 * Null, Case Specific, Uppercase2), hides the raw source columns and fills the new ones for each
 * row. Init registers the statement text for Teradata 6.0 at start-up. Choosing a row yields a
 * ColumnTrl whose key, unique and nullability flags come from the derived and raw values.
 */
using System;
using System.Linq;
using System.Text;
using Quest.Toad.Db;
using Quest.FastData;
using Quest.Toad.Trl;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Util;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Trl.Tables;
using Quest.Toad.Loading;

namespace Quest.Toad.Teradata.Trl.Views {
    [InitStep(InitPriority.Two)]
    public class ViewColumnListTrl : TdShowListTrl {
        private static readonly string[] columnToHide = new string[] {
            "Type", "Nullable", "Max Length", "Decimal Total Digits", "Decimal Fractional Digits",  "Range Low",
            "Range High",  "UpperCase", "Table/View?", "Indexed?", "Unique?", "Primary?", "Column Constraint",
            "Char Type", "Title", "IdCol Type", "UDT Name", "ColumnId", "Column Type"
        };

        private static Sql columnList = new Sql(typeof(ViewColumnListTrl), "ShowColumnList", "Provide column list for a view.");

        public ViewColumnListTrl(string location, IConnection connection)
            : base(location, connection, CreateControl, CreateChildTrl) {
            Sql = columnList;
            Parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            Name = Global.GetString(typeof(ViewColumnListTrl), "Columns");
        }

        public static void Init() {
            columnList.Add(SelectStatements.ViewColumnListSql, "Teradata", "6.0");
        }

        protected override void OnQueryDone(object sender) {
            FastTable table = FastTable;
            table.BeginLoadData();
            try {
                CommonUtils.SetCaption(table, "Column Name", "Name");
                int idx = table.Columns.IndexOf("Type");
                // Without a Type column nothing is inserted, but the finally block still accepts
                // changes and ends the load.
                if (idx < 0) return;
                // Type2 takes Type's position; for example, Type at 2 gives Type2 at 2, Character
                // Set at 3 and Type at 4.
                table.Columns.Insert(idx, new FastColumn("Type2", typeof(string)));
                CommonUtils.SetCaption(table, "Type2", "Type");
                table.Columns.Insert(++idx, new FastColumn("Character Set", typeof(string)));
                idx = table.Columns.IndexOf("Format");
                // A missing Format or UpperCase column stops insertion at that point; columns
                // already added stay empty and no values are filled.
                if (idx < 0) return;
                table.Columns.Insert(++idx, new FastColumn("Not Null", typeof(bool)));
                idx = table.Columns.IndexOf("UpperCase");
                if (idx < 0) return;
                // Case Specific takes UpperCase's position and Uppercase2 follows it, so UpperCase
                // moves two places right.
                table.Columns.Insert(idx, new FastColumn("Case Specific", typeof(string)));
                table.Columns.Insert(++idx, new FastColumn("Uppercase2", typeof(string)));
                CommonUtils.SetCaption(table, "Uppercase2", "Uppercase");
                CommonUtils.HideColumns(table, columnToHide);
                setValueForNewColumns(table);
            } finally {
                table.AcceptChanges();
                table.EndLoadData();
            }
        }

        private void setValueForNewColumns(FastTable table) {
            foreach (FastRow row in table.Rows) {
                // The as cast yields null for non-string values, and null or empty names are left
                // untouched.
                string colName = row["Column Name"] as string;
                if (!string.IsNullOrEmpty(colName)) {
                    row["Column Name"] = colName.Trim();
                }
                setType(row);
                setNull(row);
                setCaseSpecificAndUppercase(row);
                row["Character Set"] = ConvertUtils.GetCharType(row["Char Type"].ToString());
            }
        }

        /// <summary>
        /// The Nullable flag maps as follows: N gives true, Y gives false, and any other text
        /// leaves Not Null null.
        /// </summary>
        private void setNull(FastRow row) {
            if (((string)row["Nullable"]).Equals("N")) {
                row["Not Null"] = true;
            } else if (((string)row["Nullable"]).Equals("Y")) {
                row["Not Null"] = false;
            } else {
                row["Not Null"] = null;
            }
        }


        private void setType(FastRow row) {
            row["Type2"] = ConvertUtils.GetType(row);
        }

        public static Control CreateControl(ShowTrl trl, Control oldControl) {
            DovUserControl ctrl = BaseGridViewControl.CheckControl(trl, oldControl, CreateChildTrl);
            ctrl.Trl = trl;
            return ctrl;
        }

        private static ITrl CreateChildTrl(ITrl parent, FastRow row) {
            if (row.Table.Columns.Contains("Column Name") == false) return null;

            string name = row["Column Name"].ToString();
            ColumnTrl.ColumnProperties prop = new ColumnTrl.ColumnProperties();
            prop.DataType = row["Type2"].ToString();
            // Key is set only when Primary? holds P and UniqueKey only when Unique? holds Y;
            // DBNull gives false for both.
            prop.Key = row["Primary?"] is DBNull ? false : row["Primary?"].ToString().Equals("P");
            prop.UniqueKey = row["Unique?"] is DBNull ? false : row["Unique?"].ToString().Equals("Y");
            // Not Null true gives AllowNull false; false or any non-bool value gives true.
            prop.AllowNull = row["Not Null"] is bool ? !((bool)row["Not Null"]) : true;
            return new ColumnTrl(parent.Location + "/" + TrlParser.Encode(name), parent.Connection, prop);
        }

        /// <summary>
        /// Only CF and CV types get values. C gives Specific with a blank Uppercase, U gives Not
        /// Specific with Uppercase, N gives Not Specific with a blank, and B gives Specific with
        /// Uppercase. Any other type leaves both columns empty.
        /// </summary>
        private static void setCaseSpecificAndUppercase(FastRow row) {
            if (((string)row["Type"]).Equals("CF") || ((string)row["Type"]).Equals("CV")) {
                switch ((string)row["UpperCase"]) {
                    case "C":
                        row["Uppercase2"] = String.Empty;
                        row["Case Specific"] = "Specific";
                        break;
                    case "U":
                        row["Uppercase2"] = "Uppercase";
                        row["Case Specific"] = "Not Specific";
                        break;
                    case "N":
                        row["Uppercase2"] = String.Empty;
                        row["Case Specific"] = "Not Specific";
                        break;
                    case "B":
                        row["Uppercase2"] = "Uppercase";
                        row["Case Specific"] = "Specific";
                        break;
                    default:
                        // For an unrecognised flag such as X, both columns read "Unknown
                        // UpperCaseFlag - X".
                        row["Uppercase2"] = string.Format("Unknown UpperCaseFlag - {0}", (string)row["UpperCase"]);
                        row["Case Specific"] = string.Format("Unknown UpperCaseFlag - {0}", (string)row["UpperCase"]);
                        break;
                }
            } else {
                row["Uppercase2"] = String.Empty;
                row["Case Specific"] = String.Empty;
            }
        }
    }
}
