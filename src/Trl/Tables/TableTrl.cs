/*
 * Represents one table as a TRL node named after its object, with five fixed children under
 * COLUMNS, INDEXES, PROPERTIES, DATA and SCRIPT. Its source, column list and relations each build
 * a fresh child TRL at the matching sub-location and delegate to it, so nothing is cached between
 * calls.
 */
using System;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using Quest.Toad.Util;

namespace Quest.Toad.Teradata.Trl.Tables
{
	public sealed class TableTrl : ObjectTrl, ITrlSource, ITrlDrop, ITrlColumnList, ITrlRelations
	{
		public TableTrl(string location, IConnection conn)
			: base(location, conn)
		{
			Description = Global.GetString(typeof(TableTrl), "Table {0}.{1}", Parser.Schema, Parser.DatabaseObject);
			Name = Parser.DatabaseObject;
		}

		public override int ImageIndex
		{
			get
			{
				return 114;
			}
		}

		public override TrlCollection GetTrls()
		{
			return new TrlCollection(
				new ITrl[]
				{
					new TableColumnListTrl(Location + "/COLUMNS", Connection),
					new TableIndexesListTrl(Location + "/INDEXES", Connection),
					new TablePropertiesTrl(Location + "/PROPERTIES", Connection),
					new TableDataTrl(Location + "/DATA", Connection),
					new TableScriptTrl(Location + "/SCRIPT", Connection)
				});
		}

		#region ITrlSource

		public string Source
		{
			get
			{
				return new TableScriptTrl(Location + "/SCRIPT", Connection).Source;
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
		#endregion

		#region ITrlDrop

		public string GetDropSql(object options)
		{
			// Both names are quoted with any embedded double quote doubled, so schema Samples and
			// table my"t give DROP TABLE "Samples"."my""t";.
			return String.Format("DROP TABLE \"{0}\".\"{1}\";", Parser.Schema.Replace("\"", "\"\""), Parser.DatabaseObject.Replace("\"", "\"\""));
		}

		public ITrl[] GetDropExtraTrls(object options)
		{
			// No other nodes are dropped along with the table; callers get null, not an empty
			// array.
			return null;
		}
		#endregion

		#region ITrlColumnList

		public TrlCollection GetColumnTrls()
		{
			return new TableColumnListTrl(Location + "/COLUMNS", Connection).GetTrls();
		}
		#endregion

		#region ITrlRelations

		public TrlRelation[] GetParents()
		{
			return new TableParentTrl(Location + "/PARENTS", Connection).GetParent();
		}

		public TrlRelation[] GetChildren()
		{
			return new TableChildTrl(Location + "/CHILDREN", Connection).GetChildren();
		}
		#endregion
	}
}
