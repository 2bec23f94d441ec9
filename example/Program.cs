// Toad's part for the example: loads the Teradata plug-in, connects, and prints one TRL node.
using System;
using System.Linq;
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Db;
using Quest.Toad.Loading;
using Quest.Toad.Trl;
using Quest.Toad.Trl.Common;
using Quest.Toad.Util;
using Quest.Toad.Teradata;

namespace Example
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            // The --show flag may sit anywhere and is stripped before the positional arguments are
            // counted, so "H U P D --show TABLE/Samples" still reads TABLE/Samples as the TRL.
            bool show = args.Contains("--show");
            args = args.Where(a => a != "--show").ToArray();
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: Example.exe HOST USER PASSWORD DATABASE [TRL [CHILD ...]] [--show]");
                // Fewer than four positional arguments print the usage and exit with 2; a normal
                // run returns 0.
                return 2;
            }
            // Plug-in init steps run before connecting, so whatever they register is in place when
            // the connection and the TRLs below are created.
            LoadPlugin();
            Connection conn = Connect(args[0], args[1], args[2], args[3]);
            // A fifth argument names the TRL and any further ones walk down its children; with
            // exactly four, the connection's schema TRL is printed.
            ITrl trl = args.Length > 4 ? Resolve(conn, args[4], args.Skip(5).ToArray()) : conn.SchemaTrl;
            Print(trl);
            // Without ITrlShow the flag is ignored; Application.Run blocks until the window
            // closes, so the disconnect below waits for it.
            if (show && trl is ITrlShow)
            {
                Form form = new Form { Text = trl.Description ?? trl.Name, Width = 900, Height = 500 };
                Control control = ((ITrlShow)trl).Show();
                control.Dock = DockStyle.Fill;
                form.Controls.Add(control);
                Application.Run(form);
            }
            conn.Disconnect();
            return 0;
        }

        // Runs the plug-in's init steps in priority order, as Toad does when it loads the assembly.
        public static void LoadPlugin()
        {
            foreach (Type type in typeof(TeradataProvider).Assembly.GetTypes().Where(t => typeof(IAssemblyInit).IsAssignableFrom(t)))
            {
                IAssemblyInit init = (IAssemblyInit)Activator.CreateInstance(type, true);
                // Steps are sorted by ascending Priority only within each init type; the types
                // themselves run in the order GetTypes returns them.
                foreach (IInitStep step in init.GetInitializationSteps.OrderBy(s => s.Priority))
                    step.Execute();
            }
        }

        public static Connection Connect(string host, string user, string password, string database)
        {
            TeradataProvider provider = new TeradataProvider();
            TeradataConnectMediator mediator = new TeradataConnectMediator
            {
                HostName = host,
                UserName = user,
                Password = Encryption.Encrypt(password),
                Database = database
            };
            Connection conn = provider.CreateConnection(mediator);
            conn.Connect();
            return conn;
        }

        // A TRL relative to the connection (TABLE/Samples) or whole, as the scheme implements it,
        // then down its children by the last segment of their TRL (INDEXES, DATA, SCRIPT, ...).
        public static ITrl Resolve(Connection conn, string location, params string[] children)
        {
            // A location containing :// is used as a full TRL; otherwise it is appended to the
            // connection's TypeTrlPath, so TABLE/Samples becomes TypeTrlPath followed by
            // TABLE/Samples.
            ITrl trl = conn.Scheme.ImplementTrl(location.Contains("://") ? location : conn.TypeTrlPath + location, conn);
            foreach (string child in children)
                trl = ((ITrlList)trl).GetTrls().First(c => c.Location.EndsWith("/" + child, StringComparison.OrdinalIgnoreCase));
            return trl;
        }

        public static void Print(ITrl trl)
        {
            Console.WriteLine("Name: " + trl.Name);
            Console.WriteLine("Description: " + trl.Description);
            // Only SqlTrl nodes with a FastTable print a grid; hidden columns are dropped from
            // both header and rows, and the header shows each Caption while cells are read by
            // Name.
            FastTable table = (trl as SqlTrl)?.FastTable;
            if (table != null)
            {
                FastColumn[] columns = table.Columns.Where(c => !c.Hidden).ToArray();
                Console.WriteLine();
                Console.WriteLine(string.Join(" | ", columns.Select(c => c.Caption)));
                foreach (FastRow row in table.Rows)
                    Console.WriteLine(string.Join(" | ", columns.Select(c => Convert.ToString(row[c.Name]))));
            }
            if (trl is ITrlList)
            {
                Console.WriteLine();
                Console.WriteLine("Children:");
                foreach (ITrl child in ((ITrlList)trl).GetTrls())
                    Console.WriteLine("  " + child.Name + "  (" + child.Location + ")");
            }
            if (trl is ITrlSource)
            {
                Console.WriteLine();
                Console.WriteLine("Source:");
                Console.WriteLine(((ITrlSource)trl).Source);
            }
        }
    }
}
