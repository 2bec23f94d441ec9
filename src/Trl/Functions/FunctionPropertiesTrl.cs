using System;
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


namespace Quest.Toad.Teradata.Trl.Functions {
  [InitStep(InitPriority.Low)]
  public sealed partial class FunctionPropertiesTrl : TdBaseSqlTrl, ITrlShowExtended {
    static Sql FunctionInfoSql = new Sql(typeof(FunctionPropertiesTrl), "TableProperties", "Get information for a table");

    /// <summary>
    /// Each pair is a raw query column and the caption of the readable column inserted before it.
    /// The readable column is the one shown.
    /// </summary>
    readonly string deterministicOptHidden = "DeterministicOpt";
    readonly string deterministicOpt = "Deterministic option";
    readonly string parameterStyleHidden = "ParameterStyle";
    readonly string parameterStyle = "Parameter style";
    readonly string nullCallHidden = "NullCall";
    readonly string nullCall = "Call with Null parameter";
    readonly string execProtectionModeHidden = "ExecProtectionMode";
    readonly string execProtectionMode = "Execution protection mode";
    readonly string functionTypeHiddenColumn = "FunctionType";
    readonly string functionType = "Function type";
    readonly string srcFileLanguageHidden = "SrcFileLanguage";
    readonly string srcFileLanguage = "File language";
    readonly string noSQLDataAccessHidden = "NoSQLDataAccess";
    readonly string noSQLDataAccess = "SQL data access";

    /// <summary>
    /// These raw columns have no readable counterpart and are hidden at the end.
    /// </summary>
    string[] columnToHide = { "NumParameters", "ParameterDataTypes" };
    readonly string externalName = "ExternalName";

    public FunctionPropertiesTrl(string uri, IConnection conn) :
      base(uri, conn) {

      Sql = FunctionInfoSql;

      Parameters = new object[] { base.Parser.Schema, Parser.DatabaseObject };

      this.Name = Global.GetString(typeof(FunctionPropertiesTrl), "Properties");

      QueryDone += new EventHandler(QueryDone_EventHandler);
    }//public FunctionPropertiesTrl

    public static void Init() {
      FunctionInfoSql.Add(SelectStatements.FunctionPropertiesSql, "Teradata", "6.0");
    }

    protected override void OnQueryDone(object sender) {
      FastTable tab = this.FastTable;

      tab.BeginLoadData();
      try {

        if (tab.Columns.Contains(functionType)) {
          // it will be true if OnQueryDone was called second time
          // with this object 'FunctionPropertiesTrl'
          // if it so there is no need to process again 
          // and we need just to exit from this method
          return;
        }

        // Each step inserts its readable column at the raw column's index, so the visible order
        // follows the query's column order.
        setFunctionType(tab);

        setExternalName(tab);

        setFileLanguage(tab);

        setSQLDataAccess(tab);

        setParameterStyle(tab);

        setDeterministicOpt(tab);

        setNullCall(tab);

        setExecProtectionMode(tab);

        // Hiding happens last, after every conversion has read its raw column.
        CommonUtils.HideColumns(tab, columnToHide);
      } finally {
        // This runs on the early return too, so the table is always committed and loading always
        // ended.
        tab.AcceptChanges();
        tab.EndLoadData();
      }
    }//protected override void OnQueryDone(object sender)



    /// <summary>
    /// The readable column takes the raw column's position and the raw column is hidden. Values are
    /// then converted row by row.
    /// </summary>
    void setExecProtectionMode(FastTable table) {
      // Insert column - ExecProtectionMode
      int column_index = table.Columns.IndexOf(execProtectionModeHidden);

      table.Columns.Insert(column_index,
       new FastColumn(execProtectionMode, typeof(string)));

      // Hide ExecProtectionMode column
      FastUtil.HideColumn(table, execProtectionModeHidden);



      // This iterates this.FastTable, the same table OnQueryDone passes in.
      foreach (FastRow row in this.FastTable) {
        row[execProtectionMode] = ConvertUtils.GetExecProtectionMode(row[execProtectionModeHidden].ToString());

      }// of foreach (FastRow row in this.FastTable)

      // Each step commits its own changes, and OnQueryDone commits once more at the end.
      table.AcceptChanges();
    }//private void SetExecProtectionMode(FastTable table)




    /// <summary>
    /// Uses the same insert, hide and convert pattern as setExecProtectionMode.
    /// </summary>
    void setNullCall(FastTable table) {
      // Insert column - NullCall
      int column_index = table.Columns.IndexOf(nullCallHidden);

      table.Columns.Insert(column_index,
       new FastColumn(nullCall, typeof(string)));

      // Hide NullCall column
      FastUtil.HideColumn(table, nullCallHidden);



      foreach (FastRow row in this.FastTable) {
        row[nullCall] = ConvertUtils.GetNullCall(row[nullCallHidden].ToString());
      }// of foreach (FastRow row in this.FastTable)

      table.AcceptChanges();
    }//private void SetNullCall(FastTable table)


    /// <summary>
    /// Uses the same insert, hide and convert pattern as setExecProtectionMode.
    /// </summary>
    void setDeterministicOpt(FastTable table) {
      // Insert column - DeterministicOpt
      int column_index = table.Columns.IndexOf(deterministicOptHidden);

      table.Columns.Insert(column_index,
       new FastColumn(deterministicOpt, typeof(string)));

      // Hide DeterministicOpt column
      FastUtil.HideColumn(table, deterministicOptHidden);



      foreach (FastRow row in this.FastTable) {
        row[deterministicOpt] = ConvertUtils.GetDeterministicOpt(row[deterministicOptHidden].ToString());

      }// of foreach (FastRow row in this.FastTable)

      table.AcceptChanges();
    }//private void SetDeterministicOpt(FastTable table)

    /// <summary>
    /// Uses the same insert, hide and convert pattern as setExecProtectionMode.
    /// </summary>
    void setParameterStyle(FastTable table) {
      // Insert column - ParameterStyle
      int column_index = table.Columns.IndexOf(parameterStyleHidden);

      table.Columns.Insert(column_index,
       new FastColumn(parameterStyle, typeof(string)));

      // Hide ParameterStyle H column
      FastUtil.HideColumn(table, parameterStyleHidden);



      foreach (FastRow row in this.FastTable) {
        row[parameterStyle] = ConvertUtils.GetParameterStyle(row[parameterStyleHidden].ToString()).ToString();

      }// of foreach (FastRow row in this.FastTable)

      table.AcceptChanges();
    }//private void SetParameterStyle(FastTable table) 


    /// <summary>
    /// Uses the same insert, hide and convert pattern as setExecProtectionMode.
    /// </summary>
    void setSQLDataAccess(FastTable table) {
      // Insert column - NOSQL
      int column_index = table.Columns.IndexOf(noSQLDataAccessHidden);

      table.Columns.Insert(column_index,
        new FastColumn(noSQLDataAccess, typeof(string)));

      // Hide NOSQLHidden column
      FastUtil.HideColumn(table, noSQLDataAccessHidden);

      foreach (FastRow row in this.FastTable) {
        row[noSQLDataAccess] = ConvertUtils.GetStringValueFromSQLDataAccess(row[noSQLDataAccessHidden].ToString());
      }// of foreach (FastRow row in this.FastTable)

      table.AcceptChanges();
    }//private void SetSQLDataAccess(FastTable table) 



    /// <summary>
    /// Uses the same insert, hide and convert pattern as setExecProtectionMode.
    /// </summary>
    void setFileLanguage(FastTable table) {
      // Insert column - SrcFileLanguage
      int column_index = table.Columns.IndexOf(srcFileLanguageHidden);

      table.Columns.Insert(column_index,
          new FastColumn(srcFileLanguage, typeof(string)));

      // Hide SrcFileLanguage column
      FastUtil.HideColumn(table, srcFileLanguageHidden);

      foreach (FastRow row in this.FastTable) {
        row[srcFileLanguage] = ConvertUtils.GetLanguage(row[srcFileLanguageHidden].ToString()).ToString();

      }// of foreach (FastRow row in this.FastTable)

      table.AcceptChanges();
    }//private void SetFileLanguage(FastTable table) 

    void setExternalName(FastTable table) {
      // Only the caption changes. The column is still addressed as ExternalName.
      table.Columns[externalName].Caption = "External name";
    }//private void SetExternalName(FastTable table) 

    // Set a readable Function type 
    void setFunctionType(FastTable table) {
      // Insert column - FunctionType
      int column_index = table.Columns.IndexOf(functionTypeHiddenColumn);

      // The same pattern applies, with the readable function type placed where FunctionType was.
      table.Columns.Insert(column_index,
        new FastColumn(functionType, typeof(string)));

      // Hide FunctionType column
      FastUtil.HideColumn(table, functionTypeHiddenColumn);

      foreach (FastRow row in this.FastTable) {
        row[functionType] = ConvertUtils.GetFunctionType(row[functionTypeHiddenColumn].ToString()).ToString();

      }// of foreach (FastRow row in this.FastTable)

      table.AcceptChanges();
    }//private void SetFunctionType(FastTable table)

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
  }
}
