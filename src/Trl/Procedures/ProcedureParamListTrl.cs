/*
 * Shows a procedure's parameters. After the shared parameter-list handling, it adds an In/Out
 * column next to the raw SPParameterType column and fills it from that code through ConvertUtils.
 * Loading is ended and changes accepted in the finally block, even when the base or conversion
 * throws.
 */
using System;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Util.Meta;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.Tables;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.Trl.Views;
using Quest.Toad.Teradata.Trl.Utils;

namespace Quest.Toad.Teradata.Trl.Procedures
{
    public class ProcedureParamListTrl : TdBaseParamListTrl
    {
        private readonly string colParamTypeName = "SPParameterType";
        private readonly string colInOutName = "In_Out";

        public ProcedureParamListTrl(string location, IConnection connection)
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
                // The SPParameterType column must be present: the new column takes its index,
                // which pushes the raw column one place to the right.
                int index = table.Columns.IndexOf(colParamTypeName);
                FastColumn column = new FastColumn(colInOutName, typeof(string));
                column.Caption = "In/Out";
                table.Columns.Insert(index, column);
                foreach (FastRow row in table.Rows)
                {
                    // Each row's In/Out text is derived only from that row's own parameter type
                    // code.
                    row[colInOutName] = ConvertUtils.GetParamTypeForProcedure((string)row[colParamTypeName]);
                }
            }
            finally
            {
                table.AcceptChanges();
                table.EndLoadData();
            }
        }
    }
}
