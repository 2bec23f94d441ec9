// Stand-in for the Teradata .NET provider's TdConnectionStringBuilder (Data Source = the SQL script the stand-in serves).
using System.Data.Common;

namespace Teradata.Client.Provider;

public sealed class TdConnectionStringBuilder : DbConnectionStringBuilder
{
    public TdConnectionStringBuilder()
    {
    }

    public TdConnectionStringBuilder(string connectionString)
    {
        ConnectionString = connectionString;
    }

    public string DataSource { get => Get("Data Source"); set => this["Data Source"] = value; }
    public string UserId { get => Get("User Id"); set => this["User Id"] = value; }
    public string Password { get => Get("Password"); set => this["Password"] = value; }
    public string Database { get => Get("Database"); set => this["Database"] = value; }
    public string SessionMode { get => Get("Session Mode"); set => this["Session Mode"] = value; }
    public string SessionCharacterSet { get => Get("Session Character Set"); set => this["Session Character Set"] = value; }
    public string AuthenticationMechanism { get => Get("Authentication Mechanism"); set => this["Authentication Mechanism"] = value; }
    public string AuthenticationString { get => Get("Authentication String"); set => this["Authentication String"] = value; }
    public string AccountString { get => Get("Account String"); set => this["Account String"] = value; }

    public bool DataEncryption
    {
        get => bool.TryParse(Get("Data Encryption"), out bool on) && on;
        set => this["Data Encryption"] = value;
    }

    private string Get(string keyword) => TryGetValue(keyword, out object value) && value != null ? value.ToString() : "";
}
