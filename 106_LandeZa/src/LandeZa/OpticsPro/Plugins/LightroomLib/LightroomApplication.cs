/*
 * Models each supported application version and the catalogs it lists as recent.
 * LightroomApplication caches one version's list. A subclass's SelfLoadRecentCatalog fills that
 * list, and AddCatalog extends it, detecting duplicates either by equality or by case-insensitive
 * path. LightroomAppsCollection creates and loads one application per known version, then routes
 * each catalog to the application keyed by that catalog's exact Version. ExtractCatalogs merges
 * all the lists, keeping one catalog per path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Plugins.LightroomLib
{
    public abstract class LightroomApplication
    {
        protected string preferencesFile;
        int m_iVersion;
        PreferencesMonitor monitor;

        /// <summary>
        /// Supplied by each version subclass; LoadRecentCatalogs replaces the cached list with
        /// whatever this returns.
        /// </summary>
        public abstract List<LightroomCatalog> SelfLoadRecentCatalog();
        public abstract LightroomFiles SmartCollectionFromCatalog(LightroomCatalog catalog, string criteria);

        public LightroomApplication(string prefsFile, int i_iVersion)
        {
            m_iVersion = i_iVersion;
            preferencesFile = Path.Combine(AdobeLightroom.PreferencesFolder, prefsFile);
        }

        void monitor_FileChanged(object sender, AdobeLightroomPreferencesFileChangedEventArgs e)
        {
            LoadRecentCatalogs(true);
        }

        /// <summary>
        /// Cached recent catalogs. Each load replaces the whole list, so a reference taken from
        /// Catalogs before a reload still points at the old list.
        /// </summary>
        List<LightroomCatalog> m_catalogs = new List<LightroomCatalog>();
        public void LoadRecentCatalogs()
        {
            LoadRecentCatalogs(false);
        }

        public List<LightroomCatalog> FetchRecentCatalogs()
        {
            return SelfLoadRecentCatalog();
        }

        public void LoadRecentCatalogs(Boolean clearPrevious)
        {
            // Clear empties the old list object itself, so any caller still holding it from
            // Catalogs sees it emptied too.
            if (clearPrevious)
                m_catalogs.Clear();

            m_catalogs = SelfLoadRecentCatalog(); 
        }
        /// <summary>
        /// Matching follows List.Contains, i.e. the catalog type's equality, not its path.
        /// </summary>
        public Boolean FindCatalogRef(LightroomCatalog i_cat)
        {
            return m_catalogs.Contains(i_cat);
        }

        /// <summary>
        /// Returns the first cached catalog whose Path equals the given one ignoring case, or null;
        /// e.g. "C:\Pics\A.lrcat" matches "c:\pics\a.lrcat".
        /// </summary>
        public LightroomCatalog FindCatalogPath(LightroomCatalog i_cat)
        {
            foreach (LightroomCatalog catalog in m_catalogs)
            {
                if (String.Compare(catalog.Path, i_cat.Path, true) == 0)
                {
                    return catalog;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true when the catalog ends up in the list, whether added now or already there.
        /// In path mode, another cached entry with the same path blocks the add; e.g. holding X at
        /// "D:\a.lrcat", adding Y at "d:\A.lrcat" returns false and keeps X.
        /// </summary>
        public Boolean AddCatalog(LightroomCatalog i_cat, Boolean i_bByPath)
        {
            if (i_bByPath)
            {
                LightroomCatalog cat = FindCatalogPath(i_cat);
                if (cat == i_cat)
                {
                    return true;
                }
                else if (cat != null)
                {
                    return false;
                }
            }
            else
            {
                if (FindCatalogRef(i_cat))
                {
                    return true;
                }
            }
            m_catalogs.Add(i_cat);
            return true;
        }

        public List<LightroomCatalog> Catalogs
        {
            get { return m_catalogs; }
        }

        public int Version
        {
            get { return m_iVersion; }
        }
    }

    public class LightroomAppsCollection 
    {
        /// <summary>
        /// Maps a version inside the supported range to the newest implementation not above it. For
        /// example, 2500 gives LR20Application and 1400 to 1999 give LR14Application, while 1399 or
        /// 3001 give null.
        /// </summary>
        public static LightroomApplication ApplicationFactory(int i_iVersion)
        {
            if (i_iVersion > LightroomVersion.Maximum)
                return null;
            if (i_iVersion < LightroomVersion.Minimum)
                return null;
            if (i_iVersion >= LightroomVersion.LR30)
                return new LR30Application();
            if (i_iVersion >= LightroomVersion.LR20)
                return new LR20Application();
            
            return new LR14Application();
        }

        Dictionary<int, LightroomApplication> m_dictApplications = new Dictionary<int, LightroomApplication>();

        public LightroomAppsCollection()
        {
            m_dictApplications.Add(LightroomVersion.LR14, new LR14Application());
            m_dictApplications.Add(LightroomVersion.LR20, new LR20Application());
            m_dictApplications.Add(LightroomVersion.LR30, new LR30Application());
            // Every application loads its recent catalogs here, so a new collection is already
            // populated.
            LoadAllRecentCatalog(true);

        }

        protected void LoadAllRecentCatalog(Boolean i_bClearPrevious)
        {
            foreach (LightroomApplication app in m_dictApplications.Values)
            {
                app.LoadRecentCatalogs(i_bClearPrevious);
            }
        }

        public Boolean AddCatalog(LightroomCatalog i_catalog)
        {
            LightroomApplication app = FindCatalogApp(i_catalog);
            if (app == null)
            {
                return false;
            }

            if (app.AddCatalog(i_catalog, true))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up by exact key, so a catalog with Version 2500 finds no application and yields
        /// null, whereas ApplicationFactory would round it down.
        /// </summary>
        protected LightroomApplication FindCatalogApp(LightroomCatalog i_catalog)
        {
            int iVersion = i_catalog.Version;
            if (!m_dictApplications.ContainsKey(iVersion))
                return null;
            return (m_dictApplications[iVersion]);
        }

        /// <summary>
        /// Tries an equality match first and returns the argument itself, then falls back to the
        /// cached entry with the same path.
        /// </summary>
        protected LightroomCatalog FindCatalog(LightroomApplication i_app, LightroomCatalog i_catalog)
        {
            if (i_app == null)
            {
                return null;
            }

            if (i_app.FindCatalogRef(i_catalog))
            {
                return i_catalog;
            }

            return (i_app.FindCatalogPath(i_catalog));
        }

        public LightroomCatalog FindCatalog(LightroomCatalog i_catalog)
        {
            LightroomApplication app = FindCatalogApp(i_catalog);
            return FindCatalog(app, i_catalog);
        }

        /// <summary>
        /// Builds a new list, keeping the first catalog met for each path compared ignoring case;
        /// later duplicates from other applications are dropped.
        /// </summary>
        public List<LightroomCatalog> ExtractCatalogs()
        {
            List<LightroomCatalog> catalogs = new List<LightroomCatalog>();

            Boolean bIsNew = false;

            foreach (LightroomApplication app in m_dictApplications.Values)
            {
                foreach (LightroomCatalog cat in app.Catalogs)
                {
                    bIsNew = true;
                    foreach (LightroomCatalog found in catalogs)
                    {
                        if (String.Compare(found.Path, cat.Path, true) == 0)
                        {
                            bIsNew = false;
                            break;
                        }
                    }

                    if (bIsNew)
                        catalogs.Add(cat);
                }
            }
            return catalogs;
        }

        internal LightroomFiles FilesForSmartCollection(LightroomCatalog catalog, string p)
        {
            return FindCatalogApp(catalog).SmartCollectionFromCatalog(catalog, p);
        }
    }
}
