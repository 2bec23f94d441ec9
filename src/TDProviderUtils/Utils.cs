/*
 * Looks for an ODBC driver registered under the name held in driverName. On Windows NT it reads
 * the value names of the machine-wide ODBC Drivers registry key. Elsewhere it reads the bracketed
 * section names of odbcinst.ini, in the ODBCSYSINI folder or else /etc. Names are compared
 * ignoring case, and a missing key or file gives an empty list and so false.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;

namespace Quest.Toad.Teradata.TDProviderUtils
{
	internal static class Utils
	{
		private const string driverName = "Teradata";

		/// <summary>
		/// True when the ODBC driver list holds the Teradata driver (Driver={Teradata})
		/// </summary>
		internal static bool IsODBCClientInstalled(out string error)
		{
			string[] drivers;
			if (Environment.OSVersion.Platform == PlatformID.Win32NT)
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers"))
					drivers = key == null ? new string[0] : key.GetValueNames();
			}
			else
			{
				// unixODBC keeps its driver list in odbcinst.ini
				string file = Path.Combine(Environment.GetEnvironmentVariable("ODBCSYSINI") ?? "/etc", "odbcinst.ini");
				// Only lines that start with "[" count, so a line "[Teradata]" yields "Teradata".
				// Every section header, including "[ODBC Drivers]", becomes a candidate, and the
				// name comparison picks the driver.
				drivers = File.Exists(file)
					? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.StartsWith("[")).Select(l => l.Trim('[', ']')).ToArray()
					: new string[0];
			}
			if (drivers.Contains(driverName, StringComparer.InvariantCultureIgnoreCase))
			{
				error = null;
				return true;
			}
			error = string.Format("The {0} ODBC driver is not installed.", driverName);
			return false;
		}
	}
}
