/*
 * Data tab node that reacts when a query finishes with an error: it replaces the table contents
 * with the error message.
 */
using System;
using Quest.Toad.Trl;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Teradata.Trl.Utils;

namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
    public class TdDataTabShowTrl : DataTabShowTrl
    {
        public TdDataTabShowTrl(string trl, IConnection conn, string file, string topic) : base(trl, conn, file, topic) { 
            QueryDone += new EventHandler(this.QueryDone_EventHandler);
        }

        private void QueryDone_EventHandler(object sender, EventArgs e)
        {
            if (Exception != null) {
                CommonUtils.ReplaceDataWithMessage(FastTable, Exception.Message);
                // The stored exception is cleared once its message has been placed in the table.
                Exception = null;
            }
        }
    }
}
