// Stand-in for Toad's utilities (Quest.Toad.Util, .Controls, .Meta): Global, Encryption, ConfirmationForm, the FastTable grid, result metadata.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quest.FastData;

namespace Quest.Toad.Util
{
    public static class Global
    {
        private static Form mainForm;

        // Toad looks the text up in its resources; the stand-in uses it as it is.
        public static string GetString(Type owner, string format, params object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        public static Form MainForm
        {
            get { return mainForm ?? (mainForm = new Form { Text = "Toad" }); }
            set { mainForm = value; }
        }

        // No dialogs are shown in batch mode.
        public static bool BatchMode { get; set; }
    }

    // Reversible scrambling of stored passwords.
    public static class Encryption
    {
        public static string Encrypt(string text) => text == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        public static string Decrypt(string text) => text == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(text));
    }

    public static class ConfirmationForm
    {
        public static DialogResult Show(Icon icon, string message)
        {
            MessageBoxIcon kind = icon == SystemIcons.Warning ? MessageBoxIcon.Warning : icon == SystemIcons.Error ? MessageBoxIcon.Error : MessageBoxIcon.Information;
            return MessageBox.Show(Global.MainForm, message, "Toad", MessageBoxButtons.OK, kind);
        }
    }
}

namespace Quest.Toad.Util.Controls
{
    // A read-only grid of a FastTable: captions as headers, hidden columns hidden.
    public class FastTableGrid : DataGridView
    {
        public FastTableGrid()
        {
            Dock = DockStyle.Fill;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AutoGenerateColumns = false;
        }

        public void LoadTable(FastTable table)
        {
            Rows.Clear();
            Columns.Clear();
            if (table == null || table.Columns.Count == 0)
                return;
            foreach (FastColumn column in table.Columns)
            {
                int index = Columns.Add(column.Name, column.Caption);
                Columns[index].Visible = !column.Hidden;
            }
            foreach (FastRow row in table.Rows)
                Rows.Add(row.ItemArray);
        }

        // One line per visible column: its caption and the value of each row.
        public void LoadProperties(FastTable table)
        {
            Rows.Clear();
            Columns.Clear();
            if (table == null || table.Columns.Count == 0)
                return;
            Columns.Add("Property", "Property");
            for (int i = 0; i < Math.Max(1, table.Rows.Count); i++)
                Columns.Add("Value" + i, "Value");
            for (int c = 0; c < table.Columns.Count; c++)
            {
                if (table.Columns[c].Hidden)
                    continue;
                var values = new List<object> { table.Columns[c].Caption };
                values.AddRange(table.Rows.Select(r => r[c]));
                Rows.Add(values.ToArray());
            }
        }
    }
}

namespace Quest.Toad.Util.Meta
{
    // The columns a result set describes.
    public static class ResultSetMeta
    {
        public static List<FastColumn> ReadColumns(IDataReader reader)
        {
            var columns = new List<FastColumn>();
            for (int i = 0; i < reader.FieldCount; i++)
                columns.Add(new FastColumn(reader.GetName(i), reader.GetFieldType(i) ?? typeof(object)));
            return columns;
        }
    }
}
