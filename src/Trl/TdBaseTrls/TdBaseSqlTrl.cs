using System;
using Quest.Toad.Trl;
using Quest.Toad.Db;

namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
    /// <summary>
    /// Base of the Teradata trls that post process their query result.
    /// </summary>
    public class TdBaseSqlTrl : SqlTrl
    {
        public TdBaseSqlTrl(string location, IConnection conn)
            : base(location, conn)
        {
            // Subclasses override OnQueryDone instead of subscribing to QueryDone themselves.
            QueryDone += new EventHandler(QueryDone_EventHandler);
        }

        protected virtual void OnQueryDone(object sender)
        {
        }

        protected void QueryDone_EventHandler(object sender, EventArgs e)
        {
            OnQueryDone(sender);
        }
    }
}
