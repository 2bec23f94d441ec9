using System.Data;
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Dov;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Tables
{
	[InitStep(InitPriority.HIGH)]
    public sealed class TablePropertiesTrl : TdBaseSqlTrl, ITrlShowExtended
	{
		public TablePropertiesTrl(string uri, IConnection conn)
			: base(uri, conn)
		{
			// Sets the query that gets the metadata to run against the database.
			Sql = TableInfoSql;
			
			// Sets the values to be substituted in the SQL above
			Parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
			Name = Global.GetString(typeof(TablePropertiesTrl), "Properties");
		}

		protected override void OnQueryDone(object sender)
		{
			// Example of post processing metadata to set the journal flag. 
			FastTable table = FastTable;
			table.BeginLoadData();
			try
			{
				// With no rows the journal column is never added, but the finally block still ends
				// the load.
				if(table.Rows.Count == 0)
					return;
				

				// The column has to exist before the per-row pass fills it.
				ConvertUtils.InsertJournalFlag(table);

				foreach(FastRow row in table.Rows)
					ConvertUtils.SetJournalFlag(row);
			}
			finally
			{
				table.AcceptChanges();
				table.EndLoadData();
			}
		}

		public static void Init()
		{
			//This is the part the defines and gets the query strings.
			TableInfoSql.Add(SelectStatements.TablePropertiesSql, "Teradata", "6.0");
		}

		#region ITrlShowExtended Members

		public Control Show(Control previous)
		{
			BasePropertyViewControl viewControl = BasePropertyViewControl.CheckControl(this, previous);
			
            viewControl.Trl = this;
			return viewControl;
		}

		public Control Show()
		{
			// Passing null means no earlier control is offered for reuse.
			return Show(null);
		}

		#endregion

		//This is the part the defines and gets the query strings.
		private static Sql TableInfoSql = new Sql(typeof(TablePropertiesTrl), "TableProperties", "Get information for a table");
	}
}
