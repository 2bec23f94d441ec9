/*
 * Lists the SQL procedures of a database as a browser node. The constructor picks the V or VX list
 * query from the Teradata setting, Init builds both from the table-listing statements with the
 * object kind set to 'P', and CreateTrl makes a ProcedureTrl child for each row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Teradata.Settings;

namespace Quest.Toad.Teradata.Trl.Procedures
{
    [InitStep(InitPriority.Low)]
    public class ProcedureListTrl : TdBaseListTrl
    {        
        public ProcedureListTrl(string location, IConnection conn)
            : base(location, conn)
        {
            // The setting is read only here, so only nodes built after a change use the other
            // view.
            if (TeradataSettings.Instance.UseNonXView)
                Sql = sqlProcedureListV;
            else
                Sql = sqlProcedureListVX;

            Description = Global.GetString(typeof(ProcedureListTrl), "Procedures {0}", Parser.Schema);
            Name = Global.GetString(typeof(ProcedureListTrl), "Procedures");
        }              

        private static Sql sqlProcedureListVX = new Sql(typeof(ProcedureListTrl), "ShowProcedureListVX", "Provide a list of SQL procedures (uses VX view).");
        private static Sql sqlProcedureListV = new Sql(typeof(ProcedureListTrl), "ShowProcedureListV", "Provide a list of SQL procedures (uses V view).");
        public static void Init()
        {
            // The quotes are part of the value, so the formatted statement receives the string
            // literal 'P'.
            string tableKind = "'P'";
            string sqlString = string.Format(Quest.Toad.Teradata.SQLs.SelectStatements.TablesSqlVX, tableKind);
            sqlProcedureListVX.Add(sqlString,"Teradata","6.0");

            sqlString = string.Format(Quest.Toad.Teradata.SQLs.SelectStatements.TablesSqlV, tableKind);
            sqlProcedureListV.Add(sqlString,"Teradata","6.0");
        }

        protected override ITrl CreateTrl(FastRow row)
        {
            // Without a TableName column no child is made. TrimEnd strips only trailing padding,
            // unlike the function list, which trims both ends.
            if (!row.Table.Columns.Contains("TableName"))
                return null;
            return new ProcedureTrl(Location + "/" +
                TrlParser.Encode(row["TableName"].ToString().TrimEnd()), Connection);

        }
        public override string Name
        {
            get
            {
                return "Procedures";
            }
        }
        public override int ImageIndex
        {
            get
            {
                return 96;
            }
        }
    }
}
