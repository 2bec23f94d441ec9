/*
 * Supplies the connections and tree lookups shared by all tests. The static constructor loads the
 * plug-in and sets batch mode once, before any member runs. Connect opens a session on Data.sql,
 * and Trl resolves a path on a fresh connection each call, while ConnectToCopy gives writing tests
 * a private copy. The assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using Quest.Toad.Db;
using Quest.Toad.Trl;
using Quest.Toad.Util;
using Quest.Toad.Teradata;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Quest.Toad.Teradata.Tests
{
    // Joins the plug-in as the example (Toad's part) does: init steps, provider and mediator, connection on tests/Data.sql.
    public static class Plugin
    {
        /// <summary>
        /// Data.sql is looked up beside the built test assembly, so it has to sit in the output
        /// folder.
        /// </summary>
        public static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(Plugin).Assembly.Location), "Data.sql");

        static Plugin()
        {
            Example.Program.LoadPlugin();
            Global.BatchMode = true;
        }

        public static Connection Connect()
        {
            return Example.Program.Connect(Data, "dbc", "dbc", "Shop");
        }

        // A server of its own, for tests that write.
        public static Connection ConnectToCopy(SessionMode mode = SessionMode.Default)
        {
            // A Guid file name keeps each copy distinct, so writing tests never share rows.
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sql");
            File.Copy(Data, copy);
            TeradataConnectMediator mediator = new TeradataConnectMediator
            {
                HostName = copy, UserName = "dbc", Password = Encryption.Encrypt("dbc"), Database = "Shop", SessionMode = mode
            };
            Connection conn = new TeradataProvider().CreateConnection(mediator);
            conn.Connect();
            File.Delete(copy);
            return conn;
        }

        public static ITrl Trl(string location, params string[] children)
        {
            return Example.Program.Resolve(Connect(), location, children);
        }
    }
}
