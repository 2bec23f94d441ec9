/*
 * Shows a procedure's CREATE DDL through one shared Sql object. Init registers that object's
 * Teradata 6.0 statement at start-up priority Two.
 */
using Quest.Toad.Db;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Teradata.SQLs;
using Quest.Toad.Loading;

namespace Quest.Toad.Teradata.Trl.Procedures {
    [InitStep(InitPriority.Two)]
    public sealed class ProcedureScriptTrl : TdBaseScriptTrl {
        private static Sql sqlProcedure = new Sql(typeof(ProcedureScriptTrl), "ShowCreateProcedureDDL", "Provide create procedure DDL.");

        public ProcedureScriptTrl(string uri, IConnection conn)
            : base(uri, conn) {
            Sql = sqlProcedure;
        }

        public static void Init() {
            sqlProcedure.Add(SelectStatements.CreateProcedureSql, "Teradata", "6.0");
        }
    }
}
