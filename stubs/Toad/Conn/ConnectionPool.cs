// Stand-in for Toad's physical connection bookkeeping (Quest.Toad.Conn): the provider connections one Toad connection holds open.
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Quest.Toad.Conn
{
    public sealed class ConnectionPool
    {
        private sealed class Entry
        {
            public bool Primary;
            public bool InUse;
            public object Transaction;
            public readonly object Sync = new object();
        }

        private readonly Dictionary<IDbConnection, Entry> entries = new Dictionary<IDbConnection, Entry>();

        public IDbConnection Primary => Find(e => e.Value.Primary);

        public IDbConnection[] All
        {
            get
            {
                lock (entries)
                    return entries.Keys.ToArray();
            }
        }

        public void Add(IDbConnection db, bool primary)
        {
            lock (entries)
                entries[db] = new Entry { Primary = primary, InUse = !primary };
        }

        // A secondary connection nobody uses, now marked as used; null if there is none.
        public IDbConnection TakeFree()
        {
            IDbConnection db = Find(e => !e.Value.Primary && !e.Value.InUse);
            if (db != null)
                Get(db).InUse = true;
            return db;
        }

        public void Release(IDbConnection db)
        {
            Entry entry = Get(db);
            if (entry != null && !entry.Primary)
                entry.InUse = false;
        }

        public object SyncObject(IDbConnection db) => Get(db)?.Sync ?? db;

        public object GetTransaction(IDbConnection db) => Get(db)?.Transaction;

        public void SetTransaction(IDbConnection db, object transaction)
        {
            Entry entry = Get(db);
            if (entry != null)
                entry.Transaction = transaction;
        }

        public void Clear()
        {
            lock (entries)
                entries.Clear();
        }

        private Entry Get(IDbConnection db)
        {
            lock (entries)
                return db != null && entries.TryGetValue(db, out Entry entry) ? entry : null;
        }

        private IDbConnection Find(System.Func<KeyValuePair<IDbConnection, Entry>, bool> match)
        {
            lock (entries)
                return entries.FirstOrDefault(match).Key;
        }
    }
}
