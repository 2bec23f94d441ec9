using Quest.Toad.Trl;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Views
{
	/// <summary>
	///		Provides the trl implementation for a Teradata view script.
	/// </summary>
	[InitStep(InitPriority.Higher)]
	public sealed class ViewScriptTrl : TdBaseScriptTrl
	{
		// create view script sql
		private static Sql sqlViewScript =
			new Sql(typeof(ViewScriptTrl), "ShowCreateViewDDL", "Provide view create DDL.");

		public ViewScriptTrl(string uri, IConnection conn)
			: base(uri, conn)
		{
			this.Sql = ViewScriptTrl.sqlViewScript;
		}

		/// <summary>
		/// Adds the DDL query text to the shared static Sql, which every ViewScriptTrl instance
		/// uses.
		/// </summary>
		public static void Init()
		{
			sqlViewScript.Add(SQLs.SelectStatements.CreateViewScriptSql,
				"Teradata", "6.0");
		}
	}
}
