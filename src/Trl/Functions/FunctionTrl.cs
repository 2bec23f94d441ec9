/*
 * Represents a single function node. The first extra part of the location supplies the function
 * name, and the database object supplies the specific name. The display name joins the two as
 * "name (specific)", and the Name setter parses that form back into its parts. Child nodes are the
 * properties, parameter and script nodes under fixed sub-paths. Source text and parameter columns
 * are read by building fresh script and parameter nodes on each call.
 */
using Quest.Toad.Db;
using Quest.Toad.Teradata.Trl.Utils;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using System.Diagnostics;
using System;

namespace Quest.Toad.Teradata.Trl.Functions
{
    public sealed class FunctionTrl : ObjectTrl, ITrlSource, ITrlDrop, ITrlColumnList {
        private string functionName;
        private string specificName;

        public FunctionTrl(string location, IConnection conn)
            : base(location, conn) {

            string[] extra = Parser.Extra;

            functionName = string.Empty;
            if (extra != null) {
                if (extra.Length > 0) {
                    functionName = extra[0];
                }
                if (extra.Length > 1) {
                    ConvertUtils.FunctionType type = (ConvertUtils.FunctionType)Enum.Parse(typeof(ConvertUtils.FunctionType), extra[1], true);
                }
            }
            Description = Global.GetString(typeof(FunctionTrl), "Function {0} ({1})", functionName, Parser.DatabaseObject);
            specificName = Parser.DatabaseObject;
            // The base name is assigned directly, so parseName is not applied here.
            base.Name = Parser.DatabaseObject;
        }

        public override int ImageIndex {
            get {
                return 87;
            }
        }

        public override TrlCollection GetTrls() {
            return new TrlCollection(new FunctionPropertiesTrl(Location + "/PROPERTIES", Connection), new FunctionParamListTrl(Location + "/PARAMS", Connection), new FunctionScriptTrl(Location + "/SCRIPT", Connection));
        }

        #region ITrlSource Members

        /// <summary>
        /// Each read builds a new FunctionScriptTrl at /SCRIPT and returns its Source.
        /// </summary>
        public string Source=>new FunctionScriptTrl(Location + "/SCRIPT", Connection).Source;

        public string RecreateSource {
            get { return Source; }
        }

        public string Comment {
            get { return Description; }
        }

        #endregion

        #region ITrlDrop Members

        public string GetDropSql(object options) {
            // Embedded double quotes are doubled, so a schema a"b is written as "a""b".
            return string.Format("DROP SPECIFIC FUNCTION \"{0}\".\"{1}\";", Parser.Schema.Replace("\"", "\"\""), Parser.DatabaseObject.Replace("\"", "\"\""));
        }

        public ITrl[] GetDropExtraTrls(object options) {
            return null;
        }

        #endregion

        #region ITrlColumnList Members

        public TrlCollection GetColumnTrls() {
            // The parameter list's children (one ColumnTrl per row) serve as the column list.
            return new FunctionParamListTrl(Location + "/PARAMS", Connection).GetTrls();
        }

        #endregion

        public override string Name {
            get {
                // For example, functionName F1 with base name SPEC_1 gives "F1 (SPEC_1)", while a
                // blank functionName gives just "SPEC_1".
                if(string.IsNullOrEmpty(functionName.Trim())) {
                    return base.Name;
                } else {
                    return string.Format("{0} ({1})", functionName, base.Name);
                }
            }
            set {
                parseName(value);
            }
        }

        /// <summary>
        /// For "F1 (SPEC_1)", the '(' is at 3, so functionName becomes F1 and the bracketed text of
        /// length 11-3-2=6 becomes SPEC_1. A value with no '(' past the first character changes
        /// nothing. Without a closing ')', functionName is still updated, but the specific and base
        /// names stay as they were.
        /// </summary>
        private void parseName(string value) {
            string val = value.Trim();
            int startBracket = val.IndexOf("(");
            if(startBracket > 0) {
                functionName = val.Substring(0, startBracket).Trim();
                if(val[val.Length - 1] == ')') {
                    specificName = val.Substring(startBracket + 1, val.Length - startBracket - 2);
                    base.Name = specificName;
                    return;
                } 
                Debug.WriteLine(string.Format("Wrong function Name to parse - {0}", value));
            }
        }
    }
}
