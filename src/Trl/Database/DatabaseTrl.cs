using System;
using System.Text;
using Quest.Toad.Trl;
using Quest.Toad.Db;
using Quest.Toad.Util;
using Quest.Toad.Teradata.Trl.Tables;
using Quest.Toad.Teradata.Trl.Views;
using Quest.Toad.Teradata.Trl.Procedures;
using Quest.Toad.Teradata.Trl.Macros;
using Quest.Toad.Teradata.Trl.Functions;

namespace Quest.Toad.Teradata.Trl.Database
{
	/// <summary>
	///		Provides the trl implementation for a Teradata database object.
	/// </summary>
	public sealed class DatabaseTrl : ObjectTrl, ITrlList
	{
		/// <summary>
		///		Initializes a new instance of <see cref="DatabaseTrl"/>.
		/// </summary>
		/// <param name="trl">The TRL.</param>
		/// <param name="conn">The connection.</param>
		public DatabaseTrl(string trl, IConnection conn) : base(trl, conn)
		{
			TrlParser parser = new TrlParser(trl);
			// The {0} placeholder receives the Schema part of this TRL as the database name.
			Description = Quest.Toad.Util.Global.GetString(typeof(DatabaseTrl),
				"Database {0}", parser.Schema);
		}

		/// <summary>
		/// Gets the child trls of the database.
		/// </summary>
		/// <returns></returns>
		public override TrlCollection GetTrls()
		{
			// The database info node always comes first, followed by the lists in a fixed order:
			// tables, views, macros, procedures, functions.
			TrlCollection vCollection = new TrlCollection(new ITrl[]
						{
							new DatabaseInfoTrl(Location + "/DATABASEINFO", Connection)
						});
			// One parser is reused, and only Type changes between ToString calls, so every list
			// TRL keeps the rest of this database's location.
			TrlParser parser = new TrlParser(Location);
			parser.Type = "TABLE";
			vCollection.Add(new TableListTrl(parser.ToString(), Connection));
			parser.Type = "VIEW";
			vCollection.Add(new ViewListTrl(parser.ToString(), Connection));
			parser.Type = "MACRO";
			vCollection.Add(new MacroListTrl(parser.ToString(), Connection));
			parser.Type = "PROCEDURE";
			vCollection.Add(new ProcedureListTrl(parser.ToString(), Connection));
			parser.Type = "FUNCTION";
			vCollection.Add(new FunctionListTrl(parser.ToString(), Connection));
			return vCollection;
		}

		/// <summary>
		/// Gets the index of the image.
		/// </summary>
		/// <value>The index of the image.</value>
		public override int ImageIndex
		{
			get { return 206; }
		}
	}
}
