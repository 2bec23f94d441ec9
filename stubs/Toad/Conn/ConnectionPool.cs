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
            public object Transaction;
            public readonly object Sync = new object();
        }

        private readonly Dictionary<IDbConnection, Entry> entries = new Dictionary<IDbConnection, Entry>();

        public IDbConnection Primary
        {
            get
            {
                lock (entries)
                    return entries.Keys.FirstOrDefault();
            }
        }

        public IDbConnection[] All
        {
            get
            {
                lock (entries)
                    return entries.Keys.ToArray();
            }
        }

        public void Add(IDbConnection db)
        {
            lock (entries)
                entries[db] = new Entry();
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
    }
}
