using Quest.Toad.Trl;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.Trl.TdBaseTrls;

namespace Quest.Toad.Teradata.Trl.Tables
{
	/// <summary>
	///		Provides the trl implementation for a Teradata table script.
	/// </summary>
	[InitStep(InitPriority.Higher)]
	public sealed class TableScriptTrl : TdBaseScriptTrl
	{
		// create table script sql
		private static Sql sqlTableScript = 
			new Sql(typeof(TableScriptTrl), "ShowCreateTableDDL", "Provide table create DDL.");
		
		/// <summary>
		///		Initializes a new instance of the TableScriptTrl class.
		/// </summary>
		/// <param name="uri">The trl string.</param>
		/// <param name="conn">A <see cref="IConnection"/> to be used for this instance of the class.</param>
		public TableScriptTrl(string uri, IConnection conn)
			: base(uri, conn)
		{ 
			// All instances share one static Sql, so the statement registered in Init applies to
			// each of them.
			this.Sql = TableScriptTrl.sqlTableScript;
		}
		
		/// <summary>
		/// Inits this instance.
		/// </summary>
		public static void Init()
		{
			// This must run before any table script is fetched, so the shared Sql has a statement
			// for Teradata 6.0.
			sqlTableScript.Add(SQLs.SelectStatements.CreateTableScriptSql,
				"Teradata", "6.0");
		}
	}
}
