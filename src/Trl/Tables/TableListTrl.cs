/*
 * Builds a database's Tables node as a list TRL fed by SQL. Init registers Teradata 6.0 text for
 * two queries, both formatted from SelectStatements with table kind 'T'. The constructor uses
 * listTableNonX when UseNonXView is set and CommonSql.ListTables otherwise. CreateTrl then turns
 * each result row into a TableTrl child under this node's location.
 */
using System;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Settings;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Tables
{
	[InitStep(InitPriority.HIGH)]
	public class TableListTrl : TdBaseListTrl
	{
		public TableListTrl(string location, IConnection conn)
			: base(location, conn)
		{
			if (TeradataSettings.Instance.UseNonXView)
			{
				Sql = listTableNonX;
			}
			else
			{
				Sql = CommonSql.ListTables;
			}
			Description = Global.GetString(typeof(TableListTrl), "Tables {0}", Parser.Schema);
			Name = Global.GetString(typeof(TableListTrl), "Tables");
		}

		public static void Init()
		{
			string sql = String.Format(SelectStatements.TablesSqlVX, ("'T'"));
			CommonSql.ListTables.Add(sql, "Teradata", "6.0");
			sql = String.Format(SelectStatements.TablesSqlV, ("'T'"));
			listTableNonX.Add(sql, "Teradata", "6.0");
		}

		protected override ITrl CreateTrl(FastRow row)
		{
			// A result without a TableName column gives null instead of a child.
			if (!row.Table.Columns.Contains("TableName"))
			{
				return null;
			}
			return new TableTrl(Location + "/" + TrlParser.Encode(row["TableName"].ToString().TrimEnd()), Connection);
		}

		public override string Name
		{
			get
			{
				return "Tables";
			}
		}

		public override int ImageIndex
		{
			get
			{
				return 114;
			}
		}

		private static Sql listTableNonX = new Sql(typeof(TableListTrl), "ShowTables", "Show all tables for a database(uses V view).");
	}
}
