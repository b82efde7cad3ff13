/*
 * Convenience entry points over the application classes. GetCurrentCatalog builds a throwaway
 * application for the requested version through ApplicationFactory and reloads its recent list. It
 * returns the first entry, or null when the version is outside the supported range or the list is
 * empty.
 */
using System.Collections.Generic;
using System.Security;
using System.Data.SQLite;
using System.Data.Common;
using LandeZa.OpticsPro.Interfaces.OutputSettings;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
    public static class LightroomLibrary
    {
        public static LightroomCatalog GetCurrentCatalog(int i_iLRVersion)
        {
            LightroomCatalog catalog = null;
            LightroomApplication app = LightroomAppsCollection.ApplicationFactory(i_iLRVersion);
            if (app != null)
            {
                app.LoadRecentCatalogs(true);

                List<LightroomCatalog> lstCatalog = app.Catalogs;
                if (lstCatalog != null)
                {
                    if (lstCatalog.Count > 0)
                    {
                        catalog = lstCatalog[0];
                    }
                    // Only the temporary application's list is cleared; the catalog object being
                    // returned is unaffected.
                    lstCatalog.Clear();
                    lstCatalog = null;
                }
                app = null;
            }

            return catalog;
        }

        public static IFileOutputSettings CreateLROutput()
        {
            return null;
        }

        public static IFileOutputSettings OutputForItem(string i_strInputPath, string i_strOutputPath)
        {
            return null;
        }
    }
}
