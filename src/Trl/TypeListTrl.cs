/*
 * Root node of the Teradata object browser, named with the localised "Types". Its children are
 * list nodes for tables, views, macros, procedures, functions and databases. Each child is located
 * at this node's Location plus the type keyword, such as Location + "TABLE". It reports not being
 * inside a schema and has no parent description or subfolder.
 */
using System.Text;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Trl.Database;
using Quest.Toad.Teradata.Trl.Functions;
using Quest.Toad.Teradata.Trl.Macros;
using Quest.Toad.Teradata.Trl.Procedures;
using Quest.Toad.Teradata.Trl.Views;
using Quest.Toad.Teradata.Trl.Tables;

namespace Quest.Toad.Teradata.Trl
{
    public sealed class TypeListTrl : BaseTrl, ITrlList, ITrlType
    {
        public TypeListTrl(string trl, Connection conn) : base(trl, conn) { }

        public override string Name
        {
            get { return Global.GetString(typeof(TypeListTrl), "Types"); }
        }

        /// <summary>
        /// A new collection and new child nodes are built on every call.
        /// </summary>
        public TrlCollection GetTrls()
        {
            return new TrlCollection(new ITrl[] {
                    new TableListTrl(Location + "TABLE", Connection),
                    new ViewListTrl(Location + "VIEW", Connection),
                    new MacroListTrl(Location + "MACRO", Connection),
                    new ProcedureListTrl(Location + "PROCEDURE", Connection),
                    new FunctionListTrl(Location + "FUNCTION", Connection),
                    new DatabaseListTrl(Location + "DATABASE", Connection)
                    });
        }

        public bool InSchema
        {
            get {  return false; }
        }

        public string ParentDescription
        {
            get { return null; }
        }

        public string SubFolder
        {
            get { return null; }
        }
    }
}
