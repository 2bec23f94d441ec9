/*
 * Builds the foreign keys by which other tables reference this table. The constructor attaches the
 * child-reference query, and GetChildren walks its rows, folding consecutive rows that share a key
 * name, child database and child table into one TrlRelation. Each relation pairs this table's key
 * columns with the child table's columns. The rows must arrive sorted so that the columns of one
 * key are adjacent, or a key splits into several relations.
 */
using System.Collections.Generic;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.TdBaseTrls;



namespace Quest.Toad.Teradata.Trl.Tables
{
    public class TableChildTrl : TdBaseTableReferencesTrl
    {
        public TableChildTrl(string trl, IConnection connection)
            : base(trl, connection)
        {
            Sql = ListTablesChildren;
        }

        internal TrlRelation[] GetChildren()
        {
            List<TrlRelation> list = new List<TrlRelation>();

            // If we have an error in loading the list, don't throw an exception.
            if (hasError)
                return list.ToArray();

            // set the table of foreign keys
            FastTable foreignKeys = Data as FastTable;

            // 0 rows means no data returned.
            if (foreignKeys.Rows.Count == 0)
                return list.ToArray();

            // Both parsers start from this node's path with Extra cleared. Only the child parser
            // is retargeted for each key, so the parent table path stays fixed.
            TrlParser parentTrlParser = new TrlParser(this);
            parentTrlParser.Extra = null;

            TrlParser childTrlParser = new TrlParser(this);
            childTrlParser.Extra = null;


            ITrl tableTrl = new TableTrl(parentTrlParser.Trl, Connection);

            // There is no increment here. The inner while advances i, so each outer pass consumes
            // one whole key group.
            for (int i = 0; i < foreignKeys.Rows.Count; )
            {
                FastRow row = foreignKeys.Rows[i];

                TrlCollection parentKeys = new TrlCollection();
                TrlCollection childKeys = new TrlCollection();

                string name = getName(row);
                string schema = row["ChildDB"].ToString();
                string dbObject = row["ChildTable"].ToString();

                childTrlParser.Schema = schema;
                childTrlParser.DatabaseObject = dbObject;
                ITrl secondTableTrl = new TableTrl(childTrlParser.Trl, Connection);

                // Example: rows (FK1,db,T,a,x), (FK1,db,T,b,y) and (FK2,db,U,c,z) give FK1 with
                // child columns a,b and parent columns x,y on the first pass, and FK2 with c and z
                // on the second pass.
                while (i < foreignKeys.Rows.Count && name == getName(foreignKeys.Rows[i]) &&
                       schema == foreignKeys.Rows[i]["ChildDB"].ToString() &&
                       dbObject == foreignKeys.Rows[i]["ChildTable"].ToString())
                {
                    // Child and parent columns are added in pairs, so position k in both arrays
                    // refers to the same column pairing.
                    childKeys.Add(new BaseTrl(childTrlParser.Trl + "/COLUMNS/" + TrlParser.Encode((foreignKeys.Rows[i]["ChildKeyColumn"]).ToString())));
                    parentKeys.Add(new BaseTrl(parentTrlParser.Trl + "/COLUMNS/" + TrlParser.Encode((foreignKeys.Rows[i]["ParentKeyColumn"]).ToString())));
                    ++i; // Increment row counter here because it is used in while statement.
                }

                // A group whose key name is null or empty is consumed but produces no relation.
                if (secondTableTrl != null && !string.IsNullOrEmpty(name))
                    list.Add(new TrlRelation(name, tableTrl, parentKeys.ToArray(), secondTableTrl, childKeys.ToArray()));


            }
            return list.ToArray();
        }
    }
}
