/*
 * Shows a table's columns in a grid and turns each row into a column node. The constructor sets
 * the column query that Init registers for the Teradata 6.0 dialect and sets the control factory.
 * CreateControl hands the grid a callback that casts the grid's parent node back to this class, so
 * every child is built through CreateTrl.
 */
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Dov;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Trl;
using Quest.Toad.Util;

namespace Quest.Toad.Teradata.Trl.Tables
{
    /// <summary>
    /// Columns of a table: shown like the parameters of a procedure, with the table's column query.
    /// </summary>
    [InitStep(InitPriority.HIGH)]
    public class TableColumnListTrl : TdBaseParamListTrl
    {
        private static Sql tableColumnList = new Sql(typeof(TableColumnListTrl), "ShowTableColumnList", "Provide column list for a table.");

        public TableColumnListTrl(string location, IConnection connection)
            : base(location, connection)
        {
            Sql = tableColumnList;
            ShowCallback = CreateControl;
            Name = Global.GetString(typeof(TableColumnListTrl), "Columns");
        }

        /// <summary>
        /// Because Init and CreateControl are declared with new static, they hide the base class
        /// members rather than override them, and callers must name this class to reach them.
        /// </summary>
        public new static void Init()
        {
            tableColumnList.Add(SelectStatements.TableColumnListSql, "Teradata", "6.0");
        }

        public new static Control CreateControl(ShowTrl trl, Control oldControl)
        {
            BaseGridViewControl gridControl = BaseGridViewControl.CheckControl(trl, oldControl, (parent, row) => ((TableColumnListTrl)parent).CreateTrl(row));
            gridControl.Trl = trl;
            return gridControl;
        }

        protected override ITrl CreateTrl(FastRow row)
        {
            ColumnTrl.ColumnProperties columnProp = new ColumnTrl.ColumnProperties();
            columnProp.DataType = row["Type"].ToString();
            columnProp.DefaultValue = row["Default Value"].ToString();
            // A Not Null cell that is not a bool, such as DBNull, counts as nullable: true gives
            // AllowNull false, and anything else gives true.
            columnProp.AllowNull = row["Not Null"] is bool ? !(bool)row["Not Null"] : true;
            columnProp.Comment = row["CommentString"].ToString();
            return new ColumnTrl(Location + "/" + TrlParser.Encode(row["Name"].ToString()), Connection, columnProp);
        }
    }
}
