/*
 * Shows a macro's parameters through the shared parameter-list handling and then hides the raw
 * SPParameterType column. The base OnQueryDone runs inside this method's load bracket, and the
 * finally block still accepts changes and ends loading if it throws.
 */
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.Trl.Tables;

namespace Quest.Toad.Teradata.Trl.Macros
{
    public class MacroParamListTrl : TdBaseParamListTrl
    {
        public MacroParamListTrl(string location, IConnection connection)
            : base(location, connection)
        {
          

        }
        protected override void OnQueryDone(object sender)
        {
            FastTable table = FastTable;
            table.BeginLoadData();
            try
            {
                base.OnQueryDone(sender);            
                // The base returns before hiding any columns when Nullable or UpperCaseFlag is
                // absent, so this call still hides the code in that case.
                FastUtil.HideColumn(table, "SPParameterType");
            }
            finally
            {
                table.AcceptChanges();
                table.EndLoadData();
            }
        }
    }
}
