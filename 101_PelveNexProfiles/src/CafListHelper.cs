using System;
using System.ComponentModel.Composition;
using System.Data.SQLite;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Profiles.Interfaces;

namespace PelveNex.Profiles
{
    /// <summary>
    /// Under MEF's Shared policy, one instance is shared within a container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CafListHelper : ICafListHelper
    {
        #region ICafListHelper Members

        public bool CheckIntegrity(string databasePath)
        {
            using (SQLiteConnection cnn = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True;read only=True", databasePath)))
            {
                try
                {
                    cnn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cnn))
                    {
                        cmd.CommandText = "pragma integrity_check";
                        string pragmaResult = cmd.ExecuteScalar().ToString().ToLower();
                        if (pragmaResult == "ok")
                        {
                            return true;
                        }
                        PelveNex.Logger.Extension.ProfilesLogExtension.Profiles(Log.Helper).Debug("Integrity check failed for '{0}' caflist: {1}", databasePath, pragmaResult);
                    }
                }
                catch (Exception e)
                {
                    PelveNex.Logger.Extension.ProfilesLogExtension.Profiles(Log.Helper).Debug(e, "Integrity check failed for '{0}' caflist", databasePath);
                    return false;
                }
                finally
                {
                    cnn.Close();
                }
            }
            return false;
        }

        #endregion
    }
}
