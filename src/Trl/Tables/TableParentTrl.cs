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
		
        internal TrlRelation[] GetParent()
        {
            var children = new List<TrlRelation>();
            if (hasError)
            {
                return children.ToArray();
            }

            var table = Data as FastTable;
            if (table.Rows.Count == 0)
            {
                return children.ToArray();
            }
            var pTrl = new TrlParser(this);
            pTrl.Extra = null;
            ITrl parentTrl =  new TableTrl(pTrl.Trl, Connection);
            var trl = new TrlParser(this);
            trl.Extra = null;
            string indexName, tableName, schemaName;
            
            for (int i = 0; i < table.Rows.Count; i++)
			{
                var table_row = table.Rows[i];
                var childTrl = new TrlCollection();
                var parentTableTrl = new TrlCollection();
                indexName = getName(table_row);
                schemaName = table_row["ParentDB"].ToString();
                tableName = table_row["ParentTable"].ToString();
                trl.Schema = schemaName;
                trl.DatabaseObject = tableName;
                ITrl childTableTrl = new TableTrl(trl.Trl, Connection);
                while (i < table.Rows.Count && indexName == getName(table.Rows[i]) &&
                    schemaName == table.Rows[i]["ParentDB"].ToString() &&
                    tableName == table.Rows[i]["ParentTable"].ToString())
                {
                    childTrl.Add(
                        new BaseTrl(pTrl.Trl + "/COLUMNS/" + TrlParser.Encode(table.Rows[i]["ChildKeyColumn"].ToString())));
                    parentTableTrl.Add(
                        new BaseTrl(trl.Trl + "/COLUMNS/" + TrlParser.Encode(table.Rows[i]["ParentKeyColumn"].ToString())));
                    i++;
                }
                i--;
                if (childTableTrl != null && !string.IsNullOrEmpty(indexName))
                {
                    var relation = new TrlRelation(indexName, childTableTrl, parentTableTrl.ToArray(), parentTrl, childTrl.ToArray());
                    children.Add(relation);
                }
			}
            return children.ToArray();
        }     
	}
}
