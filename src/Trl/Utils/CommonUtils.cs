/*
 * Helpers that shape query result tables before they are shown. Hiding or captioning a column
 * happens only when the column exists, so names that are missing are skipped silently. The table's
 * whole content can be replaced by a single message, and code snippets can be read from XML text.
 */
using System.Xml;
using Quest.FastData;
using ActiproSoftware.SyntaxEditor;

namespace Quest.Toad.Teradata.Trl.Utils
{
    internal static class CommonUtils
    {
        internal static void HideColumns(FastTable table, string[] columns)
        {
            foreach (string column in columns)
            {
                if (table.Columns.Contains(column))
                    FastUtil.HideColumn(table, column);
            }
        }

        internal static void SetCaption(FastTable table, string column, string caption)
        {
            if (table.Columns.Contains(column))
                table.Columns[column].Caption = caption;
        }

        /// <summary>
        /// Replaces the table's content by one row holding the message
        /// </summary>
        internal static void ReplaceDataWithMessage(FastTable table, string message)
        {
            table.Rows.Clear();
            table.Columns.Clear();
            table.Columns.Add("Message", typeof(string));
            table.AddRow(new object[] { message });
        }

        internal static CodeSnippet GetSnippetFromText(string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.InnerXml = text;
            CodeSnippet[] snippets = CodeSnippet.LoadFromXml(doc, false);
            // Only the first snippet is returned, and XML with no snippets gives null; text that
            // is not well-formed XML makes the InnerXml assignment throw.
            return snippets != null && snippets.Length > 0 ? snippets[0] : null;
        }
    }
}
