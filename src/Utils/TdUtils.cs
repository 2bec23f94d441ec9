/*
 * Reports whether the Teradata ODBC client is installed, discarding the error text.
 */
namespace Quest.Toad.Teradata.Utils
{
	internal static class TdUtils
	{
		internal static bool IsOdbcInstalled()
		{
			string error;
			return Quest.Toad.Teradata.TDProviderUtils.Utils.IsODBCClientInstalled(out error);
		}
	}
}
