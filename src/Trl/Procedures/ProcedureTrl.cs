/*
 * Tree node for one Teradata stored procedure, named from the schema and object parsed out of its
 * location. Its children are a parameter list and a script node. Its source and column list are
 * read from new instances of those nodes, and its drop statement is built from the parsed names.
 */
using System;
using System.Data;
using System.Text;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using Quest.Toad.Util;

namespace Quest.Toad.Teradata.Trl.Procedures
{
	public sealed class ProcedureTrl : ObjectTrl, ITrlSource, ITrlDrop, ITrlColumnList
	{
		public ProcedureTrl(string location, IConnection conn)
			: base(location, conn)
		{
			Description = Global.GetString(typeof(ProcedureTrl), "Procedure {0}.{1}", Parser.Schema, Parser.DatabaseObject);
			Name = Parser.DatabaseObject;
		}

		#region BaseObjectTrl Overrides

		public override int ImageIndex
		{
			get
			{
				return 96;
			}
		}

		public override TrlCollection GetTrls()
		{
			return new TrlCollection(
				new ITrl[]
				{
					new ProcedureParamListTrl(Location + "/PARAMS", Connection),
					new ProcedureScriptTrl(Location + "/SCRIPT", Connection)
				}
			   );
		}
		#endregion

		#region ITrlSource

		public string Source
		{
			get
			{
				// Each read builds a fresh script node at Location/SCRIPT and returns that node's
				// Source.
				return new ProcedureScriptTrl(Location + "/SCRIPT", Connection).Source;
			}
		}

		public string RecreateSource
		{
			get
			{
				return Source;
			}
		}
		#endregion

		public string Comment
		{
			get
			{
				return Description;
			}
		}

		#region ITrlDrop

		public string GetDropSql(object options)
		{
			// Double quotes inside names are doubled. For example, schema a"b appears as "a""b" in
			// the statement.
			return String.Format("DROP PROCEDURE \"{0}\".\"{1}\";", Parser.Schema.Replace("\"", "\"\""), Parser.DatabaseObject.Replace("\"", "\"\""));
		}

		public ITrl[] GetDropExtraTrls(object options)
		{
			return null;
		}

		#endregion

		#region ITrlColumnList Members

		public TrlCollection GetColumnTrls()
		{
			return new ProcedureParamListTrl(Location + "/PARAMS", Connection).GetTrls();
		}
		#endregion
	}
}
