/*
 * Lists the macros of a schema. The constructor picks the V-view or VX-view statement according to
 * the UseNonXView setting. Init registers both statements from the shared table-list templates at
 * start-up. Each result row becomes a MacroTrl located under this list.
 */
using Quest.Toad.Db;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Loading;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Settings;
using Quest.Toad.Teradata.Trl.Tables;
using Quest.Toad.Trl;
using Quest.FastData;

namespace Quest.Toad.Teradata.Trl.Macros
{
    [InitStep(InitPriority.Two)]
    public class MacroListTrl : TdBaseListTrl
    {
        static private Sql sqlMacroListVX = new Sql(typeof (MacroListTrl), "ShowMacroListVX", "Provide a list of macros (uses VX view).");
        static private Sql sqlMacroListV = new Sql(typeof (MacroListTrl), "ShowMacroListV", "Provide a list of macros (uses V view).");

        public MacroListTrl(string location, IConnection conn)
            : base(location, conn)
        {
            if (TeradataSettings.Instance.UseNonXView)
            {
                Sql = sqlMacroListV;
            }
            else
            {
                Sql = sqlMacroListVX;
            }
            Description = Global.GetString(typeof(MacroListTrl), "Macros {0}", Parser.Schema);
            Name = Global.GetString(typeof(MacroListTrl), "Macros");
        }

        public static void Init()
        {
            // The quoted literal 'M' fills the template's placeholder, in the same way for both
            // views.
            string sql = string.Format(SelectStatements.TablesSqlVX, "'M'");
            sqlMacroListVX.Add(sql, "Teradata", "6.0");
            sql = string.Format(SelectStatements.TablesSqlV, "'M'");
            sqlMacroListV.Add(sql, "Teradata", "6.0");
        }

        protected override ITrl CreateTrl(FastRow row)
        {
            // Rows from a table without a TableName column produce no child.
            if (!row.Table.Columns.Contains("TableName"))
            {
                return null;
            }
            // Trailing spaces are trimmed from the name before encoding it into the child path.
            return new MacroTrl(Location + "/" + TrlParser.Encode(row["TableName"].ToString().TrimEnd()), Connection);
        }

        /// <summary>
        /// The getter returns this fixed text regardless of what the constructor assigned through
        /// the base setter.
        /// </summary>
        public override string Name => "Macros";

        public override int ImageIndex => 772;
    }
}
