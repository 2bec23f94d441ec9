/*
 * Holds the options of a database connection and rebuilds the provider's connection string on each
 * read of ConnectString. The host, the user and the decrypted password are always written. Every
 * other option is written only when it differs from its empty or default value, so the provider's
 * own defaults apply otherwise.
 */
using Quest.Toad.ConnectionManager;
using Quest.Toad.Util;
using Teradata.Client.Provider;

namespace Quest.Toad.Teradata
{
    /// <summary>
    /// Default means no session mode is sent; any other member is sent under its own name.
    /// </summary>
    public enum SessionMode
    {
        Default,
        Teradata
    }

    /// <summary>
    /// Connection options of a Teradata connection.
    /// </summary>
    public class TeradataConnectMediator : ConnectMediator
    {
        public string HostName { get; set; }
        public string UserName { get; set; }
        public SessionMode SessionMode { get; set; }
        public string SessionCharacterSet { get; set; }
        public string AuthenticationMechanism { get; set; }
        public string AuthenticationString { get; set; }
        public string AccountString { get; set; }
        public bool DataEncryption { get; set; }

        /// <summary>
        /// Provider connection string built from the options
        /// </summary>
        public override string ConnectString
        {
            get
            {
                TdConnectionStringBuilder builder = new TdConnectionStringBuilder();
                builder.DataSource = HostName;
                builder.UserId = UserName;
                // Password holds an encrypted value and is decrypted only here, so the returned
                // string carries the plain password.
                builder.Password = Encryption.Decrypt(Password);
                if (!string.IsNullOrEmpty(Database))
                    builder.Database = Database;
                // Default leaves the keyword out entirely, while SessionMode.Teradata passes the
                // text "Teradata" through ToString.
                if (SessionMode != SessionMode.Default)
                    builder.SessionMode = SessionMode.ToString();
                if (!string.IsNullOrEmpty(SessionCharacterSet))
                    builder.SessionCharacterSet = SessionCharacterSet;
                if (!string.IsNullOrEmpty(AuthenticationMechanism))
                    builder.AuthenticationMechanism = AuthenticationMechanism;
                if (!string.IsNullOrEmpty(AuthenticationString))
                    builder.AuthenticationString = AuthenticationString;
                if (!string.IsNullOrEmpty(AccountString))
                    builder.AccountString = AccountString;
                // Off is never written explicitly; an absent keyword leaves encryption to the
                // provider's default.
                if (DataEncryption)
                    builder.DataEncryption = true;
                return builder.ConnectionString;
            }
        }
    }
}
