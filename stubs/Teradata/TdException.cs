// Stand-in for the Teradata .NET provider's TdException: every SQL error of the stand-in surfaces as it.
using System;
using System.Data.Common;

namespace Teradata.Client.Provider;

public sealed class TdException : DbException
{
    public TdException(string message, Exception innerException = null) : base(message, innerException)
    {
    }
}
