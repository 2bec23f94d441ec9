// Stand-in for Toad's menu actions (Quest.Toad.ActionManagement, Quest.Toad.Processing) and the DevExpress bar items they hang on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Quest.Toad.Trl;

namespace DevExpress.XtraBars
{
    public class BarItem
    {
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) => Item = item;

        public BarItem Item { get; }
    }
}

namespace Quest.Toad.ActionManagement
{
    // Where an action was invoked: the TRLs selected there.
    public class UIInvocationPoint
    {
        private readonly ITrl[] trls;

        public UIInvocationPoint(params ITrl[] trls) => this.trls = trls ?? new ITrl[0];

        public ITrl[] GetDataTrls() => trls;
    }

    // An action bound to a menu item; the constructor registers it for the item.
    public class UIActionEntry
    {
        private static readonly Dictionary<object, UIActionEntry> entries = new Dictionary<object, UIActionEntry>();

        public UIActionEntry(object item, UIInvocationPoint invocationPoint)
        {
            UIInvocationPoint = invocationPoint;
            lock (entries)
                entries[item] = this;
        }

        public UIInvocationPoint UIInvocationPoint { get; }

        public static UIActionEntry GetUIActionEntry(object item)
        {
            lock (entries)
            {
                UIActionEntry entry;
                return item != null && entries.TryGetValue(item, out entry) ? entry : null;
            }
        }

        // The node the action works on: the first selected TRL.
        public static ITrl GetContextTrl(UIActionEntry entry) => entry == null ? null : entry.UIInvocationPoint.GetDataTrls().FirstOrDefault();
    }
}

namespace Quest.Toad.Processing
{
    // Shows the wait cursor while it lives.
    public sealed class Busy : IDisposable
    {
        private readonly Cursor previous = Cursor.Current;

        public Busy()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose() => Cursor.Current = previous;
    }
}
