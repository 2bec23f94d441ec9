/*
 * Tree node for one macro, whose location is parsed into a schema and an object name that give its
 * Name and a localized Description. Its children are a parameter list at Location/PARAMS and a
 * script node at Location/SCRIPT. The script node runs the DDL query that Init registers for the
 * Teradata 6.0 dialect, so Init must run before scripts are read. Source and GetColumnTrls build
 * new child nodes on each call and do not reuse those from GetTrls.
 */
using System;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Macros
{
	[InitStep(InitPriority.Two)]
	public sealed class MacroTrl : ObjectTrl, ITrlSource, ITrlDrop, ITrlColumnList
	{
		private static Sql sqlMacroScript = new Sql(typeof(MacroTrl), "ShowCreateMacroDDL", "Provide create macro DDL.");

		public MacroTrl(string location, IConnection conn)
			: base(location, conn)
		{
			Description = Global.GetString(typeof(MacroTrl), "Macro {0}.{1}", Parser.Schema, Parser.DatabaseObject);
			Name = Parser.DatabaseObject;
		}

		public static void Init()
		{
			sqlMacroScript.Add(SelectStatements.CreateMacroSql, "Teradata", "6.0");
		}

		public override int ImageIndex
		{
			get
			{
				return 772;
			}
		}

		public override TrlCollection GetTrls()
		{
			return new TrlCollection(
				new ITrl[]
				{
					new MacroParamListTrl(Location + "/PARAMS", Connection),
					CreateScriptTrl()
				});
		}

		private TdBaseScriptTrl CreateScriptTrl()
		{
			TdBaseScriptTrl scriptTrl = new TdBaseScriptTrl(Location + "/SCRIPT", Connection);
			scriptTrl.Sql = sqlMacroScript;
			return scriptTrl;
		}

		#region ITrlSource

		public string Source
		{
			get
			{
				// Each read creates a fresh script node, so nothing from an earlier read is kept.
				return CreateScriptTrl().Source;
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
			// Embedded double quotes are doubled: schema a"b and macro m give DROP MACRO
			// "a""b"."m";.
			return String.Format("DROP MACRO \"{0}\".\"{1}\";", Parser.Schema.Replace("\"", "\"\""), Parser.DatabaseObject.Replace("\"", "\"\""));
		}

		public ITrl[] GetDropExtraTrls(object options)
		{
			return null;
		}
		#endregion

		#region ITrlColumnList

		public TrlCollection GetColumnTrls()
		{
			return new MacroParamListTrl(Location + "/PARAMS", Connection).GetTrls();
		}
		#endregion
	}
}
