/*
 * Lists the functions of a database as a browser node. The constructor picks the V or VX list
 * query from the shared Teradata setting, and Init registers the Teradata 6.0 text of both
 * queries. CreateTrl turns each result row into a FunctionTrl child whose location is built from
 * the row's specific name, function name and function type.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.Dov;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.Settings;

namespace Quest.Toad.Teradata.Trl.Functions
{
    [InitStep(InitPriority.Low)]
    public class FunctionListTrl : TdBaseListTrl
    {
        #region constructors
        public FunctionListTrl(string location, IConnection conn)
        : base(location, conn)
        {
            // The setting is read only here, so changing it later affects only list nodes built
            // afterwards.
            if (TeradataSettings.Instance.UseNonXView)
                Sql = sqlFunctionListV;
            else
                Sql = sqlFunctionListVX;
            Description = Global.GetString(typeof(FunctionListTrl), "Functions {0}", Parser.Schema);
            Name = Global.GetString(typeof(FunctionListTrl), "Functions");
        }
        #endregion

        private static Sql sqlFunctionListVX =  new Sql(typeof(FunctionListTrl), "ShowFunctionListVX", "Provide a list of functions (uses VX view).");
        private static Sql sqlFunctionListV = new Sql(typeof(FunctionListTrl), "ShowFunctionListV", "Provide a list of functions (uses V view).");
        /// <summary>
        /// Adds the Teradata 6.0 statement text to each of the two shared Sql objects that
        /// constructors choose between.
        /// </summary>
        public static void Init()
        {
            sqlFunctionListVX.Add(Quest.Toad.Teradata.SQLs.SelectStatements.FunctionSqlVX,"Teradata","6.0"); 
            sqlFunctionListV.Add(Quest.Toad.Teradata.SQLs.SelectStatements.FunctionSqlV, "Teradata", "6.0");
        }

        protected override ITrl CreateTrl(FastRow row)
        {
            // A row lacking any of the three columns yields null rather than a child. Otherwise
            // the names are trimmed and encoded and joined with '/', for example Location +
            // "/F1/Add/" followed by the string form of whatever GetFunctionType returns for the
            // row's type code.
            if (row.Table.Columns.Contains("SpecificName") && row.Table.Columns.Contains("FunctionName") && row.Table.Columns.Contains("FunctionType"))
            {
                string location = Location + "/" + TrlParser.Encode(row["SpecificName"].ToString().Trim()) + "/" +
                    TrlParser.Encode(row["FunctionName"].ToString().Trim()) + "/" + ConvertUtils.GetFunctionType(row["FunctionType"].ToString()).ToString();
                return new FunctionTrl(location, Connection);
            }
            else
                return null;
        }
        public override string Name
        {
            get
            {
                return "Functions";
            }
        }
        public override int ImageIndex
        {
            get
            {
                return 87;
            }
        }
    }
}
