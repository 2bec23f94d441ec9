/*
 * Adapts the TRL object-addressing scheme to Teradata. It turns type, database and object requests
 * into TRL strings and routes each parsed TRL to a concrete Trl class. The class is chosen by the
 * TRL type, whether an object is named, and any extra path parts. It also quotes and unquotes
 * identifiers and string literals. A static, case-insensitive reserved-word set is built once from
 * an embedded word list, and NeedsQuoteInSql checks names against it along with a space test. The
 * string-form ImplementTrl overload is the single dispatch point; the parameter-form overload only
 * builds a TRL string and passes it on.
 */
namespace Quest.Toad.Teradata
{
  using System;
  using System.Data;
  using System.Text;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Quest.Toad.Db;
  using Quest.Toad.Trl;
  using Quest.Toad.Util;

  /// <summary>
  /// All reserved-word state is static and shared by every instance, so the public constructor
  /// needs no per-instance setup.
  /// </summary>
  public class TeradataScheme : TrlScheme
  {
    #region Reserved Words 
    /// <summary>
    /// Case-insensitive, so "select", "Select" and "SELECT" all match. It is filled only by
    /// InitReservedWords through the static constructor and is read by NeedsQuoteInSql.
    /// </summary>
    private static HashSet<string> reservedWords = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Words are separated by single spaces and each line starts with a newline plus indentation.
    /// Once the pieces are joined, the last word of each line carries a trailing newline, which
    /// InitReservedWords trims away.
    /// </summary>
    private static string allReservedWords =
      "\n      ABORT ABORTSESSION ABSAR ACCESS_LOCK ACCOUNT ACOS ACOSH" +
      "\n      ADDAN ADD_MONTHS ADMINAN AFTERAN AGGREGATE ALLAR ALTERAR" +
      "\n      AMP ANDAR ANSIDATE ANYAR ARGLPAREN ASAR ASCAN ASIN" +
      "\n      ASINH ATAR ATAN ATAN2 ATANH ATOMICAR AUTHORIZATIONAR" +
      "\n      AVE AVERAGE AVGAR" +
      "\n      BEFOREAN BEGINAR BETWEENAR BIGINTAR BINARYAR BLOBAR" +
      "\n      BOTHAR BT BUT BYAR BYTE BYTEINT BYTES" +
      "\n      CALLAR CASEAR CASE_N CASESPECIFIC CASTAR CD CHARAR" +
      "\n      CHAR_LENGTHAR CHAR2HEXINT CHARACTERAR CHARACTER_LENGTHAR" +
      "\n      CHARACTERSAN CHARS CHECKAR CHECKPOINT CLASS CLOBAR" +
      "\n      CLOSEAR CLUSTER CM COALESCEAR COLLATIONAN COLLECTAR" +
      "\n      COLUMNAR COMMENT COMMITAR COMPRESS CONNECTAR" +
      "\n      CONSTRAINTAR CONSTRUCTORAN CONSUME CONTAINSAN CONTINUEAN" +
      "\n      CONVERT_TABLE_HEADER CORRAR COS COSH COUNTAR COVAR_POPAR" +
      "\n      COVAR_SAMPAR CREATEAR CROSSAR CS CSUM CT CTCONTROL" +
      "\n      CUBEAR CURRENTAR CURRENT_DATEAR CURRENT_ROLEAR" +
      "\n      CURRENT_TIMEAR CURRENT_TIMESTAMPAR CURRENT_USERAR CURSORAR" +
      "\n      CV CYCLEAR" +
      "\n      DATABASE DATABLOCKSIZE DATEAR DATEFORM DAYAR DEALLOCATEAR" +
      "\n      DECAR DECIMALAR DECLAREAR DEFAULTAR DEFERREDAN DEGREES" +
      "\n      DEL DELETEAR DESCAN DETERMINISTICAR DIAGNOSTIC DISABLED" +
      "\n      DISTINCTAR DOAR DOMAINAN DOUBLEAR DROPAR DUAL DUMP" +
      "\n      DYNAMICAR" +
      "\n      EACHAR ECHO ELSEAR ELSEIFAR ENABLED ENDAR EQ EQUALSAN" +
      "\n      ERROR ERRORFILES ERRORTABLES ESCAPEAR ET EXCEPTAR EXECAR" +
      "\n      EXECUTEAR EXISTSAR EXITAN EXPAR EXPAND EXPANDING" +
      "\n      EXPLAIN EXTERNALAR EXTRACTAR" +
      "\n      FALLBACK FASTEXPORT FETCHAR FIRSTAN FLOATAR FORAR" +
      "\n      FOREIGNAR FORMAT FOUNDAN FREESPACE FROMAR FULLAR" +
      "\n      FUNCTIONAR" +
      "\n      GE GENERATEDAN GETAR GIVE GRANTAR GRAPHIC GROUPAR" +
      "\n      GROUPINGAR GT" +
      "\n      HANDLERAR HASH HASHAMP HASHBAKAMP HASHBUCKET HASHROW" +
      "\n      HAVINGAR HELP HOURAR" +
      "\n      IDENTITYAR IFAR IMMEDIATEAN INAR INCONSISTENT INDEX" +
      "\n      INITIATE INNERAR INOUTAR INPUTAN INS INSERTAR INSTANCEAN" +
      "\n      INSTEADAN INTAR INTEGERAR INTEGERDATE INTERSECTAR" +
      "\n      INTERVALAR INTOAR ISAR ITERATEAR" +
      "\n      JARAR JOINAR JOURNAL" +
      "\n      KEYAN KURTOSIS" +
      "\n      LANGUAGEAR LARGEAR LE LEADINGAR LEAVEAR LEFTAR LIKEAR" +
      "\n      LIMIT LNAR LOADING LOCALAR LOCATORAN LOCK LOCKING" +
      "\n      LOG LOGGING LOGON LONG LOOPAR LOWERAR LT" +
      "\n      MACRO MAPAN MAVG MAXAR MAXIMUM MCHARACTERS MDIFF" +
      "\n      MERGEAR METHODAR MINAR MINDEX MINIMUM MINUS MINUTEAR" +
      "\n      MLINREG MLOAD MODAR MODE MODIFIESAR MODIFY MONITOR" +
      "\n      MONRESOURCE MONSESSION MONTHAR MSUBSTR MSUM MULTISETAR" +
      "\n      NAMED NATURALAR NE NEWAR NEW_TABLE NEXTAN NOAR NONEAR" +
      "\n      NONTEMPORAL NORMALIZE AR NOTAR NOWAIT NULLAR NULLIFAR" +
      "\n      NULLIFZERO NUMERICAR" +
      "\n      OBJECTAN OBJECTS OCTET_LENGTHAR OFAR OFF OLDAR" +
      "\n      OLD_TABLE ONAR ONLYAR OPENAR OPTIONAN ORAR ORDERAR" +
      "\n      ORDERINGAN OUTAR OUTERAR OVERAR OVERLAPSAR OVERRIDE" +
      "\n      PARAMETERAR PASSWORD PERCENT PERCENT_RANKAR PERM" +
      "\n      PERMANENT POSITIONAR PRECISIONAR PREPAREAR PRESERVEAN" +
      "\n      PRIMARYAR PRIVILEGESAN PROCEDUREAR PROFILE PROTECTION" +
      "\n      PUBLICAN" +
      "\n      QUALIFIED QUALIFY QUANTILE QUEUE" +
      "\n      RADIANS RANDOM RANGE_N RANKAR READSAR REALAR" +
      "\n      RECURSIVEAR REFERENCESAR REFERENCINGAR REGR_AVGXAR" +
      "\n      REGR_AVGYAR REGR_COUNTAR REGR_INTERCEPTAR REGR_R2AR" +
      "\n      REGR_SLOPEAR REGR_SXXAR REGR_SXYAR REGR_SYYAR RELATIVEAN" +
      "\n      RELEASEAR RENAME REPEATAR REPLACE REPLCONTROL REPLICATION" +
      "\n      REQUEST RESIGNALAR RESTARTAN RESTORE RESULTAR RESUME" +
      "\n      RET RETRIEVE RETURNAR RETURNSAR REVALIDATE REVOKEAR" +
      "\n      RIGHTAR RIGHTS ROLEAN ROLLBACKAR ROLLFORWARD ROLLUPAR" +
      "\n      ROWAR ROW_NUMBERAR ROWID ROWSAR" +
      "\n      SAMPLE SAMPLEID SCROLLAR SECONDAR SEL SELECTAR SESSIONAN" +
      "\n      SETAR SETRESRATE SETSAN SETSESSRATE SHOW SIGNALAR SIN" +
      "\n      SINH SKEW SMALLINTAR SOMEAR SOUNDEX SPECIFICAR SPOOL" +
      "\n      SQLAR SQLEXCEPTIONAR SQLTEXT SQLWARNINGAR SQRTAR SS" +
      "\n      STARTAR STARTUP STATEMENTAN STATISTICS STDDEV_POPAR" +
      "\n      STDDEV_SAMPAR STEPINFO STRING_CS  SUBSCRIBER SUBSTR" +
      "\n      SUBSTRINGAR SUMAR SUMMARY SUSPEND TABLEAR TAN TANH TBL_CS TEMPORARYAN TERMINATE THENAR" +
      "\n      THRESHOLD TIMEAR TIMESTAMPAR TIMEZONE_HOURAR TIMEZONE_MINUTEAR TITLE TOAR TOP TRACE TRAILINGAR" +
      "\n      TRANSACTIONAN TRANSACTIONTIME TRANSFORMAN TRANSLATEAR" +
      "\n      TRANSLATE_CHK TRIGGERAR TRIMAR TYPEAN" +
      "\n      UC UDTCASTAS UDTCASTLPAREN UDTMETHOD UDTTYPE UDTUSAGE" +
      "\n      UESCAPEAR UNDEFINED UNDOAN UNIONAR UNIQUEAR UNTILAR" +
      "\n      UNTIL_CHANGED UNTIL_CLOSED* UPD UPDATEAR UPPERAR UPPERCASE" +
      "\n      USERAR USINGAR" +
      "\n      VALIDTIME VALUEAR VALUESAR VAR_POPAR VAR_SAMPAR" +
      "\n      VARBYTE VARCHARAR VARGRAPHIC VARIANT_TYPE VARYINGAR" +
      "\n      VIEWAN VOLATILE" +
      "\n      WHENAR WHEREAR WHILEAR WIDTH_BUCKETAR WITHAR WITHOUTAR" +
      "\n      WORKAN" +
      "\n      XMLPLAN" +
      "\n      YEARAR YEAR" +
      "\n      ZEROIFNULL ZONEAN";
    #endregion

    private static void InitReservedWords()
    {
      // Splitting on space alone yields empty tokens from the indentation runs and tokens ending
      // in a newline at line ends; the trim and empty check below handle both.
      string[] allWords = allReservedWords.Split(new char[] { ' ' });
      foreach (var w in allWords)
      {
        if (!w.Equals("\r\n"))
        {
          string reservedWord = w.Trim();
          // Empty tokens come from consecutive spaces, including the double space after STRING_CS.
          if (!string.IsNullOrEmpty(reservedWord))
          {
            // The tagged form is kept as well as the stripped one, e.g. "ALTERAR" stores both
            // "ALTERAR" and "ALTER"; HashSet.Add ignores duplicates, so a word that appears twice
            // does no harm.
            reservedWords.Add(reservedWord); 
            // the list marks ANSI reserved (AR) and non-reserved (AN) words with a suffix
            if (reservedWord.EndsWith("AR") || reservedWord.EndsWith("AN"))
              reservedWords.Add(reservedWord.Substring(0, reservedWord.Length - 2));
          }
        }
      }
    }

    /// <summary>
    /// Runs once, before the type is first used, so the set is complete before any NeedsQuoteInSql
    /// call.
    /// </summary>
    static TeradataScheme()
    {
      InitReservedWords();
    }

    public TeradataScheme()
    {
    }

    /// <summary>
    /// Builds a TRL string from separate parts, seeded with the connection's TypeTrl, then hands it
    /// to the string overload so both entry points share one dispatch. The database name is
    /// unquoted with object-name rules, which reads name.Length, so dbName must not be null. An
    /// empty objName leaves DatabaseObject unset, and the TABLE, VIEW, MACRO, PROCEDURE and
    /// FUNCTION branches then pick their list classes.
    /// </summary>
    public override ITrl ImplementTrl(string type, string dbName, string objName, string dbOwner, string objOwner, IConnection conn)
    {
      TrlParser trl = new TrlParser(conn.TypeTrl);
      trl.Type = type;
      trl.Schema = Unquote(conn, dbName, true);

      if (!string.IsNullOrEmpty(objName))
        trl.DatabaseObject = Unquote(conn, objName, true);

      return ImplementTrl(trl.ToString(), conn);
    }

    /// <summary>
    /// Parses the TRL once to choose the class by Type; each chosen class receives the original trl
    /// string, not the parsed object. Types with no case here, such as INDEX, TRIGGER or USER from
    /// ResolveTrlName, fall through to BaseTrl.
    /// </summary>
    public override ITrl ImplementTrl(string trl, IConnection conn)
    {
      TrlParser tr = new TrlParser(trl);
      switch (tr.Type)
      {
        case "TABLE":
          if (!string.IsNullOrEmpty(tr.DatabaseObject))
          {
            // With no extra parts the TRL names the table itself. "COLUMNS" is compared
            // case-sensitively, and any other first extra part also ends at TableTrl below.
            if (tr.Extra == null || tr.Extra.Length == 0)
            {
              return new Trl.Tables.TableTrl(trl, conn);
            }
            else if (tr.Extra[0].Equals("COLUMNS"))
            {
              // If table is not null and a specific column was specified
              if (tr.Extra.Length == 1 || tr.Extra[1] == null || string.IsNullOrEmpty(tr.Extra[1]))
              {
                // Reached when COLUMNS has no column name after it or an empty one, giving the
                // column list; a non-empty second part selects a single ColumnTrl instead.
                return new Trl.Tables.TableColumnListTrl(trl, conn);
              }
              else
              {
                return new Trl.Tables.ColumnTrl(trl, conn);
              }
            }
            return new Trl.Tables.TableTrl(trl, conn);
          }
          else
          {
            return new Trl.Tables.TableListTrl(trl, conn);
          }
        case "DATABASE":
          // Only a null Schema gives the database list; an empty string still yields DatabaseTrl.
          if (tr.Schema == null)
          {
            return new Trl.Database.DatabaseListTrl(trl, conn);
          }
          else
          {
            return new Trl.Database.DatabaseTrl(trl, conn);
          }
        case "VIEW":
          if (!string.IsNullOrEmpty(tr.DatabaseObject))
          {
            if (tr.Extra == null || tr.Extra.Length == 0)
            {
              return new Trl.Views.ViewTrl(trl, conn);
            }
            else if (tr.Extra[0].Equals("COLUMNS"))
            {
              // If view is not null and a specific column was specified
              if (tr.Extra.Length == 1 || tr.Extra[1] == null || string.IsNullOrEmpty(tr.Extra[1]))
              {
                return new Trl.Views.ViewColumnListTrl(trl, conn);
              }
              else
              {
                // View columns are served by the table column class.
                return new Trl.Tables.ColumnTrl(trl, conn);
              }
            }
          }
          // Reached when no view is named, and also when a view is named with a first extra part
          // other than COLUMNS; the TABLE branch returns TableTrl in that case instead.
          return new Trl.Views.ViewListTrl(trl, conn);
        case "MACRO":
          if (!string.IsNullOrEmpty(tr.DatabaseObject))
          {
            return new Trl.Macros.MacroTrl(trl, conn);
          }
          else
          {
            return new Trl.Macros.MacroListTrl(trl, conn);
          }
        case "PROCEDURE":
        // Both spellings map to the same classes; ResolveTrlName produces STOREDPROC.
        case "STOREDPROC":
          if (!string.IsNullOrEmpty(tr.DatabaseObject))
          {
            return new Trl.Procedures.ProcedureTrl(trl, conn);
          }
          else
          {
            return new Trl.Procedures.ProcedureListTrl(trl, conn);
          }
        case "FUNCTION":
          if (!string.IsNullOrEmpty(tr.DatabaseObject))
          {
            return new Trl.Functions.FunctionTrl(trl, conn);
          }
          else
          {
            return new Trl.Functions.FunctionListTrl(trl, conn);
          }
        case "COLUMNS":
          // The COLUMNS type builds its ColumnTrl with a null connection, whatever conn was passed
          // in.
          IConnection noConnection = null;
          return new Trl.Tables.ColumnTrl(trl, noConnection);
      }
      return new BaseTrl(trl, conn);
    }

    public override string Quote(IConnection conn, string name, bool objectName)
    {
      // Null or empty input gives an empty string rather than a pair of empty quotes.
      if (string.IsNullOrEmpty(name)) return string.Empty;
      // Unquoting first keeps an already quoted name from being wrapped twice: My Tab in double
      // quotes and bare My Tab both give My Tab in double quotes. Unquote strips only for object
      // names, so a literal such as 'x' is escaped whole and becomes '''x'''.
      name = Unquote(conn, name, objectName);

      // Embedded quote characters are doubled, so a"b becomes "a""b", and O'Brien as a literal
      // becomes 'O''Brien'.
      if (objectName)
        return String.Format("\"{0}\"", name.Replace("\"", "\"\""));
      else
        return String.Format("'{0}'", name.Replace("'", "''"));
    }

    public override string Unquote(IConnection conn, string name, bool objectName)
    {
      // For object names, either surrounding double or single quotes are removed and doubled inner
      // quotes collapsed, e.g. "a""b" gives a"b. The Length > 1 test leaves a lone quote character
      // unchanged, and names that are not object names pass through untouched.
      if (objectName)
      {
        if (name.Length > 1 && name.StartsWith("\"") && name.EndsWith("\""))
          return name.Substring(1, name.Length - 2).Replace("\"\"", "\"");
        else if (name.Length > 1 && name.StartsWith("'") && name.EndsWith("'"))
          return name.Substring(1, name.Length - 2).Replace("''", "'");
      }
      return name;
    }

    public override string ResolveDisplayName(IConnection conn, string type)
    {
      // Returns a localized label from Global.GetString keyed by this type. SCHEMA shares the
      // Database label, and any other type, including FUNCTION and MACRO, is returned as given.
      switch (type)
      {
        case "DATABASE": case "SCHEMA": return Global.GetString(typeof(TeradataScheme), "Database");
        case "TABLE": return Global.GetString(typeof(TeradataScheme), "Table");
        case "VIEW": return Global.GetString(typeof(TeradataScheme), "View");
        case "INDEX": return Global.GetString(typeof(TeradataScheme), "Index");
        case "STOREDPROC": return Global.GetString(typeof(TeradataScheme), "Procedure");
        case "TRIGGER": return Global.GetString(typeof(TeradataScheme), "Trigger");
        case "USER": return Global.GetString(typeof(TeradataScheme), "User");
        default: return type;
      }
    }

    public override string ResolveTrlName(IConnection conn, ToadObjectType type)
    {
      // Produces the type strings that ImplementTrl switches on; unmapped object types give null.
      switch (type)
      {
        case ToadObjectType.Database: case ToadObjectType.Schema: return "DATABASE";
        case ToadObjectType.Table: return "TABLE";
        case ToadObjectType.View: return "VIEW";
        case ToadObjectType.Index: return "INDEX";
        case ToadObjectType.Function: return "FUNCTION";
        case ToadObjectType.StoredProc: return "STOREDPROC";
        case ToadObjectType.Trigger: return "TRIGGER";
        case ToadObjectType.User: return "USER";
        case ToadObjectType.Host: return "HOST";
        case ToadObjectType.Session: return "SESSION";
        case ToadObjectType.Variable: return "VARIABLE";
        case ToadObjectType.Status: return "STATUS";
        default: return null;
      }
    }

    public override bool NeedsQuoteInSql(IConnection conn, string name)
    {
      // Null or empty names never need quoting.
      if (string.IsNullOrEmpty(name))
      {
        return false;
      }

      if (name.Contains(" ")) // If the name has embedded spaces it needs quoting
      {
        return true;
      }

      // The lookup is case-insensitive, so "select" needs quoting. Both tagged forms such as
      // "SELECTAR" and stripped forms such as "SELECT" are in the set.
      return reservedWords.Contains(name);
    }

    /// <summary>
    /// Static helper that needs no connection; it delegates to TeradataTrlParser.Unquote rather
    /// than the instance Unquote above.
    /// </summary>
    public static string UnquoteIdentifier(string identifier)
    {
      return TeradataTrlParser.Unquote(identifier);
    }
  }
}
