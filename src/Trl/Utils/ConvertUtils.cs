/*
 * Turns the short codes found in Teradata dictionary query results into enum values or display
 * strings, and rewrites FastRow and FastTable contents for display. The code-to-enum converters
 * trim their input, match case-sensitively, and map null, empty or unlisted codes to an Unknown
 * member. GetType builds a column type name from the Type code plus the digit and length columns,
 * through three private digit helpers. InsertJournalFlag adds the columns that SetJournalFlag
 * later fills, so it must run on the table before SetJournalFlag runs on its rows.
 */
using System;
using Quest.Toad;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Util;
using System.Resources;

namespace Quest.Toad.Teradata.Trl.Utils
{
	#region ConvertUtils

	// this class provide all the utiliy functions needed to convert condes to data
	// provide static methods
	internal class ConvertUtils
    {

		// types of function
		internal enum FunctionType
		{
			/// <summary>
			/// Unknown is the first member and the result for any unmapped function kind.
			/// </summary>
			Unknown,
			Aggregate,
			CombinedAggregateOrdered,
			Standard,
			Table,
			Ordered
		}

		// function language type
		internal enum FunctionLanguage
		{
			/// <summary>
			/// Unknown is returned for null, empty or unlisted language codes.
			/// </summary>
			Unknown,
			C,
			CPlus,
			Java,
			SQL
		}

		// sql data access
		internal enum SQLDataAccess
		{
			Unknown,
			NoSQL,
			ContainsSQL,
			ReadsSQL,
			Modifies
		}

		// parameter style
		internal enum ParameterStyle
		{
			Unknown,
			SQL,
			TD_GENERAL,
			Internal
		}

        /// <summary>
        /// These are the only two results of GetDeterministicOpt.
        /// </summary>
        internal static string notDeterministic = "Not deterministic";
        internal static string deterministic = "Deterministic";

		// convert varaious codes to data
		#region Convert Codes
		// convert type of function to enum
        internal static ConvertUtils.FunctionType GetFunctionType(string functionKind)
		{
			if (string.IsNullOrEmpty(functionKind))
			{
				return FunctionType.Unknown;
			}

            // Trimming lets padded codes such as "A " match; matching is case-sensitive, so "a"
            // gives Unknown.
            switch (functionKind.Trim())
            {
                case "A":
                    return FunctionType.Aggregate;
                case "B":
                    return FunctionType.CombinedAggregateOrdered;
                case "F":
                    return FunctionType.Standard;
                case "R":
                    return FunctionType.Table;
                case "S":
                    return FunctionType.Ordered;
                default:
                    return FunctionType.Unknown;
            }
			
        }

		// convert string to FunctionLanguage
        internal static ConvertUtils.FunctionLanguage GetLanguage(string language)
		{
			if (string.IsNullOrEmpty(language))
			{
				return FunctionLanguage.Unknown;
			}

            // "SQL" is the only multi-letter code here, and "P" stands for CPlus.
            switch (language.Trim())
            {
                case "C":
                    return FunctionLanguage.C;
                case "P":
                    return FunctionLanguage.CPlus;
                case "J":
                    return FunctionLanguage.Java;
                case "SQL":
                    return FunctionLanguage.SQL;
                default:
                    return FunctionLanguage.Unknown;
            }
      
		}

		// convert string to SQLDataAccess
        internal static ConvertUtils.SQLDataAccess GetSQLDataAccess(string sqlDataAccess)
		{
			if (string.IsNullOrEmpty(sqlDataAccess))
			{
				return SQLDataAccess.Unknown;
			}
			
            // The letter "Y" maps to NoSQL, not to a yes value.
            switch (sqlDataAccess.Trim())
            {
                case "Y":
                    return SQLDataAccess.NoSQL;
                case "C":
                    return SQLDataAccess.ContainsSQL;
                case "R":
                    return SQLDataAccess.ReadsSQL;
                case "M":
                    return SQLDataAccess.Modifies;
                default:
                    return SQLDataAccess.Unknown;
            }
		}
		
		// map SQLDataAccess to string
        internal static string MapSQLDataAccess(ConvertUtils.SQLDataAccess dataAccess)
		{
			// Unknown and any other value fall through to the default text.
			switch (dataAccess)
			{
				case SQLDataAccess.ContainsSQL :
					return "Contains SQL";
					
				case SQLDataAccess.Modifies :
					return "Modifies SQL data";
				
				case SQLDataAccess.NoSQL :
					return "No SQL in the external stored procedures";
				
				case SQLDataAccess.ReadsSQL :
					return "Reads SQL data";
					
				default :
					return "Unknown";
			}
		}
		
		// get display string for data access
        internal static string GetStringValueFromSQLDataAccess(string dataAccess)
		{
			// For example, " R " trims to "R", maps to ReadsSQL and returns "Reads SQL data".
			return MapSQLDataAccess(GetSQLDataAccess(dataAccess));
		}
		
		// convert string to ParameterStyle
        internal static ConvertUtils.ParameterStyle GetParameterStyle(string parameterStyle)
		{
			if (string.IsNullOrEmpty(parameterStyle))
			{
				return ParameterStyle.Unknown;
			}
            switch (parameterStyle.Trim())
            {
                case "S":
                    return ParameterStyle.SQL;
                case "G":
                    return ParameterStyle.TD_GENERAL;
                case "I":
                    return ParameterStyle.Internal;
                default:
                    return ParameterStyle.Unknown;
            }
		}
		#endregion
		
		// convert determinism to displayed value
        internal static string GetDeterministicOpt(string deterministicOpt)
		{
			// Unlike the other converters, a missing value counts as not deterministic rather than
			// Unknown.
			if (string.IsNullOrEmpty(deterministicOpt))
			{
				return ConvertUtils.notDeterministic;
			}

            // The comparison ignores case, so "y" counts as deterministic and any other non-empty
            // value does not.
            if (deterministicOpt.Trim().Equals("Y", StringComparison.InvariantCultureIgnoreCase))
            	return ConvertUtils.deterministic;
            	return ConvertUtils.notDeterministic;
		}
		
		// convert null call to displayed value
        internal static string GetNullCall(string nullCall)
		{
			if (string.IsNullOrEmpty(nullCall))
			{
				return "Unknown";
			}
			
            // Only Y or y gives "Call function"; every other non-empty value gives "Return Null".
            if (nullCall.Trim().Equals("Y", StringComparison.InvariantCultureIgnoreCase))
            	return "Call function";
            else
            	return "Return Null";
		}
		
		// convert execute protection to displayed value
        internal static string GetExecProtectionMode(string protectionMode)
		{
			if (string.IsNullOrEmpty(protectionMode))
			{
				return "Unknown";
			}
			
            // Only trimmed, upper-case P and U are recognised.
            switch (protectionMode.Trim())
            {
                case "P":
                    return "Protected mode";
                case "U":
                    return "Unprotected mode";
                default:
                    return "Unknown";
            }
		}
		
		// set upper case and case specific
		internal static void SetCaseSpecificAndUppercase(FastRow row, string typeColumnName, string upperCaseFlag)
		{
			// Both columns are cast straight to string and compared untrimmed, so only exact "CF"
			// or "CV" take the character branch.
			if (((string) row[typeColumnName]).Equals("CF") ||
			    ((string) row[typeColumnName]).Equals("CV"))
			{
				// The flag is read from the column named by upperCaseFlag and is not trimmed.
				string uFlagValue = (string)row[upperCaseFlag];
                switch (uFlagValue)
                {
                    case "C":
                        row["Uppercase"] = string.Empty;
                        row["Case Specific"] = "Specific";
                        break;
                    case "U":
                        row["Uppercase"] = "Uppercase";
                        row["Case Specific"] = "Not Specific";
                        break;
                    case "N":
                        row["Uppercase"] = string.Empty;
                        row["Case Specific"] = "Not Specific";
                        break;
                    case "B":
                        row["Uppercase"] = "Uppercase";
                        row["Case Specific"] = "Specific";
                        break;
                    // Null or unknown flags write the same message into both columns, built from
                    // the row's UpperCaseFlag column.
                    case null:
                    default:
                        row["Uppercase"] = string.Format("Unknown UpperCaseFlag - {0}", 
						                                 (string)row["UpperCaseFlag"] );
                        row["Case Specific"] = string.Format("Unknown UpperCaseFlag - {0}",
						                                 	 (string)row["UpperCaseFlag"] );
						break;
                }
			}
			else
			{
				// Non-character columns get empty strings in both fields so they display blank.
				row["Uppercase"] = string.Empty;
                row["Case Specific"] = string.Empty;
			}
		}
		
		/// <summary>
		/// Codes 1 to 5 map to character set names; empty or other codes give an empty string.
		/// </summary>
		internal static string GetCharType(string charType)
		{
			if (string.IsNullOrEmpty(charType))
			{
				return string.Empty;
			}

            switch (charType.Trim())
            {
                case "1":
                    return "LATIN";
                case "2":
                    return "UNICODE";
                case "3":
                    return "KANJISJIS";
                case "4":
                    return "GRAPHIC";
                case "5":
                    return "KANJI1";
                default:
                    return string.Empty;
            }

        }

		// derive data types for column 
        internal static string GetType(FastRow row)
		{
			string format = string.Empty;

            // The type code is trimmed, and any code not listed yields "Unknown Type".
            switch (row["Type"].ToString().Trim())
            {
                case "I":
                    format = "INTEGER";
                    break;
                case "D":
                    // For example, Decimal Total Digits 10 and Decimal Fractional Digits 2 give
                    // "DECIMAL ( 10, 2)".
                    format = string.Format("DECIMAL {0}", getAllDigits(row));
                    break;
                case "I1":
                    format = "BYTEINT";
                    break;
                case "I2":
                    format = "SMALLINT";
                    break;
                case "I8":
                    format = "BIGINT";
                    break;
                case "F":
                    format = "FLOAT";
                    break;
                case "DA":
                    format = "DATE";
                    break;
                case "AT":
                    // TIME uses both total and fractional digits, like DECIMAL, not only the
                    // fractional digits.
                    format = string.Format("TIME {0}", getAllDigits(row));
                    break;
                case "TS":
                    // For example, Decimal Fractional Digits 6 gives "TIMESTAMP (6)".
                    format = string.Format("TIMESTAMP {0}", getDecimalFractionalDigits(row));
                    break;
                case "TZ":
                    format = string.Format("TIME {0} WITH TIME ZONE", getDecimalFractionalDigits(row));
                    break;
                case "SZ":
                    format = string.Format("TIMESTAMP {0} WITH TIME ZONE", getDecimalFractionalDigits(row));
                    break;
                case "YR":
                    format = string.Format("INTERVAL YEAR {0}", getTotalDigits(row));
                    break;
                case "YM":
                    format = string.Format("INTERVAL YEAR {0} TO MONTH", getTotalDigits(row));
                    break;
                case "MO":
                    format = string.Format("INTERVAL MONTH {0}", getTotalDigits(row));
                    break;
                case "DY":
                    format = string.Format("INTERVAL DAY {0}", getTotalDigits(row));
                    break;
                case "DH":
                    format = string.Format("INTERVAL DAY {0} TO HOUR", getTotalDigits(row));
                    break;
                case "DM":
                    format = string.Format("INTERVAL DAY {0} TO MINUTE", getTotalDigits(row));
                    break;
                case "DS":
                    // For example, total digits 4 and fractional digits 6 give "INTERVAL DAY (4)
                    // TO SECOND (6)".
                    format = string.Format("INTERVAL DAY {0} TO SECOND {1}", getTotalDigits(row), getDecimalFractionalDigits(row));
                    break;
                case "HR":
                    format = string.Format("INTERVAL HOUR {0}", getTotalDigits(row));
                    break;
                case "HM":
                    format = string.Format("INTERVAL HOUR {0} TO MINUTE", getTotalDigits(row));
                    break;
                case "HS":
                    format = string.Format("INTERVAL HOUR {0}  TO SECOND {1}", getTotalDigits(row), getDecimalFractionalDigits(row));
                    break;
                case "MI":
                    format = string.Format("INTERVAL MINUTE {0}", getTotalDigits(row));
                    break;
                case "MS":
                    format = string.Format("INTERVAL MINUTE {0}  TO SECOND {1}", getTotalDigits(row), getDecimalFractionalDigits(row));
                    break;
                case "SC":
                    format = string.Format("INTERVAL SECOND {0}", getAllDigits(row));
                    break;
                case "PD":
                    format = "PERIOD(DATE)";
                    break;
                case "PT":
                    format = string.Format("PERIOD(TIME {0})", getDecimalFractionalDigits(row));
                    break;
                case "PZ":
                    format = string.Format("PERIOD(TIME {0} WITH TIME ZONE)", getDecimalFractionalDigits(row));
                    break;
                case "PS":
                    format = string.Format("PERIOD(TIMESTAMP {0})", getDecimalFractionalDigits(row));
                    break;
                case "PM":
                    format = string.Format("PERIOD(TIMESTAMP {0} WITH TIME ZONE)", getDecimalFractionalDigits(row));
                    break;
                case "CF":
                    // int.Parse throws a FormatException when Max Length is empty or not numeric.
                    int maxLength = int.Parse(row["Max Length"].ToString().Trim());
                    string charType = row["Char Type"].ToString().Trim();
                    // Char Type 2 or 4 halves the length, so Max Length 200 gives CHAR(100).
                    if (charType.Equals("2") || charType.Equals("4"))
                        maxLength = maxLength/2;
                    format = string.Format("CHAR({0})", maxLength.ToString());
                    break;
                case "CV":
                    maxLength = int.Parse(row["Max Length"].ToString().Trim());
                    charType = row["Char Type"].ToString().Trim();
                    if (charType.Equals("2") || charType.Equals("4"))
                        maxLength = maxLength/2;
                    format = string.Format("VARCHAR({0})", maxLength.ToString());
                    break;
                case "CO":
                    maxLength = int.Parse(row["Max Length"].ToString().Trim());
                    charType = row["Char Type"].ToString().Trim();
                    if (charType.Equals("2") || charType.Equals("4"))
                        maxLength = maxLength/2;
                    format = string.Format("CLOB({0})", maxLength.ToString());
                    break;
                case "BF":
                    // Byte types use Max Length unchanged.
                    maxLength = int.Parse(row["Max Length"].ToString().Trim());
                    format = string.Format("BYTE({0})", maxLength.ToString());
                    break;
                case "BV":
                    maxLength = int.Parse(row["Max Length"].ToString().Trim());
                    format = string.Format("VARBYTE({0})", maxLength.ToString());
                    break;
                case "BO":
                    maxLength = int.Parse(row["Max Length"].ToString().Trim());
                    format = string.Format("BLOB({0})", maxLength.ToString());
                    break;
                default:
                    format = "Unknown Type";
                    break;
            }
			
			return format;
		}

		/// <summary>
		/// Fractional digits appear only if total digits are present; a null total gives an empty
		/// string whatever the fraction holds.
		/// </summary>
		protected static string getAllDigits(FastRow row)
		{
			string format = string.Empty;
			string formatFractionalDigits = string.Empty;
			
			if ( !row.IsNull("Decimal Fractional Digits") )
			{
				formatFractionalDigits = string.Format(", {0}", (row["Decimal Fractional Digits"]).ToString() );
			}

			if ( !row.IsNull("Decimal Total Digits") )
				format = string.Format("( {0}{1})", (row["Decimal Total Digits"]).ToString(), formatFractionalDigits);
				
			return format;
		}
		
		/// <summary>
		/// Returns "(n)" with the value trimmed, or an empty string when the column is null.
		/// </summary>
		protected static string getDecimalFractionalDigits(FastRow row)
		{
			string formatFractionalDigits = string.Empty;
			
			if ( !row.IsNull("Decimal Fractional Digits") )
			{
				formatFractionalDigits = string.Format("({0})", (row["Decimal Fractional Digits"]).ToString().Trim() );
			}
			return formatFractionalDigits;
		}
		
		/// <summary>
		/// Returns "(n)" or an empty string; unlike the fractional helper, the value is not
		/// trimmed.
		/// </summary>
		protected static string getTotalDigits(FastRow row)
		{
			string format = string.Empty;
			if ( !row.IsNull("Decimal Total Digits") )
				format = string.Format("({0})", (row["Decimal Total Digits"]).ToString() );
			return format;
		}
		
		// get parameter type for procedure based on value
        internal static string GetParamTypeForProcedure(string spParameterType)
		{
            // There is no trim or null check: a null switches to the default "Unknown", and padded
            // codes do not match.
            switch (spParameterType)
            {
                case "B":
                    return "In/Out";
                case "E":
                    return "Result Type";
                case "I":
					return "In";
                case "O":
                    return "Out";
                case "C":
                    return "Column";
                case "S":
                    return "Self";
                default:
                   return "Unknown";
            }
		
		}
		
		// get parameter type for function based on value
        internal static object GetParamTypeForFunction(string parameterType)
		{
			// The return type is object, but every path returns a string.
			if (string.IsNullOrEmpty(parameterType))
			{
				return "Unknown";
			}

            switch (parameterType.Trim())
            {
                case "I":
                    return "In";
                case "O":
                    return "Result";
                default:
                    return "Unknown";
            }
		}

		// format any journalFlag
		private static string beforeJournal = "Before journal";
		private static string afterJournal = "After journal";
		/// <summary>
		/// This is the name of the source column that InsertJournalFlag looks for and then hides.
		/// </summary>
		private static string journalFlag = "JournalFlag";
		
		// repalce journal flag with JournalFlag, BeforejJournal, and AfterJournal
        internal static void InsertJournalFlag(FastTable table)
		{
			// A table without the JournalFlag column is left unchanged.
			int idx = table.Columns.IndexOf(journalFlag);
			
			if (idx < 0)
			{
				return;
			}
			
			// insert the transfomred column before the journal flag value
			table.Columns.Insert(idx, new FastColumn(beforeJournal, typeof(string)));
			// The second insert goes one place further so After follows Before. With JournalFlag
			// at 3, Before lands at 3, After at 4, and JournalFlag moves to 5.
			table.Columns.Insert(idx = idx + 1, new FastColumn(afterJournal, typeof(string)));
			
			// hide the original journalFlag now
			FastUtil.HideColumn(table, journalFlag);
		}
		
		// given data for journal format the splited data
        internal static void SetJournalFlag(FastRow row)
		{
			// The first character fills Before and the second fills After, so "NS" gives "No
			// journal" and "Single journal". A one-character value leaves After untouched.
			string journalFlagValue  = ((string)row[journalFlag]).Trim();
			
			if (!string.IsNullOrEmpty(journalFlagValue))
			{
				row[beforeJournal] = getJournal(journalFlagValue[0]);
				
				if (journalFlagValue.Length > 1)
				{
					row[afterJournal] = getJournal(journalFlagValue[1]);
				}
			}
		}
		
		// return journal mneaning
		private static string getJournal(char flagValue)
		{
			// The match is case-sensitive, and any other character gives "Unknown".
			switch (flagValue)
			{
				case 'N' :
					return "No journal";
					
				case 'S' :
					return "Single journal";
					
				case 'D' :
					return "Dual journal";
				
				case 'L' :
					return "Local journal";
					
				default :
					return "Unknown";
			}
		}
	}

	#endregion
}
