using System;
using System.Data.SQLite;
using PelveNex.Logger.Extension;

namespace PelveNex.Profiles.Helpers
{
    public static class CafListHelper
    {
        public static bool CheckIntegrity(string databasePath)
        {
            // The path is wrapped in double quotes inside the connection string, and read
            // only=True keeps the check from modifying the file.
            var connectionString = String.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;read only=True", databasePath);
            using (var connection = new SQLiteConnection(connectionString))
            {
                try
                {
                    connection.Open();
                    using (var databaseCommand = new SQLiteCommand(connection))
                    {
                        databaseCommand.CommandText = "pragma integrity_check";
                        var result = databaseCommand.ExecuteScalar().ToString().ToLower();
                        if (result == "ok")
                        {
                            return true;
                        }
                        Log.Helper.Profiles().Debug("Integrity check failed for '{0}' caflist: {1}", databasePath, result);
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.Profiles().Debug(ex, "Integrity check failed for '{0}' caflist", databasePath);
                }
                finally
                {
                    connection.Close();
                }
                return false;
            }
        }
    }
}
