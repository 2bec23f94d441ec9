/*
 * Holds the Teradata SQL text the plugin runs against the DBC dictionary views, plus SHOW and HELP
 * statements that return DDL or column and index lists. Placeholders marked ? are positional, and
 * where two appear they take the database name first and the object name second. Some strings also
 * carry a {0} format slot for a table-kind code, and the SHOW and HELP strings wrap each ? in
 * {{Quote(?)}}. DatabaseInfoTrl and FunctionPropertiesTrl register GetDatabaseInfo and
 * FunctionPropertiesSql in Sql objects from their Init methods, then reshape the returned columns
 * in OnQueryDone.
 */
using System;
using System.Collections.Generic;

namespace Quest.Toad.Teradata.SQLs {
  /// <summary>
  /// Catalog queries used by the plugin.
  /// </summary>
  internal static class SelectStatements {

    // Information about a Database
    internal static string GetDatabaseInfo = "" +
@"Select  DatabaseName ""Database name"" , CreatorName ""Creator"" , OwnerName ""Owner"",
        AccountName ""Account name"",
        Case 
            when ProtectionType = 'F' Then 'Fallback'
            when ProtectionType = 'N' Then 'None'
            else 'Unknown' 
          end ""Protection type"",        
        JournalFlag,  -- we deal with Journal in the code
        -- Returns an integer indicating the total space allocated to the database on all AMPs.
        Cast(PermSpace / (1024 * 1024) as Decimal(38, 3)) as ""Curent size on all AMPs (Mb)"" ,        
        -- Returns an integer indicating the maximum spool space allowed for the database.
        -- SpoolSpace is 0 if DatabaseName is PUBLIC.
        Cast(SpoolSpace / (1024 * 1024) as Decimal(38, 3)) as ""Max spool space allowed (Mb)"" ,
        -- Returns the maximum temporary space allocated for a database, profile, or user in bytes.
        Cast(TempSpace / (1024 * 1024) as Decimal(38, 3)) as ""Max temp space allocated (Mb)"" ,        
        CommentString ""Comment"",
        CreateTimeStamp ""Create time"",
        LastAlterName ""Last alter name"",
        LastAlterTimeStamp ""Last alter time"",
        Case 
            when DBKind = 'D' Then 'Database'
            when DBKind = 'U' Then 'User'
            else 'Unknown' 
          end ""Kind"",
        -- DBKind,
       -- AccessCount,
        LastAccessTimeStamp ""Last access time""
       FROM DBC.DatabasesV 
       WHERE DatabaseName = ? ";

    // List of Databases
    internal static string ListOfDatabases = @"SELECT DatabaseName FROM DBC.DatabasesV ORDER BY DatabaseName";
    /// <summary>
    /// Returns one row per column of a table, ordered by ColumnId, and turns the catalog type code
    /// into DDL text. Each size part is written as COALESCE('(' || n || ')', ''), and because
    /// concatenating NULL gives NULL, a missing count drops the whole bracketed part. For example,
    /// 'D' with 10 total and 2 fractional digits gives DECIMAL(10,2), and with the fractional count
    /// NULL it gives DECIMAL(10). CharType 2 or 4 halves ColumnLength, so a UNICODE VARCHAR of
    /// length 200 shows as VARCHAR(100). Unlisted codes give 'Unknown Type', and the Identity case
    /// has no ELSE, so a code other than GA or GD yields NULL.
    /// </summary>
    internal static string TableColumnListSql = "" + 
@"select ColumnId, ColumnName as Name, 
      ColumnType,
      Case 
        when Cols.ColumnType = 'I' Then 'INTEGER'
        when Cols.ColumnType = 'D' Then 
          'DECIMAL' || COALESCE('(' || DecimalTotalDigits || 
          COALESCE(',' || DecimalFractionalDigits, '') || ')', '')    
        when Cols.ColumnType = 'I1' Then 'BYTEINT' 
        when Cols.ColumnType = 'I2' Then 'SMALLINT' 
        when Cols.ColumnType = 'I8' Then 'BIGINT' 
        when Cols.ColumnType = 'F' Then 'FLOAT' 
        when Cols.ColumnType = 'DA' Then 'DATE' 
        when Cols.ColumnType = 'AT' Then 'TIME' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '')   
        when Cols.ColumnType = 'TS' Then 'TIMESTAMP' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '')
        when Cols.ColumnType = 'TZ' Then 'TIME' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '') || ' WITH TIME ZONE'    
        when Cols.ColumnType = 'SZ' Then 'TIMESTAMP' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '') || ' WITH TIME ZONE'      
        when Cols.ColumnType = 'YR' Then 'INTERVAL YEAR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')    
        when Cols.ColumnType = 'YM' Then 'INTERVAL YEAR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO MONTH'
        when Cols.ColumnType = 'MO' Then 'INTERVAL MONTH' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  
        when Cols.ColumnType = 'DY' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  
        when Cols.ColumnType = 'DH' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO HOUR'
        when Cols.ColumnType = 'DM' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO MINUTE'    
        when Cols.ColumnType = 'DS' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO SECOND' 
            || COALESCE('(' || DecimalFractionalDigits || ')', '')
         when Cols.ColumnType = 'HR' Then 'INTERVAL HOUR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')    
         when Cols.ColumnType = 'HM' Then 'INTERVAL HOUR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '') || ' TO MINUTE'    
        when Cols.ColumnType = 'HS' Then 'INTERVAL HOUR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO SECOND' 
            || COALESCE('(' || DecimalFractionalDigits || ')', '')
        when Cols.ColumnType = 'MI' Then 'INTERVAL MINUTE' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')   
        when Cols.ColumnType = 'MS' Then 'INTERVAL MINUTE' || 
          COALESCE('(' || DecimalTotalDigits || ')', '') || ' TO SECOND' 
            || COALESCE('(' || DecimalFractionalDigits || ')', '')  
        when Cols.ColumnType = 'SC' Then 
          'INTERVAL SECOND' || COALESCE('(' || DecimalTotalDigits || 
          COALESCE(',' || DecimalFractionalDigits, '') || ')', '')
        when Cols.ColumnType = 'PD' Then 'PERIOD(DATE)'  
        when Cols.ColumnType = 'PT' Then 
          'PERIOD(TIME' || COALESCE('(' || DecimalFractionalDigits || ')', '') || ')'    
        when Cols.ColumnType = 'PZ' Then 
          'PERIOD(TIME' || COALESCE('(' || DecimalFractionalDigits || ')', '') || ' WITH TIME ZONE)'    
        when Cols.ColumnType = 'PS' Then 
          'PERIOD(TIMESTAMP' || COALESCE('(' || DecimalFractionalDigits || ')', '') || ')'    
        when Cols.ColumnType = 'PM' Then 
          'PERIOD(TIMESTAMP' || COALESCE('(' || DecimalFractionalDigits || ')', '') || 
          ' WITH TIME ZONE)'    
        when Cols.ColumnType = 'CF' Then 'CHAR' || 
          case  -- CAST is needed to avoid expression like CHAR(2,300 ).
                -- for unlnown reasons TOAD/or Client or something else formats the number ?????
            when CharType = 2 or CharType = 4  then -- UNICODE or GRAPHIC
              COALESCE('(' || TRIM(CAST(ColumnLength/2 as INTEGER))  || ')', '')     
            else
              COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')     
          end   
        when Cols.ColumnType = 'CV' Then 'VARCHAR' || 
          case 
            when CharType = 2 or CharType = 4  then -- UNICODE or GRAPHIC
              COALESCE('(' || TRIM(CAST(ColumnLength/2 as INTEGER))  || ')', '')     
            else
              COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')     
          end   
        when Cols.ColumnType = 'CO' Then 'CLOB' || 
          case -- need cast to avoid expression like clob(20,300,300 )
            when CharType = 2 or CharType = 4  then -- UNICODE or GRAPHIC
              COALESCE('(' || TRIM(CAST(ColumnLength/2 as INTEGER))  || ')', '')     
            else 
              COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')     
          end
        when Cols.ColumnType = 'BF' Then 
          'BYTE' || COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')   
        when Cols.ColumnType = 'BV' Then 
          'VARBYTE' || COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')   
        when Cols.ColumnType = 'BO' Then 
          'BLOB' || COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')   
        else 'Unknown Type'
      end  ""Type"", 
      case 
        when Cols.CharType = 1 then 'LATIN'
        when Cols.CharType = 2 then 'UNICODE'
        when Cols.CharType = 3 then 'KANJISJIS'
        when Cols.CharType = 4 then 'GRAPHIC'
        when Cols.CharType = 5 then 'KANJI1'
        else ''
      end ""Character Set"", 
        ColumnFormat as ""Format"", ColumnTitle, 
        Nullable,

      case 
        when IdColType is null then ''
        when idColType = 'GA' then 'Generated always'
        when idColType = 'GD' then 'Generated by default'
      end ""Identity"",
        COALESCE(DefaultValue, '') as ""Default Value"",
        DecimalTotalDigits, 
        DecimalFractionalDigits,
        ColumnLength, 
        UpperCaseFlag,
        CommentString

      from dbc.columnsV Cols
      where       
        DatabaseName = ?  -- 'Samples' 
        and TableName = ?  -- 'Test_Type'
      order by ColumnId ";
    
    /// <summary>
    /// Lists the tables of one kind in one database, sorted by name. Only the database name is
    /// bound to ?. The {0} slot is filled by string formatting and has no quotes around it, so the
    /// value supplied must already be a quoted literal: formatting with "'M'" gives tabs.TableKind
    /// = 'M'. This query reads DBC.TablesVX, and TablesSqlV below is the same query over
    /// DBC.TablesV.
    /// </summary>
    internal static string TablesSqlVX = "" + 
    @"Select tabs.DatabaseName, tabs.TableName, tabs.TableKind
        from DBC.TablesVX tabs
        where tabs.DatabaseName = ? 
        and tabs.TableKind = {0}   
        order by tabs.TableName " ; // parameters: 'TableKind'
    /// <summary>
    /// Returns every column of DBC.FunctionsVX for the functions of one database, keeps only rows
    /// whose FunctionType is 'F' and sorts by FunctionName; the single ? takes the database name.
    /// Because of Select *, the result has whatever columns the view defines.
    /// </summary>
    internal static string FunctionSqlVX = "" + 
        @"Select * from DBC.FunctionsVX
        where DatabaseName = ? 
        and FunctionType = 'F'   
        order by FunctionName " ;
    
    /// <summary>
    /// Same query as TablesSqlVX but over DBC.TablesV, and the {0} slot again expects an already
    /// quoted TableKind literal. A change to one query's filter or ordering needs the same change
    /// in the other to keep the two lists alike.
    /// </summary>
    internal static string TablesSqlV = "" + 
    @"Select tabs.DatabaseName, tabs.TableName, tabs.TableKind
        from DBC.TablesV tabs
        where tabs.DatabaseName = ? 
        and tabs.TableKind = {0}   
        order by tabs.TableName " ; // parameters: 'TableKind'

    /// <summary>
    /// Same as FunctionSqlVX but over DBC.FunctionsV, with the database name as the only bound
    /// value and FunctionType fixed to 'F'.
    /// </summary>
    internal static string FunctionSqlV = "" + 
    @"Select * from DBC.FunctionsV
        where DatabaseName = ? 
        and FunctionType = 'F'   
        order by FunctionName " ;

    //for all FK child
    internal static string GetChildsSql = "" + @"select * from dbc.All_RI_ChildrenV
        where ParentDB = ? -- 'Samples'
        and ParentTable = ? -- 'Parent'
        order by  ChildDB, ChildTable, IndexID";

    //for all FK parentsql
    internal static string GetParentsSql = "" + @"select * from dbc.All_RI_ChildrenV
        where ChildDB = ? -- 'Samples'
        and ChildTable = ? -- 'Parent'
        order by ParentDB, ParentTable, IndexID ";


    /// <summary>
    /// Runs HELP INDEX on database.table. Both ? placeholders sit inside {{Quote(?)}}, and the
    /// doubled braces are the String.Format escape, so after formatting they read {Quote(?)} and
    /// without formatting they stay doubled. Unlike the other members, this one is a const.
    /// </summary>
    internal const string IndexListSql = "HELP INDEX {{Quote(?)}}.{{Quote(?)}}";

    /// <summary>
    /// Returns one properties row for a table by joining DBC.TablesV to a derived table that sums
    /// CurrentPerm and PeakPerm over all DBC.TableSizeV rows for each database and table. Because
    /// the join is inner, a table with no TableSizeV rows returns no row at all. Sizes are divided
    /// by 1024 * 1024 and cast to DECIMAL(38,3), so 5,242,880 bytes shows as 5.000. The two ?
    /// values are the database, then the table.
    /// </summary>
    internal static string TablePropertiesSql = "" +
         @"Select  tables.DatabaseName ""Database"", tables.TableName ""Name"", tables.Version,
          tables.CommentString as ""Comment"", 
          Cast(CurrentPerm / (1024 * 1024) as Decimal(38, 3)) as ""Curent size (Mb)"" ,
          Cast(PeakPerm / (1024 * 1024) as Decimal(38, 3)) as ""Peak size (Mb)"",
          tables.CreatorName as Creator,
          Case 
            when tables.ProtectionType = 'F' Then 'Fallback'
            when tables.ProtectionType = 'N' Then 'None'
            else 'Unknown' 
          end ""Protection type"",
          tables.JournalFlag -- changed in QueryDone
       FROM DBC.TablesV tables
    , (SELECT DatabaseName, TableName, SUM(CurrentPerm) CurrentPerm, SUM(PeakPerm) PeakPerm
         FROM DBC.TableSizeV GROUP BY DatabaseName, TableName) tableSize
       WHERE 
          tables.DatabaseName =  tableSize.DatabaseName
          and tables.TableName = tableSize.TableName  
          and tables.DatabaseName = ? 
          and tables.TableName = ?  ";

    /// <summary>
    /// Reads one function's catalog row, matched on SpecificName rather than FunctionName, so each
    /// overload is reached by its own specific name. Codes such as FunctionType, SrcFileLanguage,
    /// NoSQLDataAccess, ParameterStyle, DeterministicOpt, NullCall and ExecProtectionMode come back
    /// raw. FunctionPropertiesTrl finds those columns by these exact names, inserts a readable
    /// column before each one and hides the raw one, so the aliases here must stay as they are. It
    /// binds Parser.Schema and Parser.DatabaseObject to the two placeholders.
    /// </summary>
    internal static string FunctionPropertiesSql = "" +
      @"Select 
          DatabaseName  ""Database"",
          FunctionName  ""Function name"",
          SpecificName  ""Specific name"",
          FunctionId  ""Function Id"",
          NumParameters,
          ParameterDataTypes,
          FunctionType,
          ExternalName,
          SrcFileLanguage,
          NoSQLDataAccess,
          ParameterStyle,
          DeterministicOpt,
          NullCall,
          -- PrepareCount,
          ExecProtectionMode

      from
        DBC.FunctionsV
        where DatabaseName = ?
        and SpecificName = ? ";

 
   internal static string CreateFunctionSql = @"
    select LineNo, DatabaseName, TableName, RequestText from 
    (
      Select 0 as LineNo, RequestText, DatabaseName, TableName 
      from DBC.TablesV 
      where 
        TableKind = '{0}' 
        and (RequestTxtOverflow is null or RequestTxtOverflow <> 'R')
      union all
      select LineNo, RequestText, DatabaseName, TableName 
      from DBC.TableTextV 
      where 
        TableKind = '{0}' 
    ) as tmp
    where DatabaseName = ?
    and TableName = ?
    order by 
      tmp.LineNo"; // '{0}' - passed TableKind = 'F'
    
    /// <summary>
    /// Lists the parameters of a routine from dbc.columnsV in ColumnId order, adds SPParameterType
    /// and leaves out the Identity column. Its type and character-set CASE blocks are copies of
    /// those in TableColumnListSql. A change to the mapping, such as a new type code, has to be
    /// made in both strings, or the two lists will show different type text.
    /// </summary>
    internal static string ParamList = "" + 
    @"select ColumnId, SPParameterType,
      ColumnName as Name, 
      ColumnType,
      Case 
        when Cols.ColumnType = 'I' Then 'INTEGER'
        when Cols.ColumnType = 'D' Then 
          'DECIMAL' || COALESCE('(' || DecimalTotalDigits || 
          COALESCE(',' || DecimalFractionalDigits, '') || ')', '')    
        when Cols.ColumnType = 'I1' Then 'BYTEINT' 
        when Cols.ColumnType = 'I2' Then 'SMALLINT' 
        when Cols.ColumnType = 'I8' Then 'BIGINT' 
        when Cols.ColumnType = 'F' Then 'FLOAT' 
        when Cols.ColumnType = 'DA' Then 'DATE' 
        when Cols.ColumnType = 'AT' Then 'TIME' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '')   
        when Cols.ColumnType = 'TS' Then 'TIMESTAMP' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '')
        when Cols.ColumnType = 'TZ' Then 'TIME' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '') || ' WITH TIME ZONE'    
        when Cols.ColumnType = 'SZ' Then 'TIMESTAMP' || 
          COALESCE('(' || DecimalFractionalDigits || ')', '') || ' WITH TIME ZONE'      
        when Cols.ColumnType = 'YR' Then 'INTERVAL YEAR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')    
        when Cols.ColumnType = 'YM' Then 'INTERVAL YEAR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO MONTH'
        when Cols.ColumnType = 'MO' Then 'INTERVAL MONTH' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  
        when Cols.ColumnType = 'DY' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  
        when Cols.ColumnType = 'DH' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO HOUR'
        when Cols.ColumnType = 'DM' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO MINUTE'    
        when Cols.ColumnType = 'DS' Then 'INTERVAL DAY' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO SECOND' 
            || COALESCE('(' || DecimalFractionalDigits || ')', '')
         when Cols.ColumnType = 'HR' Then 'INTERVAL HOUR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')    
         when Cols.ColumnType = 'HM' Then 'INTERVAL HOUR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '') || ' TO MINUTE'    
        when Cols.ColumnType = 'HS' Then 'INTERVAL HOUR' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')  || ' TO SECOND' 
            || COALESCE('(' || DecimalFractionalDigits || ')', '')
        when Cols.ColumnType = 'MI' Then 'INTERVAL MINUTE' || 
          COALESCE('(' || DecimalTotalDigits || ')', '')   
        when Cols.ColumnType = 'MS' Then 'INTERVAL MINUTE' || 
          COALESCE('(' || DecimalTotalDigits || ')', '') || ' TO SECOND' 
            || COALESCE('(' || DecimalFractionalDigits || ')', '')  
        when Cols.ColumnType = 'SC' Then 
          'INTERVAL SECOND' || COALESCE('(' || DecimalTotalDigits || 
          COALESCE(',' || DecimalFractionalDigits, '') || ')', '')
        when Cols.ColumnType = 'PD' Then 'PERIOD(DATE)'  
        when Cols.ColumnType = 'PT' Then 
          'PERIOD(TIME' || COALESCE('(' || DecimalFractionalDigits || ')', '') || ')'    
        when Cols.ColumnType = 'PZ' Then 
          'PERIOD(TIME' || COALESCE('(' || DecimalFractionalDigits || ')', '') || ' WITH TIME ZONE)'    
        when Cols.ColumnType = 'PS' Then 
          'PERIOD(TIMESTAMP' || COALESCE('(' || DecimalFractionalDigits || ')', '') || ')'    
        when Cols.ColumnType = 'PM' Then 
          'PERIOD(TIMESTAMP' || COALESCE('(' || DecimalFractionalDigits || ')', '') || 
          ' WITH TIME ZONE)'    
        when Cols.ColumnType = 'CF' Then 'CHAR' || 
          case  -- CAST is needed to avoid expression like CHAR(2,300 ).
                -- for unlnown reasons TOAD/or Client or something else formats the number ?????
            when CharType = 2 or CharType = 4  then -- UNICODE or GRAPHIC
              COALESCE('(' || TRIM(CAST(ColumnLength/2 as INTEGER))  || ')', '')     
            else
              COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')     
          end   
        when Cols.ColumnType = 'CV' Then 'VARCHAR' || 
          case 
            when CharType = 2 or CharType = 4  then -- UNICODE or GRAPHIC
              COALESCE('(' || TRIM(CAST(ColumnLength/2 as INTEGER))  || ')', '')     
            else
              COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')     
          end   
        when Cols.ColumnType = 'CO' Then 'CLOB' || 
          case -- need cast to avoid expression like clob(20,300,300 )
            when CharType = 2 or CharType = 4  then -- UNICODE or GRAPHIC
              COALESCE('(' || TRIM(CAST(ColumnLength/2 as INTEGER))  || ')', '')     
            else 
              COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')     
          end
        when Cols.ColumnType = 'BF' Then 
          'BYTE' || COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')   
        when Cols.ColumnType = 'BV' Then 
          'VARBYTE' || COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')   
        when Cols.ColumnType = 'BO' Then 
          'BLOB' || COALESCE('(' || TRIM(CAST(ColumnLength as INTEGER)) || ')', '')   
        else 'Unknown Type'
      end  ""Type"", 
      case 
        when Cols.CharType = 1 then 'LATIN'
        when Cols.CharType = 2 then 'UNICODE'
        when Cols.CharType = 3 then 'KANJISJIS'
        when Cols.CharType = 4 then 'GRAPHIC'
        when Cols.CharType = 5 then 'KANJI1'
        else ''
      end ""Character Set"", 
        ColumnFormat as ""Format"", ColumnTitle, 
        Nullable,
        COALESCE(DefaultValue, '') as ""Default Value"",
        DecimalTotalDigits, 
        DecimalFractionalDigits,
        ColumnLength, 
        UpperCaseFlag,
        CommentString
      from dbc.columnsV Cols
      where       
        DatabaseName = ?  -- 'Samples' 
        and TableName = ?  -- 'Test_Type'
      order by ColumnId ";

    /// <summary>
    /// Same union as CreateFunctionSql, but TableKind is fixed to 'M' in both branches, so there is
    /// no format slot to fill; only the database and object names are bound.
    /// </summary>
    internal static string CreateMacroSql = @" select LineNo, DatabaseName, TableName, RequestText from 
    (
      Select 0 as LineNo, RequestText, DatabaseName, TableName 
      from DBC.TablesV
      where 
        TableKind = 'M' 
        and (RequestTxtOverflow is null or RequestTxtOverflow <> 'R')
      union all
      select LineNo, RequestText, DatabaseName, TableName 
      from DBC.TableTextV
      where 
        TableKind = 'M' 
    ) as tmp
    where DatabaseName = ?
    and TableName = ?
    order by tmp.LineNo";
     
     // to get ddl statement for procedures
    internal static string CreateProcedureSql = @"SHOW PROCEDURE {{Quote(?)}}.{{Quote(?)}}";

    /// <summary>
    /// SHOW TABLE returns the table's DDL. The quoting and brace escaping work as in IndexListSql,
    /// with the database name first.
    /// </summary>
    internal static string CreateTableScriptSql = @"SHOW TABLE {{Quote(?)}}.{{Quote(?)}}";

    /// <summary>
    /// SHOW VIEW counterpart of CreateTableScriptSql, with the same two placeholders in the same
    /// order.
    /// </summary>
    internal static string CreateViewScriptSql = @"SHOW VIEW {{Quote(?)}}.{{Quote(?)}}";

    /// <summary>
    /// HELP COLUMN * returns one row per column of the named view or table, and takes the database
    /// and object names in that order.
    /// </summary>
    internal static string ViewColumnListSql = "HELP COLUMN * From {{Quote(?)}}.{{Quote(?)}}";

    /// <summary>
    /// HELP SPECIFIC FUNCTION looks the function up by its specific name, so, as in
    /// FunctionPropertiesSql, the second value is a specific name and not a function name.
    /// </summary>
    internal static string FunctionParamsSql = "HELP SPECIFIC FUNCTION {{Quote(?)}}.{{Quote(?)}}";

  } // of class SelectStatements
}
