/*
 * Tree node that lists the databases on a Teradata connection. Init adds the Teradata listing
 * statement to the shared CommonSql.ListDatabases object, the constructor uses that object as its
 * query, and each result row becomes a DatabaseTrl child node.
 */
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Conn;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using Quest.FastData;
using Quest.Toad.Util;

namespace Quest.Toad.Teradata.Trl.Database
{
	[InitStep(Quest.Toad.Loading.InitPriority.HIGH)]
	public sealed class DatabaseListTrl : SqlTrl, ITrlImages, ITrlHelpTopic, ITrlType
	{
		public DatabaseListTrl(string location, IConnection conn)
			: base(location, conn)
		{
			Sql = CommonSql.ListDatabases;
			//set both description and name
			Name = Description = Global.GetString(typeof(DatabaseListTrl), "Databases");
		}

		/// <summary>
		/// The statement is registered on the shared CommonSql.ListDatabases object, which every
		/// instance uses as its Sql, rather than on any single node.
		/// </summary>
		public static void Init()
		{
			//this handles listing databases for any Teradata version
			CommonSql.ListDatabases.Add(Quest.Toad.Teradata.SQLs.SelectStatements.ListOfDatabases, "Teradata", "6.0");
		}

		/// <summary>
		/// The child location is this node's location plus the encoded first column. For example, a
		/// row whose first value is Sales gives Location + "/" + the encoded form of Sales.
		/// </summary>
		protected override ITrl CreateTrl(FastRow row)
		{
			return new DatabaseTrl(this.Location + "/" + TrlParser.Encode(row[0]), Connection);
		}
		
		public int ImageIndex
		{
			get
			{
				return 206;
			}
		}

		public int SelectedImageIndex
		{
			get
			{
				return ImageIndex;
			}
		}

		public int StateImageIndex
		{
			get
			{
				return -1;
			}
		}

		public string HelpTopic
		{
			get
			{
                return null;
			}
		}

		public string HelpFile
		{
			get
			{
				return null;
			}
		}

        public bool InSchema
        {
            get
            {
                return false;
            }
        }

        public string ParentDescription
        {
            get
            {
                return null;
            }
        }

        public string SubFolder
        {
            get
            {
                return null;
            }
        }
	}
}
