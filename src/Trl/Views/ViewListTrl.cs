using System;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Settings;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Views
{
	[InitStep(InitPriority.HIGH)]
	public class ViewListTrl : TdBaseListTrl
	{
		public ViewListTrl(string location, IConnection conn)
			: base(location, conn)
		{
            //the Lists are static, this is a common set of DB SQL needed by all schema
            if (TeradataSettings.Instance.UseNonXView)
            {
                Sql = listViewNonX;
            }
            else
            {
                Sql = CommonSql.ListViews;
            }
			
			//used by every schema - name the display or schema name appropriately
			Description = Global.GetString(typeof(ViewListTrl), "Views {0}", Parser.Schema);
			//leaf nodes are added in a follow on call
			//name is displayed in tree structure
			Name = Global.GetString(typeof(ViewListTrl), "Views");
		}

		public static void Init()
		{
			//done statically under module for each schema
			string sql = String.Format(SelectStatements.TablesSqlVX, ("'V'"));
			CommonSql.ListViews.Add(sql, "Teradata", "6.0");
			sql = String.Format(SelectStatements.TablesSqlV, ("'V'"));
			listViewNonX.Add(sql, "Teradata", "6.0");
		}

		protected override ITrl CreateTrl(FastRow row)
		{
			// Without a TableName column no child location can be built, so no node is made.
			if (!row.Table.Columns.Contains("TableName"))
			{
				return null;
			}
			// TrimEnd drops trailing blanks from the name before it is encoded into the location.
			return new ViewTrl(Location + "/" + TrlParser.Encode(row["TableName"].ToString().TrimEnd()),  Connection);
		}

		/// <summary>
		/// Always "Views", whatever the constructor assigned.
		/// </summary>
		public override string Name
		{
			get
			{
				return "Views";
			}
		}

		public override int ImageIndex
		{
			get
			{
				return 115;
			}
		}

		private static Sql listViewNonX = new Sql(typeof(ViewListTrl), "ShowViews", "Show all views for a database(uses V view).");
	}
}
