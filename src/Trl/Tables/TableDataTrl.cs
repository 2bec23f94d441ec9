/*
 * Supplies the Data tab of a table or view by choosing the SQL that fetches or counts its rows. An
 * active data filter brings its own SQL. Otherwise one of three shared statements is used,
 * depending on whether only a count is wanted and whether the read is limited. Init registers the
 * Teradata 6.0 texts of those statements, and the constructor wires the display to the Teradata
 * table-data control.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Teradata.Dov;
using Quest.FastData;
using Quest.Toad.Filter;
using Quest.Toad.Teradata.Trl.TdBaseTrls;



namespace Quest.Toad.Teradata.Trl.Tables
{
    [InitStep(InitPriority.Low)]
    public class TableDataTrl : TdDataTabShowTrl
    {



        public TableDataTrl(string trl, IConnection conn)
            : base(trl, conn, "Toad.chm", @"Database_Browser\Data.htm")
        {
      
            ShowCallback = new ShowTrlCallback(TdTableDataViewControl.CreateTdTableDataViewControl);
        }

        protected override ToadDataAdapter CreateAdapter(IDbConnection connection, FilterInfo filterInfo, bool countOnly)
        {
            Sql sqlTableData;
            object[] parameters;
            DataFilterInfo dataFilterInfo = filterInfo as DataFilterInfo;
            // The filter path applies only to a DataFilterInfo that is not marked Unfiltered. Any
            // other filter falls through to the plain table queries.
            if (dataFilterInfo != null && filterInfo != null && !filterInfo.Unfiltered)
            {
                string sql = dataFilterInfo.Sql;
                // For a count, custom filter SQL is wrapped whole in the row-count template, while
                // generated filter SQL is rewritten by PrepareCountAndExtraColumns.
                if (countOnly)
                {
                    if (dataFilterInfo.CustomSql)
                    {
                        sql = string.Format(CommonSql.QueryRowCount.String(Connection), dataFilterInfo.Sql);
                    }
                    else
                    {
                        sql = PrepareCountAndExtraColumns(sql, true);
                    }
                }

                ToadDataAdapter adapter = (ToadDataAdapter)Connection.Adapter(connection, sql);

                // We need to set the original sql because sometimes (as with rules) we have custom sql.
                adapter.OriginalSql = null;                 

                // This is to reseult the dataset after query is done for sorting.
                adapter.SpoolResults = true;                

                return adapter;
            }

            // Example: ReadRows 500 selects the limited query with parameters "500", schema and
            // object. ReadRows -1 selects every row with schema and object only.
            if (countOnly)
            {
                sqlTableData = CommonSql.TableRowCount;
                parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            }
            else if (ReadRows >= 0)
            {
                sqlTableData = CommonSql.SelectTableDataLimited;
                parameters = new object[] { ReadRows.ToString(), Parser.Schema, Parser.DatabaseObject };
            }
            else
            {
                sqlTableData = CommonSql.SelectTableData;
                parameters = new object[] { Parser.Schema, Parser.DatabaseObject };
            }


           // The cast requires the concrete Quest.Toad.Db.Connection, whose Adapter overload takes
           // the parameters array.
           ToadDataAdapter adptr= ((Quest.Toad.Db.Connection)Connection).Adapter(connection, sqlTableData.String(Connection), parameters);
          
            // We need to set the original sql because sometimes (as with rules) we have custom sql.
          adptr.OriginalSql = null;

           // This is to reseult the dataset after query is done for sorting.
          adptr.SpoolResults = true;

          return adptr;
            
        }

        public static void Init()
        {

            // On Teradata, truncating is a DELETE of all rows. The ? markers below are filled in
            // order from CreateAdapter's parameters, so in the limited query the TOP count comes
            // before schema and table.
            CommonSql.TruncateTable.Add("DELETE FROM {0}", "Teradata","6.0");//delete statement which is used in Teradata.
            CommonSql.SelectTableData.Add("SELECT * FROM {{Quote(?)}}.{{Quote(?)}}", "Teradata","6.0");
            CommonSql.SelectTableDataLimited.Add("SELECT TOP {{Unquote(?)}} * FROM {{Quote(?)}}.{{Quote(?)}}", "Teradata","6.0");
            CommonSql.TableRowCount.Add("SELECT COUNT(*) FROM {{Quote(?)}}.{{Quote(?)}}", "Teradata","6.0");

        }


    
       
    }
}
