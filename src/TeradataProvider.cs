/*
 * Connection provider for the connection type "Teradata". It builds each connection from a
 * mediator, which must be a TeradataConnectMediator or the cast throws InvalidCastException. Every
 * call shares one static scheme instance, whereas each read of SqlEngine returns a new
 * TdSqlEngine.
 */
using Quest.Toad.ConnectionManager;
using Quest.Toad.ConnectionProvider;
using Quest.Toad.Db;
using Quest.Toad.QueryBuilder;
using Quest.Toad.Trl;

namespace Quest.Toad.Teradata
{
    /// <summary>
    /// Connection provider Toad uses to open Teradata connections.
    /// </summary>
    public class TeradataProvider : ConnectionProviderBase
    {
        private static readonly TeradataScheme scheme = new TeradataScheme();

        public override string ConnectionType
        {
            get { return "Teradata"; }
        }

        public override Connection CreateConnection(ConnectMediator mediator)
        {
            return new TeradataConnection(this, (TeradataConnectMediator)mediator);
        }

        public override TrlScheme Scheme
        {
            get { return scheme; }
        }

        public override SqlEngine SqlEngine
        {
            get { return new TdSqlEngine(); }
        }
    }
}
