/*
 * Shows one database's catalog properties. Init registers GetDatabaseInfo under the Teradata key,
 * and the constructor binds the parsed schema name to that query's single placeholder. OnQueryDone
 * rewrites JournalFlag through ConvertUtils once rows arrive, and Show hands this object to a
 * property-view control.
 */
using System.Text;
using System.Windows.Forms;

using Quest.FastData;

using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Trl;
using Quest.Toad.Util;

using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Dov;


namespace Quest.Toad.Teradata.Trl.Database {
  [InitStep(InitPriority.Low)]
  public sealed class DatabaseInfoTrl : TdBaseSqlTrl, ITrlShowExtended  {

    #region Initialization

    private static Sql DatabaseInfoSql = new Sql(
       typeof(DatabaseInfoTrl), "DatabaseInfo", "Get information about a Database");

    public DatabaseInfoTrl(string uri, IConnection conn)
      : base(uri, conn) {

      Sql = DatabaseInfoSql;
      // Parser.Schema fills the only ? in GetDatabaseInfo, which is its WHERE DatabaseName filter.
      Parameters = new object[] { Parser.Schema };
      Name = Global.GetString(typeof(DatabaseInfoTrl), "Properties");

    }

    public static void Init() {
      DatabaseInfoSql.Add(SelectStatements.GetDatabaseInfo, "Teradata", "6.0");
    }
    #endregion


    protected override void OnQueryDone(object sender) {

      FastTable dt = FastTable;
      // An empty result, such as an unknown database name, returns before ConvertUtils adds the
      // JournalFlag column.
      if (dt.Rows.Count == 0) {
        //no data to update, we did not receive anything from server
        return;
      }

      // add JournalFlag column
      ConvertUtils.InsertJournalFlag(dt);

      foreach (FastRow row in dt.Rows) {
        ConvertUtils.SetJournalFlag(row);
      }//foreach (FastRow row in dt.Rows)
    }//protected override void OnQueryDone



    #region ITrlShow Members
    public Control Show(Control previous) {
      // For DovControl
      BasePropertyViewControl dov = BasePropertyViewControl.CheckControl(this, previous);
      dov.Trl = this;
      return dov;
    }

    public Control Show() {
      return Show(null);
    }
    #endregion

  } // of class DatabaseInfoTrl
}
