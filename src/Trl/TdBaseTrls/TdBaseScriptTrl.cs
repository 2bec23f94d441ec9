/*
 * Base for nodes that show an object's DDL in a script control. The constructor binds the schema
 * and object name as query parameters. GetScript concatenates the last column of every result row
 * into one text, and Source and RecreateSource both return that text.
 */
using System.Text;
using System.Windows.Forms;
using Quest.Toad.Trl;
using Quest.Toad.Db;
using Quest.FastData;
using Quest.Toad.Teradata.Dov;

namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
    /// <summary>
    /// Base of the trls giving the DDL of an object.
    /// </summary>
    public class TdBaseScriptTrl : ShowTrl, ITrlSource
    {
        internal static string cannotGetDDL = "-- Cannot get the DDL of this object.";

        public TdBaseScriptTrl(string uri, IConnection conn)
            : base(uri, conn)
        {
            Parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            ShowCallback = new ShowTrlCallback(CreateControl);
        }

        /// <summary>
        /// The DDL: the text of the last column of every row joined
        /// </summary>
        internal virtual string GetScript()
        {
            FastTable table = FastTable;
            StringBuilder script = new StringBuilder();
            if (table != null && table.Columns.Count > 0)
            {
                foreach (FastRow row in table.Rows)
                {
                    // Rows are joined with no separator, so a DDL split over rows must carry its
                    // own line breaks: rows "CREATE " and "VIEW v" give "CREATE VIEW v".
                    script.Append(row[table.Columns.Count - 1].ToString());
                }
            }
            // No table, no columns, no rows or only empty cells all lead to the fixed message,
            // never to an empty string.
            if (script.Length > 0)
                return script.ToString();
            else
                return cannotGetDDL;
        }

        public string Source
        {
            get
            {
                return GetScript();
            }
        }

        public string RecreateSource
        {
            get
            {
                return Source;
            }
        }

        public string Comment
        {
            get
            {
                return Description;
            }
        }

        private static Control CreateControl(ShowTrl trl, Control oldControl)
        {
            return new TeradataScriptControl().CreateScriptControl(trl, oldControl);
        }
    }
}
