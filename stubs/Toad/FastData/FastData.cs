// Stand-in for Toad's Quest.FastData: a light result table (FastTable, FastColumn, FastRow) with captions and hidden columns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using Quest.Toad.Db;

namespace Quest.FastData
{
    public class FastTable : IEnumerable
    {
        public FastTable()
        {
            Columns = new FastColumnCollection(this);
            Rows = new FastRowCollection();
        }

        public string TableName { get; set; }
        public FastColumnCollection Columns { get; }
        public FastRowCollection Rows { get; }
        public PropertyCollection ExtendedProperties { get; } = new PropertyCollection();

        public FastRow AddRow(params object[] values)
        {
            var row = new FastRow(this);
            for (int i = 0; i < Columns.Count; i++)
                row.Values.Add(values != null && i < values.Length ? values[i] : DBNull.Value);
            Rows.Add(row);
            return row;
        }

        // The stand-in keeps no change notifications or row states, so these only mark the calls.
        public void BeginLoadData() { }

        public void EndLoadData() { }

        public void AcceptChanges() { }

        public DataTable GetDataTable(IConnection connection)
        {
            var result = new DataTable(TableName ?? string.Empty);
            foreach (FastColumn column in Columns)
            {
                string name = column.Name ?? string.Empty;
                for (int n = 1; name.Length > 0 && result.Columns.Contains(name); n++)
                    name = column.Name + n;
                DataColumn dc = result.Columns.Add(name, column.DataType ?? typeof(object));
                dc.Caption = column.Caption;
            }
            foreach (FastRow row in Rows)
            {
                object[] values = row.ItemArray;
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] == null)
                        values[i] = DBNull.Value;
                }
                result.Rows.Add(values);
            }
            result.AcceptChanges();
            return result;
        }

        public IEnumerator GetEnumerator() => Rows.GetEnumerator();
    }

    public class FastColumn
    {
        private string caption;

        public FastColumn(string name, Type dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public string Name { get; set; }
        public Type DataType { get; set; }
        public bool Hidden { get; set; }
        public FastTable Table { get; internal set; }

        public string Caption
        {
            get { return caption ?? Name; }
            set { caption = value; }
        }

        public override string ToString() => Name;
    }

    // Columns inserted after rows exist get DBNull in those rows.
    public class FastColumnCollection : Collection<FastColumn>
    {
        private readonly FastTable table;

        internal FastColumnCollection(FastTable table)
        {
            this.table = table;
        }

        public FastColumn this[string name]
        {
            get
            {
                int index = IndexOf(name);
                return index < 0 ? null : this[index];
            }
        }

        public FastColumn Add(string name, Type dataType)
        {
            var column = new FastColumn(name, dataType);
            Add(column);
            return column;
        }

        // Exact name first, then ignoring case (as DataTable does).
        public int IndexOf(string name)
        {
            int index = Items.ToList().FindIndex(c => c.Name == name);
            return index >= 0 ? index : Items.ToList().FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public bool Contains(string name) => IndexOf(name) >= 0;

        protected override void InsertItem(int index, FastColumn column)
        {
            base.InsertItem(index, column);
            column.Table = table;
            foreach (FastRow row in table.Rows)
                row.Values.Insert(index, DBNull.Value);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            foreach (FastRow row in table.Rows)
                row.Values.Clear();
        }
    }

    public class FastRowCollection : List<FastRow>
    {
    }

    public class FastRow
    {
        internal readonly List<object> Values = new List<object>();

        internal FastRow(FastTable table) => Table = table;

        public FastTable Table { get; }

        public object[] ItemArray => Values.ToArray();

        public object this[int index]
        {
            get { return Values[index]; }
            set { Values[index] = value; }
        }

        public object this[string columnName]
        {
            get { return Values[Ordinal(columnName)]; }
            set { Values[Ordinal(columnName)] = value; }
        }

        public bool IsNull(string columnName)
        {
            object value = this[columnName];
            return value == null || value is DBNull;
        }

        private int Ordinal(string columnName)
        {
            int index = Table.Columns.IndexOf(columnName);
            if (index < 0)
                throw new ArgumentException(string.Format("Column '{0}' does not belong to table {1}.", columnName, Table.TableName));
            return index;
        }
    }

    public static class FastUtil
    {
        public static void HideColumn(FastTable table, string columnName)
        {
            FastColumn column = table.Columns[columnName];
            if (column != null)
                column.Hidden = true;
        }
    }

    // How a result is read into a FastTable.
    public enum FastReadOptions
    {
        All
    }
}
