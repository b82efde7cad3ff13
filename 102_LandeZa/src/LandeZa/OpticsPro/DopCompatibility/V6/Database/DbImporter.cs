/*
 * Imports a version 6 SQLite database of project items into the current item database. Import
 * first checks the file with Db6VersionReader and counts the rows. It then reads the joined rows
 * ordered by image URL, so all rows for one image arrive together. For each row it gets the
 * image's source and either reuses an existing item with the same converted settings, rotation,
 * rating and status, or creates a new item. That item is then added to a project whose name does
 * not clash with existing projects. Fields carry state from row to row: the last source, URI and
 * project, plus previousItems, which holds the current source's items with their settings for
 * reuse matching. These caches are rebuilt after the periodic database reload.
 */
using DopCorrectionEngine.Settings.IO.Presets.Readers;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.DataModels;
using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.DopCompatibility.V6.Properties;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.DbImporter;
using LandeZa.OpticsPro.Interfaces.Lists;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.DictionaryIO.PresetConverter;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Diagnostics;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace LandeZa.OpticsPro.DopCompatibility.V6.Database
{
    /// <summary>
    /// A single shared instance keeps its per-row caches and projectsMapping in fields. Import
    /// never resets them, so their contents from one import are still present in the next call on
    /// the same instance.
    /// </summary>
    [Log(AttributeExclude = true)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DbImporter : IDbImporter
    {
        #region Private properties

        /// <summary>
        /// The four services are looked up once, when the type is first used, and every importer
        /// call shares them.
        /// </summary>
        private static readonly IDopSourceFactory SourceFactory = Services.Helper.ServiceLocator().GetModule<IDopSourceFactory>(null);
        private static readonly IDopItemFactory ItemFactory = Services.Helper.ServiceLocator().GetModule<IDopItemFactory>(null);
        private static readonly ISidecarService SidecarService = Services.Helper.ServiceLocator().GetModule<ISidecarService>(null);
        private static readonly IDopDatabaseService DatabaseService = Services.Helper.ServiceLocator().GetModule<IDopDatabaseService>(null);

        #endregion

        #region Fields

        /// <summary>
        /// Shared parser that ConvertSettings uses to turn v6 sidecar text into a key/value
        /// dictionary.
        /// </summary>
        private static PresetConverter presetConverter = new PresetConverter();

        /// <summary>
        /// Descriptor.
        /// </summary>
        private IDbImporterDescriptor descriptor = new DbImporterDescriptor();

        /// <summary>
        /// Maps each item of the current source to the settings dictionary it is compared by. A
        /// null value means the settings could not be converted, and AreSettingsEquals never
        /// matches a null value. The map is rebuilt whenever the source changes and rekeyed after
        /// each database reload.
        /// </summary>
        private Dictionary<IDopItem, Dictionary<string, object>> previousItems = new Dictionary<IDopItem, Dictionary<string, object>>();
        /// <summary>
        /// Maps a v6 project name to the name actually used, such as "Trip" to "Trip (1)". Every
        /// later row with that name therefore goes to the same project.
        /// </summary>
        private readonly IDictionary<string, string> projectsMapping = new Dictionary<string, string>();
        /// <summary>
        /// Caches from the previous row, which let consecutive rows skip repeated project and
        /// source lookups.
        /// </summary>
        private IDopList lastProject;
        private string lastUri;
        private IDopSource lastSource;

        #endregion

        #region IPlugin implementation

        /// <summary>
        /// Gets the descriptor.
        /// </summary>
        public IDbImporterDescriptor Descriptor
        {
            get { return this.descriptor; }
        }

        /// <summary>
        /// Imports the database.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        /// <param name="progression">The progression.</param>
        public void Import(string filepath, IDbImporterProgression progression)
        {
            // Sidecar writing is switched off before items are created and changed.
            SidecarService.Enabled = false;
            // The connection string contains the file path, so the ".opdb6" check in
            // ValidateV6Database passes only when the path includes that text.
            using (SQLiteConnection connection = new SQLiteConnection(string.Format("data source=\"{0}\";synchronous=Off;useutf16encoding=True", filepath)))
            {
                connection.Open();
                if (!ValidateV6Database(connection))
                {
                    progression.AppendError(new Exception(Resources.ImportCorruptedDatabase));
                    return;
                }

                // The count uses the same joins and filter as the item query, so the progress
                // maximum matches the number of rows read.
                uint totalRecords;
                if (!TryGetRecords(connection, out totalRecords))
                {
                    progression.AppendError(new Exception(Resources.ImportCorruptedDatabase));
                    return;
                }

                Log.Helper.DopCompatibilityV6().Debug("Items to convert: {0}", totalRecords);
                progression.SetMaximum(totalRecords);
                // The counter starts at 1, so the value tested for row n is n, and the reload
                // fires on rows 10000, 20000 and so on.
                uint done = 1;

                using (var command = new SQLiteCommand(connection))
                {
                    command.CommandText = SQLGetItems;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Any recorded error stops the import at the next row, and the using
                            // blocks dispose the reader and the connection.
                            if (progression.Errors.Any()) return;
                            string uri = reader.GetString(reader.GetOrdinal("Url"));
                            string projectName = reader.GetString(reader.GetOrdinal("ProjectName"));
                            var projectCreationDate = reader.GetDateTime(reader.GetOrdinal("ProjectCreationDate"));
                            var projectModificationDate = reader.GetDateTime(reader.GetOrdinal("ProjectModificationDate"));
                            var addedDate = reader.GetDateTime(reader.GetOrdinal("AddedDate"));
                            int ynmStatus = reader.GetInt32(reader.GetOrdinal("YNMStatus"));
                            int rank = reader.GetInt32(reader.GetOrdinal("Rank"));
                            int rotation = reader.GetInt32(reader.GetOrdinal("Rotation"));
                            string sidecar = reader.GetString(reader.GetOrdinal("Sidecar"));
                            // CafId is the only nullable column read here. A DB null becomes a C#
                            // null, which later means "no CAF" unless the source supplies one.
                            string cafId = reader.GetValue(reader.GetOrdinal("CafId")) == DBNull.Value ? null : reader.GetString(reader.GetOrdinal("CafId"));
                            // The SQL has already stripped the URL suffix. What remains is
                            // URL-encoded and is decoded into the file path used for source and
                            // item lookup.
                            string filePath = HttpUtility.UrlDecode(uri);
                            IDopSource source = null;
                            IDopItem item = null;
                            IDopList project = null;

                            Log.Helper.DopCompatibilityV6().Debug("Start conversion for {0}", filePath);
                            // The v6 name is mapped once per distinct name, so items of one v6
                            // project stay together even if a same-named project already exists.
                            projectName = SearchValidProjectName(projectName);
                            // Get or create source
                            source = GetOrCreateSource(filePath);
                            if (source != null)
                            {
                                // A new source means the old reuse candidates no longer apply, so
                                // previousItems is rebuilt from this source's current items.
                                if (this.lastSource != source)
                                {
                                    this.previousItems.Clear();
                                    //If item is default, remove it
                                    if (source.Items.Count() == 1)
                                    {
                                        // A single item that is in no project, has no overrides
                                        // and already has this row's rotation, rating and status
                                        // is deleted and saved before the candidates are
                                        // collected.
                                        EFDOPInputItem dbitem = source.Items.ElementAt(0) as EFDOPInputItem;
                                        if (dbitem != null && !dbitem.ProjectItems.Any() && !dbitem.Settings.HasOverrides
                                            && dbitem.Rotation == ConvertValue((4 - rotation % 4) % 4, ImageRotation.None)
                                            && dbitem.Rating == ConvertValue(rank, Rating.Nothing)
                                            && dbitem.ShouldProcess == ConvertValue(ynmStatus, Interfaces.ShouldProcess.Yes))
                                        {
                                            DOPDB.EDMContext.DeleteObject(dbitem);
                                            DOPDB.Instance.SaveChanges();
                                        }
                                    }
                                    // Each existing item is recorded with a new dictionary built
                                    // from its settings. This becomes the baseline that later rows
                                    // compare against.
                                    foreach (var existingItem in source.Items)
                                    {
                                        previousItems.Add(existingItem, new Dictionary<string, object>((CorrectionSettings)existingItem.Settings));
                                    }
                                }

                                //check if raw has default CAF
                                if (string.IsNullOrEmpty(cafId) && ((IDopSingleSource)source).HasInstalledCaf)
                                {
                                    // If the row has no CAF but the raw source has an installed
                                    // one, the source's id is used. This makes ConvertSettings
                                    // treat the item as having a CAF.
                                    cafId = ((IDopSingleSource)source).CafId;
                                }

                                // Check if item with same settings exists
                                var checkForItem = GetItemWithSameSettings(sidecar, cafId, source as IDopSingleSource, rotation, rank, ynmStatus);
                                // A matching item is reused only if it is not yet in a project
                                // with this name. A second identical row for the same project
                                // therefore gets its own item.
                                if (checkForItem != null
                                    && !((EFDOPInputItem)checkForItem).ProjectItems.Any(p => p.Project.Name == projectName))
                                {
                                    item = checkForItem;
                                    Log.Helper.DopCompatibilityV6().Debug("Use same item than previous one");
                                }
                                else
                                {
                                    // A null item skips the rest of the loop body. The caches,
                                    // progress increment, save and counter are left untouched for
                                    // that row.
                                    item = CreateItem(source, filePath);
                                    if (item == null) continue;

                                    // update rest of parameters except settings
                                    item.Rating = ConvertValue(rank, Rating.Nothing);
                                    // The v6 rotation count is reversed modulo 4, then converted
                                    // to the enum. For example, 1 becomes 3, 3 becomes 1, 0 and 2
                                    // stay the same, and -1 gives (4 - (-1)) % 4 = 1.
                                    item.Rotation = ConvertValue((4 - rotation % 4) % 4, ImageRotation.None);
                                    ((IDopInputItem)item).ShouldProcess = ConvertValue(ynmStatus, Interfaces.ShouldProcess.Yes);
                                    ((EFDOPItem)item).CreationDate = DateTime.UtcNow;
                                    ((EFDOPItem)item).ModificationDate = addedDate;

                                    // update settings
                                    var settings = ConvertSettings(sidecar, !string.IsNullOrEmpty(cafId), source as IDopSingleSource);
                                    // When the sidecar cannot be converted, the item keeps the
                                    // settings it was created with. Its null entry in
                                    // previousItems means no later row can reuse it.
                                    if (settings != null)
                                    {
                                        ((EFDOPItem)item).Settings = settings;
                                        // The item is remembered with the Base dictionary of its
                                        // new settings, which is the same form compared in
                                        // GetItemWithSameSettings.
                                        this.previousItems.Add(item, ((CorrectionSettings)settings).Base);
                                    }
                                    else
                                    {
                                        this.previousItems.Add(item, null);
                                    }
                                }

                                // The name was already mapped at the top of the loop.
                                // CreateOrGetProject maps it again through the same table.
                                project = CreateOrGetProject(projectName, projectCreationDate, projectModificationDate);
                                var editableProject = project as IEditableDopList;
                                if (editableProject != null)
                                {
                                    editableProject.AddItem(item);
                                }
                            }

                            // The caches are updated even when no source was found. A following
                            // row with the same path then gets the cached null source and is
                            // skipped too.
                            this.lastSource = source;
                            this.lastProject = project;
                            this.lastUri = filePath;
                            progression.Increment();
                            // Changes are saved after every row, so the reload below starts from
                            // persisted data.
                            DOPDB.Instance.SaveChanges();

                            // reload database episodically (each 10 000 items) to be sure to not use to many memory
                            if ((done++ % 10000) == 0 && project != null)
                            {
                                Log.Helper.DopCompatibilityV6().Info("Reload database");
                                // After the reload, previously loaded entity objects are no longer
                                // the live ones. The project, source and item keys are fetched
                                // again by name, path and Id.
                                DatabaseService.ReloadDatabase();
                                // The reload happens only after the row is processed; a row whose
                                // source was not found leaves project null and skips it.
                                this.lastProject = DopProjectListHandler.GetProjectByName(project.Name);
                                // lastUri is cleared for a moment so GetOrCreateSource skips its
                                // same-path shortcut and asks the factory for a fresh source. It
                                // is then restored.
                                string tmpUri = this.lastUri;
                                this.lastUri = null;
                                this.lastSource = GetOrCreateSource(filePath);
                                this.lastUri = tmpUri;
                                Dictionary<IDopItem, Dictionary<string, object>> tmpDico = new Dictionary<IDopItem, Dictionary<string, object>>();
                                foreach(var previousItem in this.previousItems)
                                {
                                    // Each remembered item is matched to the reloaded source's
                                    // item with the same Id. First throws if that Id is missing
                                    // from the reloaded source.
                                    var currentItem = lastSource.Items.OfType<EFDOPInputItem>().First(k => k.Id == ((EFDOPInputItem)previousItem.Key).Id);
                                    tmpDico.Add(currentItem, previousItem.Value);
                                }
                                this.previousItems = tmpDico;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item in previousItems whose stored settings deep-equal this row's
        /// converted sidecar and whose rotation, rating and status equal the converted row values.
        /// It returns null if the sidecar cannot be converted or nothing matches.
        /// </summary>
        private IDopItem GetItemWithSameSettings(string settings, string cafId, IDopSingleSource source, int rotation, int rating, int ynmStatus)
        {

            var settingsToCompare = ConvertSettings(settings, !string.IsNullOrEmpty(cafId), source);
            if (settingsToCompare == null) return null;

            foreach (var item in this.previousItems.Keys)
            {
                if (AreSettingsEquals(((CorrectionSettings)settingsToCompare).Base, this.previousItems[item])
                    && item.Rotation == ConvertValue((4 - rotation % 4) % 4, ImageRotation.None)
                    && item.Rating == ConvertValue(rating, Rating.Nothing)
                    && ((IDopInputItem)item).ShouldProcess == ConvertValue(ynmStatus, Interfaces.ShouldProcess.Yes))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares settings trees recursively. Arrays are compared element by element, and
        /// dictionaries by sorted key order. Value types and strings are compared after converting
        /// obj2 to obj1's type. Any other non-null type throws NotSupportedException, which nothing
        /// in this class catches.
        /// </summary>
        private bool AreSettingsEquals(object obj1, object obj2)
        {
            if (obj1 is Array)
            {
                if (!((obj2 is Array) && ((Array)obj1).Length == ((Array)obj2).Length)) return false;

                for (int i = 0; i < ((Array)obj1).Length; i++)
                {
                    if (!AreSettingsEquals(((Array)obj1).GetValue(i), ((Array)obj2).GetValue(i))) return false;
                }
            }
            else if (obj1 is IDictionary<string, object>)
            {
                // A null obj2 fails the type test and returns false. This is why previousItems
                // entries with null settings never match.
                if (!((obj2 is IDictionary<string, object>)
                    && ((IDictionary<string, object>)obj1).Count == ((IDictionary<string, object>)obj2).Count)) return false;

                // Sorting both dictionaries by key makes the comparison independent of insertion
                // order. With equal counts, the paired walk visits every key.
                SortedDictionary<string, object> d1 = new SortedDictionary<string, object>((IDictionary<string, object>)obj1);
                SortedDictionary<string, object> d2 = new SortedDictionary<string, object>((IDictionary<string, object>)obj2);

                var v1 = d1.GetEnumerator();
                var v2 = d2.GetEnumerator();
                while (v1.MoveNext() && v2.MoveNext())
                {
                    if (v1.Current.Key != v2.Current.Key) return false;
                    if (!AreSettingsEquals(v1.Current.Value, v2.Current.Value)) return false;
                }
            }
            else if ((obj1.GetType().IsValueType && obj2.GetType().IsValueType) || (obj1 is string && obj2 is string))
            {
                // Conversion lets mixed numeric types match: an int 2 against a long 2 compares
                // equal. A value that cannot be converted to obj1's type throws from
                // Convert.ChangeType.
                if (!obj1.Equals(Convert.ChangeType(obj2, obj1.GetType()))) return false;
            }
            else
            {
                throw new NotSupportedException("Non supported type");
            }

            return true;
        }

        /// <summary>
        /// Gives each row a distinct item. For a source with no items, the factory must return
        /// exactly one item, otherwise null is returned. For a source with items, the first item is
        /// the master and a virtual copy of it is returned.
        /// </summary>
        private IDopItem CreateItem(IDopSource source, string uri)
        {
            var dopUri = new DopUri("dopinputitem", uri, new DopUriQuery("mode", "file"));
            IEnumerable<IDopItem> items;
            if (source.Items.Count() == 0)
            {
                items = ItemFactory.CreateDopItems(dopUri);
                if (items == null || items.Count() != 1)
                {
                    Log.Helper.DopCompatibilityV6().Warn("Unable to get item for {0}", dopUri);
                    return null;
                }
                Log.Helper.DopCompatibilityV6().Debug("Create new item for {0}", dopUri);
                return items.ElementAt(0);
            }
            else
            {
                EFDOPInputItem masterItem = (EFDOPInputItem)source.Items.ElementAt(0);
                Log.Helper.DopCompatibilityV6().Debug("Create virtual copy for {0}", dopUri);
                return masterItem.CreateVirtualCopy();
            }
        }

        /// <summary>
        /// Returns the cached source for a repeated path. Otherwise it asks the factory and accepts
        /// only a single result, returning null for none or several.
        /// </summary>
        private IDopSource GetOrCreateSource(string uri)
        {
            if (uri == lastUri)
            {
                Log.Helper.DopCompatibilityV6().Debug("Use same source than previous one");
                return this.lastSource;
            }
            var dopUri = new DopUri("dopfilesource", uri, new DopUriQuery("mode", "file"));
            var sources = SourceFactory.CreateDopSources(dopUri);
            if (sources == null || sources.Count() != 1)
            {
                Log.Helper.DopCompatibilityV6().Warn("Unable to get source for {0}", dopUri);
                return null;
            }
            Log.Helper.DopCompatibilityV6().Debug("Create new source for {0}", dopUri);
            return sources.ElementAt(0);
        }

        /// <summary>
        /// Parses the sidecar text into a dictionary, upgrades the parameters for the source and
        /// CAF state, then builds correction settings from the upgraded values. Any exception
        /// during these steps is logged and null is returned.
        /// </summary>
        private ICorrectionSettings ConvertSettings(string settings, bool hasCaf, IDopSingleSource source)
        {
            using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(settings)))
            {
                using (StreamReader reader = new StreamReader(memStream))
                {
                    try
                    {
                        Dictionary<string, object> values = presetConverter.Loadv6Sidecar(reader);
                        CorrectionSettingsUpgrader.UpdateParams(source, values, hasCaf);
                        return PresetV6Reader.CreatePresetFromDictionary(values).CorrectionSettings;
                    }
                    catch (Exception ex)
                    {
                        Log.Helper.DopCompatibilityV6().Warn(ex, "Unable to convert settings for item {0}", source.Name);
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// SQLite returns COUNT(*) as a 64-bit integer, which is unboxed as long and narrowed to
        /// uint. Only SQLite errors are caught and reported as false.
        /// </summary>
        private bool TryGetRecords(SQLiteConnection connection, out uint totalRecords)
        {
            using (var command = new SQLiteCommand(connection))
            {
                command.CommandText = SQLCount;
                try
                {
                    var records = command.ExecuteScalar();
                    totalRecords = (uint)(Int64)records;
                    return true;
                }
                catch (SQLiteException ex)
                {
                    Log.Helper.DopCompatibilityV6().Error(ex, "Invalid database");
                    totalRecords = 0;
                    return false;
                }
            }
        }

        /// <summary>
        /// Validation goes only through Db6VersionReader, which checks the connection type and
        /// connection string text. The version value is discarded.
        /// </summary>
        private bool ValidateV6Database(SQLiteConnection connection)
        {
            var versionReader = new Db6VersionReader();
            long version;
            return versionReader.TryReadVersion(connection, out version);
        }

        /// <summary>
        /// Returns the mapped name if this v6 name was seen before. Otherwise it picks the first
        /// free "name (i)" with i counting from 1. For example, if "Trip" and "Trip (1)" exist, the
        /// result is "Trip (2)". The result is recorded so later rows do not search again.
        /// </summary>
        private string SearchValidProjectName(string projectName)
        {
            string finalName = projectName;
            if (!this.projectsMapping.TryGetValue(projectName, out finalName))
            {
                if (DopProjectListHandler.GetProjectByName(projectName) != null)
                {
                    int i = 0;
                    do
                    {
                        finalName = projectName + " (" + ++i + ")";
                    } while (DopProjectListHandler.GetProjectByName(finalName) != null);
                }
                else
                {
                    finalName = projectName;
                }

                this.projectsMapping.Add(projectName, finalName);
            }
            return finalName;
        }

        /// <summary>
        /// Reuses the last project when its name matches. Otherwise it maps the name, looks the
        /// project up, and creates it with the v6 creation and modification dates only when none
        /// exists.
        /// </summary>
        private IDopList CreateOrGetProject(string projectName, DateTime projectCreationDate, DateTime projectModificationDate)
        {
            IDopList project;
            if ((this.lastProject != null) && (this.lastProject.Name == projectName))
            {
                project = this.lastProject;
                Log.Helper.DopCompatibilityV6().Debug("Use same project than previous one");
                return project;
            }

            string finalName = SearchValidProjectName(projectName);
            project = DopProjectListHandler.GetProjectByName(finalName);
            if (project == null)
            {
                project = DopProjectListHandler.CreateProject(finalName, null);
                ((EFDOPProjectList)project).CreationDate = projectCreationDate;
                ((EFDOPProjectList)project).ModificationDate = projectModificationDate;
                Log.Helper.DopCompatibilityV6().Debug("Create new project: {0}", finalName);
            }

            return project;
        }

        /// <summary>
        /// Converts a stored integer to enum T, falling back to defaultValue when the value is not
        /// a defined member. For example, an integer with no matching member yields the default. A
        /// non-enum T throws.
        /// </summary>
        private T ConvertValue<T>(int source, T defaultValue)
        {
            if (!typeof(T).IsEnum) throw new NotSupportedException("Only enum type is supported");

            T result = (T)Enum.ToObject(typeof(T), source);
            if (Enum.IsDefined(typeof(T), result)) return result;
            else return defaultValue;
        }

        #endregion

        #region SQL

        /// <summary>
        /// Joins each project item to its project and original image. Only URLs ending in the
        /// escaped literal "%3FFileSystem" or "%3FOpticsProDB" are kept. Ordering by URL first
        /// keeps all rows of one image next to each other, which the source cache and the
        /// previousItems reset depend on.
        /// </summary>
        private static readonly string SQLBase = @"SELECT
                  {0}
              FROM
                  ProjectItem PI,
                  Project P,
                  OriginalImage OI
              WHERE
                  PI.ProjectId = P.Id AND
                  OI.Id = PI.OriginalImageID AND
                  (OI.URL LIKE '%\%3FFileSystem' ESCAPE '\' OR OI.URL LIKE '%\%3FOpticsProDB' ESCAPE '\')
              ORDER BY
                  OI.URL, PI.ID, PI.SidecarBlob, PI.Rank, PI.Rotation, PI.ItemYNMStatus, P.Name";
        /// <summary>
        /// Fills the same joins and filter with COUNT(*), so the count equals the number of rows
        /// the item query returns.
        /// </summary>
        private static readonly string SQLCount = string.Format(SQLBase, "COUNT(*)");
        /// <summary>
        /// SQLite SUBSTR with start 0 returns one character fewer than its length argument, so the
        /// suffix is removed exactly. For example, a 30-character URL ending in the 13-character
        /// "%3FFileSystem" gives a length of 18 and keeps 17 characters. MAX(0, Rank) turns
        /// negative ranks into 0 before ConvertValue sees them.
        /// </summary>
        private static readonly string SQLGetItems = string.Format(SQLBase,
            @"(SELECT CASE WHEN OI.URL LIKE '%\%3FFileSystem' ESCAPE '\' THEN SUBSTR(OI.URL, 0, LENGTH(OI.URL) - LENGTH('%3FFileSystem') + 1)
                           WHEN OI.URL LIKE '%\%3FOpticsProDB' ESCAPE '\' THEN SUBSTR(OI.URL, 0, LENGTH(OI.URL) - LENGTH('%3FOpticsProDB') + 1)
              END) as Url,
              OI.GUID as Guid,
              P.Name as ProjectName,
              P.CreationDate as ProjectCreationDate,
              P.LastModificationDate as ProjectModificationDate,
              PI.AddedDate as AddedDate,
              PI.ItemYNMStatus as YNMStatus,
              MAX(0, PI.Rank) as Rank,
              PI.Rotation as Rotation,
              PI.SidecarBlob as Sidecar,
              PI.CafID as CafId");

        #endregion
    }
}
