/*
 * Base node for procedure and macro parameter grids. The constructor attaches the shared parameter
 * query with schema and object name. OnQueryDone reshapes the raw catalog columns into display
 * columns, and CreateChildTrl turns each grid row into a ColumnTrl describing one parameter.
 * CreateControl hands the grid the same child factory. Subclasses call this OnQueryDone first, so
 * the columns it adds or hides are in place before they add their own.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.FastData;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Teradata.Trl.Tables;
using Quest.Toad.Teradata;
using Quest.Toad.Teradata.SQLs;




namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
    [InitStep(InitPriority.Low)]
    public class TdBaseParamListTrl : TdShowListTrl
    {
        public TdBaseParamListTrl(string location, IConnection connection)
            : base(location, connection, new ShowTrlCallback(CreateControl), new CreateTrlCallback(CreateChildTrl))
        {
            Sql = sqlParamList;
            // The query's placeholders are filled in this order: schema first, then object name.
            Parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            Name = Global.GetString(typeof(TdBaseParamListTrl), "Parameters");

        }

        public static void Init()
        {
            sqlParamList.Add(SelectStatements.ParamList, "Teradata", "6.0");

        }    
                    
        /// <summary>
        /// Raw catalog columns that are hidden once the display columns exist. Nullable and
        /// UpperCaseFlag stay in the table because the per-row conversion still reads them.
        /// </summary>
        static readonly string[] columnToHide = new string[] { "Nullable", "UpperCaseFlag", "ColumnId",
                "DecimalTotalDigits", "DecimalFractionalDigits", 
                "ColumnLength", "ColumnTitle" , "ColumnType" , "SPParameterType"};

        private static Sql sqlParamList = new Sql(typeof(TdBaseParamListTrl), "ShowParam", "Provide a list of parameters.");

        protected override void OnQueryDone(object sender)
        {
            FastTable table = FastTable;
            table.BeginLoadData();
            try
            {
                // If Nullable is missing, nothing is added or hidden. If only UpperCaseFlag is
                // missing, just Not Null is added. In both cases the finally block still runs.
                int index = table.Columns.IndexOf("Nullable");
                if (index < 0) return;

                //replace the nullable column with "Not Null" column
                table.Columns.Insert(index, new FastColumn("Not Null", typeof(bool)));


                index = table.Columns.IndexOf("UpperCaseFlag");
                if (index < 0) return;

                //replace the upper case flag column with Uppercase column
                table.Columns.Insert(index, new FastColumn("Case Specific", typeof(string)));
                // Case Specific takes UpperCaseFlag's former position and Uppercase goes right
                // after it, both ahead of the raw column.
                table.Columns.Insert(++index, new FastColumn("Uppercase", typeof(string)));
                CommonUtils.HideColumns(table, columnToHide);
              
                CommonUtils.SetCaption(table, "CommentString", "Comment");

                foreach (FastRow row in table.Rows)
                {


                    // Nullable 'N' gives Not Null true, 'Y' gives false, and any other code leaves
                    // the value null.
                    if (((string)row["Nullable"]).Equals("N"))
                        row["Not Null"] = true;
                    else if (((string)row["Nullable"]).Equals("Y"))
                        row["Not Null"] = false;
                    else
                        row["Not Null"] = null;

                    // ConvertUtils fills Case Specific and Uppercase from the same row's
                    // ColumnType and UpperCaseFlag values.
                    ConvertUtils.SetCaseSpecificAndUppercase(row, "ColumnType", "UpperCaseFlag");
                } 
                       

            }
            finally
            {

                table.AcceptChanges();
                table.EndLoadData();
            }
        }
        public static Control CreateControl(ShowTrl trl, Control oldControl)
        {
            // The grid receives the same CreateChildTrl factory, so its rows map to the same child
            // nodes as this list.
            BaseGridViewControl gridControl = BaseGridViewControl.CheckControl(trl, oldControl, new CreateTrlCallback(CreateChildTrl));
            gridControl.Trl = trl;
            return gridControl;
        }
        
        /// <summary>
        /// Create a child trl for each parameter row.
        /// </summary>
        private static ITrl CreateChildTrl(ITrl parent, FastRow row)
        {
            // Rows without a Name column give no child. When Name exists, the other columns read
            // below, including the added Not Null, must exist too.
            if (!row.Table.Columns.Contains("Name"))
                return null;
            
            string paramName = row["Name"].ToString();
            var columnProp = new Quest.Toad.Teradata.Trl.Tables.ColumnTrl.ColumnProperties();
            columnProp.Key = false;
            columnProp.UniqueKey = false;
            columnProp.DataType = row["Type"].ToString();
            columnProp.DefaultValue = row["Default Value"].ToString();
            // AllowNull inverts Not Null when it holds a bool. A null Not Null, from an
            // unrecognised Nullable code, counts as nullable.
            columnProp.AllowNull = row["Not Null"] is bool ? !(bool)row["Not Null"] : true;
            columnProp.Comment = row["CommentString"].ToString();

            object parameterType = row["SPParameterType"];
            if (parameterType != null)
            {
                switch (parameterType.ToString())
                {
                    case "E":
                        columnProp.Direction = ParameterDirection.ReturnValue;
                        break;
                    case "I":
                        columnProp.Direction = ParameterDirection.Input;
                        break;
                    case "O":
                        columnProp.Direction = ParameterDirection.Output;
                        break;
                    default:
                        columnProp.Direction = ParameterDirection.Input;
                        break;

                }
            }
            else
            {
                columnProp.Direction = ParameterDirection.Input;
            }

            // The child's location is the parent location plus the encoded parameter name.
            return new ColumnTrl(parent.Location + "/" + TrlParser.Encode(paramName),
                parent.Connection, columnProp);
        }
    }

}
