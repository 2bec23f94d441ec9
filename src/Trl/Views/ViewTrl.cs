/*
 * Represents one database view as a browser node with three children: columns, data and script,
 * each placed under the view's location. The source, column list and drop interfaces are met by
 * building new ViewScriptTrl or ViewColumnListTrl nodes on each call rather than keeping state.
 * The comment is simply the node's description text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.Tables;




namespace Quest.Toad.Teradata.Trl.Views
{
    public sealed class ViewTrl : ObjectTrl, ITrlSource, ITrlColumnList, ITrlDrop
    {
        
        public ViewTrl(string location, IConnection conn)
            : base(location, conn)
        {
            Description = Global.GetString(typeof(ViewTrl), "View {0}.{1}", Parser.Schema, Parser.DatabaseObject);
            Name = Parser.DatabaseObject;
        }




        public static void Init()
        {

        }


        public override int ImageIndex
        {
            get
            {
                return 115;
            }
        }

        public override TrlCollection GetTrls()
        {
            return new TrlCollection(
                new ViewColumnListTrl(Location + "/COLUMNS", Connection),
                new TableDataTrl(Location + "/DATA", Connection),
                new ViewScriptTrl(Location + "/SCRIPT", Connection));
        }


        public string Source
        {
            get
            {
                // A new script node is built on every read, and nothing is kept on this object.
                return new ViewScriptTrl(this.Location + "/SCRIPT", this.Connection).Source;
            }
        }

        public string RecreateSource
        {
            get
            {
                // Recreating a view uses the same text as its source.
                return Source;
            }
        }

        public string Comment
        {
            get
            {
                return this.Description;
            }
        }

        public TrlCollection GetColumnTrls()
        {
            return new ViewColumnListTrl(Location + "/COLUMNS", Connection).GetTrls();
        }

        public string GetDropSql(object options)
        {
            // Each name is wrapped in double quotes with embedded quotes doubled, so schema Sales
            // and view A"B give DROP VIEW "Sales"."A""B";.
            return string.Format("DROP VIEW \"{0}\".\"{1}\";", Parser.Schema.Replace("\"", "\"\""),
                Parser.DatabaseObject.Replace("\"", "\"\""));
        }

        public ITrl[] GetDropExtraTrls(object options)
        {
            // No other objects are dropped together with a view.
            return null;
        }
    }
}
