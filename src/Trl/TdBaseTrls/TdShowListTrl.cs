/*
 * Grid list node whose control comes from a show callback and whose children come from a create
 * callback, both supplied by the caller. CreateTrl passes each row together with this node to that
 * callback, so the callback must not be null. OnQueryDone is a hook that subclasses can override
 * to run each time the query finishes.
 */
using System;
using Quest.Toad.Trl;
using Quest.Toad.Db;
using Quest.FastData;

namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
    /// <summary>
    /// Base of the lists shown in a grid, whose children come from a callback.
    /// </summary>
    public class TdShowListTrl : ShowTrl
    {
        private CreateTrlCallback createTrlCallback;

        public TdShowListTrl(string location, IConnection connection, ShowTrlCallback showCallback, CreateTrlCallback createTrlCallback)
            : base(location, connection)
        {
            ShowCallback = showCallback;
            this.createTrlCallback = createTrlCallback;
            QueryDone += new EventHandler(QueryDone_EventHandler);
        }

        protected virtual void OnQueryDone(object sender)
        {
        }

        private void QueryDone_EventHandler(object sender, EventArgs e)
        {
            OnQueryDone(sender);
        }

        protected override ITrl CreateTrl(FastRow row)
        {
            return createTrlCallback(this, row);
        }
    }
}
