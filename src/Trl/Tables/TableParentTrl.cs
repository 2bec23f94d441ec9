/*
 * Builds the foreign-key relations from a table to its parent tables out of the rows returned by
 * the parent-reference query. The constructor chooses that query, and the base class supplies
 * schema and object name as parameters and sets hasError once the query is done. GetParent must
 * therefore run after the query, reading Data as a FastTable. It walks the rows in groups:
 * adjacent rows with the same key name, parent database and parent table form one TrlRelation,
 * with child and parent column trls paired by position.
 */
using System.Collections.Generic;
using Quest.Toad.Db;
using Quest.FastData;
using Quest.Toad.Trl;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.Trl.Tables;

namespace Quest.Toad.Teradata.Trl.Tables
{
	/// <summary>
	/// Provide Parent Tables
	/// </summary>
	public class TableParentTrl : TdBaseTableReferencesTrl
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="TableParentTrl"/> class.
		/// </summary>
		/// <param name="trl">The TRL.</param>
		/// <param name="connection">The connection.</param>
		public TableParentTrl(string trl, IConnection connection)
			: base(trl, connection)
		{
			Sql = ListTablesParents;
		}
		
        /// <summary>
        /// Returns an empty array after a failed query or an empty result.
        /// </summary>
        internal TrlRelation[] GetParent()
        {
            var parents = new List<TrlRelation>();
            if (hasError)
            {
                return parents.ToArray();
            }

            var table = Data as FastTable;
            if (table.Rows.Count == 0)
            {
                return parents.ToArray();
            }
            // With Extra cleared, this node's trl serves as the child table trl and as the prefix
            // for the child column trls.
            var childTrlParser = new TrlParser(this);
            childTrlParser.Extra = null;
            ITrl childTableTrl =  new TableTrl(childTrlParser.Trl, Connection);
            // One parser is reused for every group, and its Schema and DatabaseObject are
            // overwritten per parent table.
            var parentTrlParser = new TrlParser(this);
            parentTrlParser.Extra = null;
            string indexName, tableName, schemaName;
            
            for (int i = 0; i < table.Rows.Count; i++)
			{
                var table_row = table.Rows[i];
                var childKeys = new TrlCollection();
                var parentKeys = new TrlCollection();
                indexName = getName(table_row);
                schemaName = table_row["ParentDB"].ToString();
                tableName = table_row["ParentTable"].ToString();
                parentTrlParser.Schema = schemaName;
                parentTrlParser.DatabaseObject = tableName;
                ITrl parentTableTrl = new TableTrl(parentTrlParser.Trl, Connection);
                // The inner loop relies on rows of one key being adjacent. For example, rows
                // (FK1,db,P,a,x), (FK1,db,P,b,y) and (FK2,...) give FK1 child keys a,b and parent
                // keys x,y.
                while (i < table.Rows.Count && indexName == getName(table.Rows[i]) &&
                    schemaName == table.Rows[i]["ParentDB"].ToString() &&
                    tableName == table.Rows[i]["ParentTable"].ToString())
                {
                    childKeys.Add(
                        new BaseTrl(childTrlParser.Trl + "/COLUMNS/" + TrlParser.Encode(table.Rows[i]["ChildKeyColumn"].ToString())));
                    parentKeys.Add(
                        new BaseTrl(parentTrlParser.Trl + "/COLUMNS/" + TrlParser.Encode(table.Rows[i]["ParentKeyColumn"].ToString())));
                    i++;
                }
                // Steps back one row so the for loop's increment lands on the first row of the
                // next group; without this that row would be skipped.
                i--;
                // Groups whose name, taken from IndexName or else IndexId, is empty produce no
                // relation.
                if (parentTableTrl != null && !string.IsNullOrEmpty(indexName))
                {
                    parents.Add(new TrlRelation(indexName, parentTableTrl, parentKeys.ToArray(), childTableTrl, childKeys.ToArray()));
                }
			}
            return parents.ToArray();
        }     
	}
}
