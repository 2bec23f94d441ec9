/*
 * Produces the CREATE FUNCTION script for one function. Init formats the shared create-function
 * statement with "F" and registers it for Teradata 6.0, the constructor attaches that query, and
 * GetScript joins the returned pieces into one script.
 */
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.ConnectionProvider;
using System.Text;
using Quest.Toad.Teradata.SQLs;




namespace Quest.Toad.Teradata.Trl.Functions
{
    [InitStep(InitPriority.Low)]
    public sealed class FunctionScriptTrl : TdBaseScriptTrl
    {


        #region constructors
        public FunctionScriptTrl(string uri, IConnection conn)
            : base(uri, conn)
        {
            Sql = sqlFunctionScript;
        }
        #endregion

        public static void Init()
        {
            string sqlString = string.Format(SelectStatements.CreateFunctionSql,"F");      
            sqlFunctionScript.Add(sqlString, "Teradata", "6.0");

           
        }

        internal override string GetScript()
        {          
            FastTable table = FastTable;
            StringBuilder function = new StringBuilder();
            if (table != null && table.Rows.Count > 0)
            {
                //Concatenate all the partial strings to get teh complete DDL string
                foreach (FastRow row in table.Rows)
                {
                    // Column 3 is taken by position, and pieces are appended in the order the rows
                    // arrive with no separator, so the query's row order decides the text.
                    function.Append(row[3].ToString());
                }
            }
            // A null table, no rows or only empty pieces all give the cannotGetDDL text instead of
            // an empty script.
            if (function.Length > 0)
                return function.ToString();
            else
                return cannotGetDDL;
        }

        private static Sql sqlFunctionScript = new Sql(typeof(FunctionScriptTrl), "ShowCreateFunctionDDL", "Provide create function DDL.");

        
    }
}
