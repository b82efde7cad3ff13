/*
 * Keeps the database's file-source entries for image files in step with the filesystem and with a
 * shared in-memory path cache. UpdateSourceEntries sorts a rename, move or delete notification to
 * a private helper, which edits entities and re-keys FileCache, and it saves only when that helper
 * reports a change. GetDirectorySources walks a folder lazily: it drops entries whose files are
 * gone, then resolves each supported file from the cache, then from the folder's database rows,
 * and otherwise creates it, loading metadata and optionally the sidecar for each source it yields.
 * Database access is wrapped in DOPDB.Instance.Lock, with write mode where entities change, and
 * FileCache is cleared whenever the database closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects.DataClasses;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.DataModels.Helpers;
using LandeZa.OpticsPro.DopCommon;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.Image;
using PelveNex.Extensibility;
using PelveNex.Extensions;
using PelveNex.Helpers;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.DataModels.Handlers
{
   /// <summary>
   /// MEF creates one shared instance per container, so the DatabaseClosed subscription made in the
   /// constructor is registered once for that instance.
   /// </summary>
   [PartCreationPolicy(CreationPolicy.Shared)]
   public class DopFileSourceHandler : IDopFileSourceHandler, ISharedModule
   {
      #region Public
      /// <summary>
      /// All three services are injected by MEF and stored for later use; the constructor's only
      /// other work is the cache-clearing subscription.
      /// </summary>
      [ImportingConstructor]
      public DopFileSourceHandler([NotNull] IMetadataLoader metadataLoader, [NotNull] IDopDatabaseService databaseService, [NotNull] ISidecarService sidecarService)
      {
         _metadataLoader = metadataLoader;
         _databaseService = databaseService;
         _sidecarService = sidecarService;
         // Entities in the static cache are tied to the context that loaded them, so clearing on
         // close makes later lookups go back to the database instead of handing out entries loaded
         // before the close.
         _databaseService.DatabaseClosed += new Action(FileCache.Clear);
      }

      /// <summary>
      /// Returns true only when a helper changed entities and the save ran. It returns false for an
      /// empty source path, when the helper finds no matching folder or source, or on any
      /// exception. Example: "c:\a\x.nef" to "c:\a\y.nef" shares the folder "c:\a" and is a rename;
      /// "c:\a\x.nef" to "c:\b\y.nef" is a move; a null destination leaves destinationFolderPath
      /// null and is a delete.
      /// </summary>
      public bool UpdateSourceEntries(string sourceFilePath, string destinationFilePath)
      {
         // The classification, the entity edits and the save all happen under one write lock, so
         // no other lock holder sees a source that has been renamed but not re-keyed.
         using (DOPDB.Instance.Lock(DbLockMode.Write))
         {
            try
            {
               // FileRenamed
               //      sourcePath  "c:\test\toto.nef"
               //  destinationPath "c:\test\tata.nef"
               //
               // FileMoved
               //      sourcePath  "c:\test\toto.nef"
               //  destinationPath "c:\test2\tata.nef"
               //
               // FileDeleted
               //      sourcePath  "c:\test\toto.nef"
               //  destinationPath NULL or ""

               // If there is no sourceFilePath there is nothing to do
               if (string.IsNullOrEmpty(sourceFilePath))
               {
                  return false;
               }

               string sourceFolderPath = Path.GetDirectoryName(sourceFilePath);
               string destinationFolderPath = null;

               if (!string.IsNullOrEmpty(destinationFilePath))
               {
                  destinationFolderPath = Path.GetDirectoryName(destinationFilePath);
               }

               bool needSave;

               // If directory path of source and destination files is the same, it's a renaming 
               // otherwise, it's a moving or a deletion (if destinationPath is null or empty)
               if (sourceFolderPath == destinationFolderPath)
               {
                  needSave = UpdateFileRenameEntries(sourceFilePath, destinationFilePath);
               }
               else if (!string.IsNullOrEmpty(destinationFolderPath))
               {
                  needSave = UpdateFileMoveEntries(sourceFilePath, destinationFilePath);
               }
               else
               {
                  needSave = UpdateFileDeleteEntries(sourceFilePath);
               }

               if (needSave)
               {
                  // Saved once here rather than in the helpers, so a rename or move that touches
                  // several entities is stored in a single call.
                  _databaseService.SaveDatabase();
               }

               return needSave;
            }
            catch (Exception ex)
            {
               // Any exception, including one from SaveDatabase, is logged and reported as false.
               // Entity edits made before the exception are not undone here.
               logger.Error(ex);
               return false;
            }
         }
      }
      #endregion

      #region Internal

      /// <summary>
      /// Maps a full file path to its entity. It is static and internal, so every instance and
      /// other handlers in the assembly share it. CreateSource, GetSource, the rename and move
      /// helpers and the deletion code keep its keys in step.
      /// </summary>
      internal static readonly DopPathCache<EFDOPFileSource> FileCache = new DopPathCache<EFDOPFileSource>();

      /// <summary>
      /// Marks a file source and all its items for deletion in the context but does not save;
      /// callers save. Unless forceDeletion is set, it returns without doing anything when any
      /// input item of the source is used by a project item. A detached source is skipped, and
      /// every exception is logged and not rethrown.
      /// </summary>
      public void DeleteSourceEntries(IDopFileSource source, bool forceDeletion = false)
      {
         using (DOPDB.Instance.Lock(DbLockMode.Write))
         {
            try
            {
               // A source that is not an EFDOPFileSource throws InvalidCastException here, which
               // the catch below logs.
               var efFileSource = (EFDOPFileSource)source;
               if (efFileSource.EntityState == System.Data.Entity.EntityState.Detached)
               {
                  // The file source is already detached from the context
                  // Avoid deleting the source again, it would throw InvalidOperationException
                  return;
               }

               // forbid suppress action if an item of the source is reference at least one time in a project
               var forbidSuppress = false;
               // The scan stops at the first input item that has project items, and one such item
               // is enough to keep the whole source.
               if (!forceDeletion)
               {
                  var virtualCopy =
                     source.Items.OfType<EFDOPInputItem>().Where(i => i.ProjectItems.Any()).Select(p => p)
                           .FirstOrDefault();
                  if (virtualCopy != null)
                  {
                     forbidSuppress = true;
                  }
               }

               if (!forbidSuppress)
               {
                  EFDOPFileSource outFs;
                  // The path is evicted before deletion so cache lookups in GetSource and
                  // GetDirectorySources cannot return an entity that is about to be deleted.
                  FileCache.TryRemove(source.FullPath, out outFs);

                  // Load deferred navigation properties of the source to prevent exceptions like this :
                  // [System.InvalidOperationException] = {"The 'PreSavingClosingOrRemovingCatalog' relationship involving the entities did not to exist before a modification operation against the context was performed and does not exist as the result of any attached independent association. The modifications will now be applied to the store, however the relationship will not automatically be added to the context until the entities are refetched from the store."}

                  LoadFileSourceRelatedEntities(source as EFDOPFileSource);

                  // Delete the virtual copies
                  foreach (EFDOPItem item in source.Items)
                  {
                     // Each item is logged by name and id before the items are deleted as a group.
                     logger.Debug("Deleting Items related to Source, item name: {0} with Id {1}", item.Name, item.Id);
                  }
                  // The items are deleted before the source that owns them.
                  DOPDB.EDMContext.DeleteObjects(source.Items);

                  // Delete the used guid
                  foreach (var guid in source.Items.OfType<EFDOPInputItem>().Select(i => new Guid(i.Uuid)))
                  {
                     // The Uuid of each input item is parsed into a Guid and released from the
                     // sidecar service's set of used GUIDs. A malformed Uuid throws and is caught
                     // by the outer handler.
                     _sidecarService.RemoveUsedGuid(guid);
                  }

                  logger.Debug("Deleting source: {0} with Id {1}", source.Name, efFileSource.Id);
                  // The source entity goes last, after its items and their GUIDs have been
                  // handled.
                  DOPDB.EDMContext.DeleteObject(source);
               }
            }
            catch (Exception ex)
            {
               logger.Error(ex, "Error when deleting source and related items");
            }
         }
      }

      /// <summary>
      /// True only when the file exists on disk and the folder handler accepts the volume of the
      /// parent folder. A null argument throws, but any other failure, such as a non-EF source
      /// failing the cast, is logged at debug level and gives false.
      /// </summary>
      public bool ValidateVolume(IDopFileSource fileSource)
      {
         if (fileSource == null)
         {
            throw new ArgumentNullException("fileSource");
         }

         try
         {
            return File.Exists(fileSource.FullPath) && DopFolderHandler.Instance.ValidateVolume(((EFDOPFileSource)fileSource).ParentFolder);
         }
         catch (Exception ex)
         {
            logger.Debug(ex, "Error in ValidateVolume for filesource {0}", fileSource.FullPath);
            return false;
         }
      }

      /// <summary>
      /// An iterator, so nothing runs until it is enumerated. The final save runs when enumeration
      /// finishes, throws or is disposed early. The path is made absolute with a trailing
      /// backslash, so "c:\photos" becomes "c:\photos\", which is the form compared against stored
      /// folder paths. A missing folder yields nothing, and because that exit comes before the try,
      /// no save runs.
      /// </summary>
      public IEnumerable<IDopSource> GetDirectorySources(string folderPath, long folderId)
      {
         // We have to use full path in order to have consistency in database when browsing
         folderPath = Path.GetFullPath(PathHelper.IncludeTrailingBackSlash(folderPath));
         logger.Trace("Entering GetDirectorySources with parameters folderpath={0}, folderId={1}", folderPath, folderId);
         if (!Directory.Exists(folderPath))
         {
            yield break;
         }

         // Subfolder entries whose directories are gone are removed before this folder's files are
         // read.
         DopFolderHandler.Instance.RemoveDeletedSubFolders(folderPath, folderId);

         EFDOPFolder parentFolder;
         // A short lock held only for the id lookup. The folder entity is then used outside the
         // lock.
         using (DOPDB.Instance.Lock())
         {
            parentFolder = DOPDB.EDMContext.Folders.FirstOrDefault(f => f.Id == folderId);
         }

         IEnumerable<EFDOPFileSource> databaseSources = null;

         if (parentFolder != null)
         {
            logger.Trace("parentFolder found in DB with Id={0}, path={1}", parentFolder.Id, parentFolder.FullPath);
            // This is an ordinal, case-sensitive comparison, so a stored "C:\Photos\" against a
            // requested "c:\photos\" counts as a mismatch and leads to the recreate branch, as
            // does a stored path that no longer exists.
            if (!Directory.Exists(parentFolder.FullPath) || PathHelper.IncludeTrailingBackSlash(parentFolder.FullPath) != folderPath)
            {
               // folder may have been moved, changed case or tail-slash, recreate it and set its full path
               // we are in a read database loop here so these "are work ops" are considered failable and will be deleted
               // by the cleaning after lock
               EFDOPFolder tmpParentFolder;
               // The stale path key is dropped so the folder cache does not keep pointing at the
               // entity under its old path.
               DopFolderHandler.Instance.FolderCache.TryRemove(parentFolder.FullPath, out tmpParentFolder);
               // CreateFullPath can return null, and the check below then skips reading database
               // sources for this folder.
               parentFolder = DopFolderHandler.Instance.CreateFullPath(folderPath);
               logger.Trace("parentFolder does not exist, recreated it, path: {0}", parentFolder.FullPath);
            }

            if (parentFolder != null && Directory.Exists(parentFolder.FullPath))
            {
               // read all sources in database
               using (DOPDB.Instance.Lock())
               {
                  // Copied into a list under the lock so that the synchronisation step and the
                  // per-file matching below do not query the context again.
                  databaseSources = parentFolder.FileSources.ToList();
               }

               // take care of file sources deleted from the filesystem
               SynchronizeSourcesWithDisk(databaseSources);
            }
         }

         // for each file in the folder
         try
         {
            // load new sources
            foreach (var filePath in Directory.GetFiles(folderPath).OrderBy(k=>k).Where(IsSupportedFile))
            {
               var fileName = Path.GetFileName(filePath);

               // 1st is the path in cache ?
               EFDOPFileSource fileSource;
               // Directory.GetFiles returns folderPath plus the name, which is the same form
               // CreateSource uses as a key through Path.Combine. A file cached there is therefore
               // found here on later calls.
               FileCache.TryGetValue(filePath, out fileSource);

               if (fileSource != null)
               {
                  if (File.Exists(fileSource.FullPath))
                  {
                     logger.Trace("fileSource with path {0} found in cache, loading metadata", fileSource.FullPath);
                     // Metadata and the sidecar are reloaded on every cache hit, so the yielded
                     // source reflects the file's current state.
                     UpdateSource(fileSource);
                     yield return fileSource;
                  }
                  else
                  {
                     logger.Trace("fileSource with path {0} found in cache but does not exist, removing from cache", fileSource.FullPath);
                     // The stale entry is evicted and fileSource is reset, which lets the same
                     // file fall through to the database lookup below.
                     FileCache.TryRemove(filePath, out fileSource);
                     fileSource = null;
                  }
               }

               // 2nd do we have it in database
               if (fileSource == null)
               {
                  EFDOPFileSource matchedSource = null;
                  using (DOPDB.Instance.Lock())
                  {
                     if (databaseSources != null)
                     {
                        // File names are matched here without regard to case. Both Find overloads,
                        // by contrast, compare names exactly.
                        matchedSource = databaseSources.FirstOrDefault(f => fileName.Equals(f.Name, StringComparison.InvariantCultureIgnoreCase));
                     }
                  }

                  if (matchedSource != null && File.Exists(matchedSource.FullPath))
                  {
                     logger.Trace("matchedSource with Path {0} found in DB, adding to cache", matchedSource.FullPath);
                     // A database match is put into the cache so the next pass over this folder
                     // takes the first branch instead.
                     FileCache[filePath] = matchedSource;
                     UpdateSource(matchedSource);
                     yield return matchedSource;
                  }
                  else
                  {
                     // When the folder has no database entry, a file with no cached or stored
                     // source is skipped and nothing is yielded for it.
                     if (parentFolder != null)
                     {
                        // 3rd is it source we need to create
                        logger.Trace("source not found, creating it");
                        // CreateSource adds the entity to the context and the cache but does not
                        // save. The finally block below saves it. An exception from CreateSource
                        // ends the enumeration.
                        EFDOPFileSource newSource = CreateSource(Path.Combine(folderPath, fileName), parentFolder.Id);

                        if (newSource != null)
                        {
                           // Because we don't load metadata when creating a source: late binding
                           UpdateSource(newSource);
                        }
                        yield return newSource;
                     }
                  }
               }
            }
         }
         finally
         {
            // One save covers every source created or deleted during the walk, and it runs even if
            // the caller stops enumerating early.
            _databaseService.SaveDatabase();
         }
      }

      /// <summary>
      /// Resolves the folder through the folder handler, then matches the file name exactly. It
      /// takes no lock of its own. Duplicates are logged as a warning, after which SingleOrDefault
      /// throws InvalidOperationException for more than one match.
      /// </summary>
      internal EFDOPFileSource Find(string sourceFilepath)
      {
         EFDOPFileSource source = null;

         EFDOPFolder folder = DopFolderHandler.Instance.Find(Path.GetDirectoryName(sourceFilepath));
         if (folder != null)
         {
            var fileName = Path.GetFileName(sourceFilepath);
            EFDOPFileSource[] sources = folder.FileSources.Where(x => x.Name == fileName).ToArray();

            if (sources.Length > 1)
            {
               LogExceededFileSources(sources, "Find");
            }

            source = sources.SingleOrDefault();
         }

         return source;
      }

      /// <summary>
      /// Queries the context by exact name and parent id under a lock. A duplicate match makes
      /// SingleOrDefault throw, and the catch logs that and returns null.
      /// </summary>
      internal EFDOPFileSource Find(string fileName, long parentId)
      {
         EFDOPFileSource source = null;
         using (DOPDB.Instance.Lock())
         {
            try
            {
               source =
                  DOPDB.EDMContext.Sources.OfType<EFDOPFileSource>()
                        .SingleOrDefault(fs => fs.Name == fileName && fs.ParentFolder.Id == parentId);
            }
            catch (Exception ex)
            {
               logger.Error(ex);
            }
         }
         return source;
      }

      /// <summary>
      /// Resolves a source by cache, then database, then creation, and loads metadata for whatever
      /// it finds. The extension is always checked; the content check runs only when checkFormat is
      /// set. It returns null for a path with no file name, such as "c:\img\", for an unsupported
      /// file, or when the parent folder id has no database row.
      /// </summary>
      internal EFDOPFileSource GetSource(string filePath, long parentId, bool checkFormat = true, bool useSidecar = true)
      {
         string fileName = Path.GetFileName(filePath);

         logger.Info("Creating file source: " + filePath);

         if (string.IsNullOrEmpty(fileName))
         {
            return null;
         }

         if (!IsSupportedFileFromExtension(filePath))
         {
            logger.Info("DopFileSourceHandler.GetSource is returning a null source because extension is not supported");
            return null;
         }

         if (checkFormat)
         {
            if (!IsSupportedFile(filePath))
            {
               logger.Info("DopFileSourceHandler.GetSource is returning a null source because format is not supported");
               return null;
            }
         }

         EFDOPFileSource fileSource;

         // On a cache hit the database is not consulted, and parentId plays no part.
         FileCache.TryGetValue(filePath, out fileSource);

         if (fileSource != null)
         {
            logger.Info(filePath + " found in cache");
         }
         else
         {
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
               EFDOPFolder folder = DOPDB.EDMContext.Folders.Where(f => f.Id == parentId).FirstOrDefault();

               logger.Info(filePath + " not found in cache");

               // When no folder row matches parentId, fileSource stays null and the error below is
               // logged.
               if (folder != null)
               {
                  // we retrieve a IQueryable instead of DbSet as we can be in a simultaneous multidelete operation
                  EFDOPFileSource[] sources = folder.FileSources.Where(fs => fs.Name == fileName).ToArray();

                  if (sources.Length > 1)
                  {
                     LogExceededFileSources(sources, "GetSource");
                  }

                  // SingleOrDefault throws when more than one source shares the name; the
                  // duplicates have already been logged just above.
                  fileSource = sources.SingleOrDefault();
                  if (fileSource != null)
                  {
                     logger.Info(filePath + " found in DB");

                     // A source found in the database is cached under the given path so later
                     // calls skip the database.
                     FileCache[filePath] = fileSource;
                  }
                  else
                  {
                     logger.Info(filePath + " not found in DB, need to create it");
                     fileSource = CreateSource(filePath, parentId);
                  }
               }
            }
         }

         if (fileSource != null)
         {
            UpdateSource(fileSource, useSidecar);
         }
         else
         {
            logger.Error("Null file source returned by DopFileSourceHandler.Create");
         }

         return fileSource;
      }

      /// <summary>
      /// Writes one line per entity, showing its path, id and entity state. builder.ToString is
      /// passed as a Func, so the warning text is only produced when the database logger evaluates
      /// it.
      /// </summary>
      private void LogExceededFileSources(IEnumerable<EFDOPFileSource> fileSources, string methodName)
      {
         var builder = new StringBuilder();
         builder.AppendLine(string.Format("The method '{0}' encountered more file sources than expected:", methodName));
         fileSources.ForEach(x => builder.AppendLine(string.Format("- {0} (ID={1}, state={2})", x.FullPath, x.Id, x.EntityState)));
         DatabaseLogExtension.Database(Log.Helper).Warn(new Func<string>(builder.ToString));
      }

      /// <summary>
      /// Metadata is always loaded. The sidecar is synced only when the sidecar service's auto-load
      /// setting and the useSidecar argument are both true.
      /// </summary>
      private void UpdateSource(IDopFileSource source, bool useSidecar = true)
      {
         // Load file source metadata
         _metadataLoader.Load(source);
         if (_sidecarService.AutoLoadSidecars && useSidecar)
         {
            // Load file source sidecar
            source.SyncSidecar(false);
         }
      }

      /// <summary>
      /// Requires at most one input item on the file source; more than one throws
      /// ArgumentException. It deletes that item if there is one, without saving, and then detaches
      /// the association-changed handling of the source that the given item currently belongs to.
      /// </summary>
      internal void RemoveItemFromSource(IDopFileSource dopFileSource, IDopInputItem dopInputItem)
      {
         using (DOPDB.Instance.Lock(DbLockMode.Write))
         {
            if (dopFileSource.Items.OfType<EFDOPInputItem>().Count() > 1)
               throw new ArgumentException("source must have a single item");

            // delete original item
            var item = dopFileSource.Items.OfType<EFDOPInputItem>().FirstOrDefault();
            if (item != null)
               DOPDB.EDMContext.DeleteObject(item);

            ((EFDOPSource)dopInputItem.Source).UnregisterItemsAssociationChanged();
         }
      }

      /// <summary>
      /// When addAsLast is set, the creation date becomes the current UTC time. The item's current
      /// source stops tracking association changes before the item takes the file source's name,
      /// records the managed id of the calling thread, and is added to the file source.
      /// </summary>
      internal void AddVirtualCopyToSource(IDopFileSource dopFileSource, IDopInputItem dopInputItem, bool addAsLast = false)
      {
         using (DOPDB.Instance.Lock(DbLockMode.Write))
         {
            if (addAsLast)
            {
               ((EFDOPInputItem)dopInputItem).CreationDate = DateTime.UtcNow;
            }

            ((EFDOPSource)dopInputItem.Source).UnregisterItemsAssociationChanged();

            dopInputItem.Name = dopFileSource.Name;
            dopInputItem.ThreadChangingSource = Thread.CurrentThread.ManagedThreadId;
            dopFileSource.AddItem(dopInputItem);
         }
      }

      /// <summary>
      /// Each database source whose file is missing on disk goes through DeleteSourceEntries
      /// without force, so sources that a project uses are kept. One save follows the whole pass.
      /// </summary>
      internal void SynchronizeSourcesWithDisk(IEnumerable<EFDOPFileSource> databaseSources)
      {
         using (DOPDB.Instance.Lock(DbLockMode.Write))
         {
            foreach (EFDOPFileSource source in databaseSources)
            {
               // take care of file sources deleted from the filesystem
               if (!File.Exists(source.FullPath))
               {
                  // File was deleted or moved...
                  logger.Trace("deleting source: {0}", source.Id);

                  DeleteSourceEntries(source);
               }
            }

            _databaseService.SaveDatabase();
         }
      }

      /// <summary>
      /// Reading these properties forces the related entities to load while the lock is held, so
      /// that later deletes or moves do not trip over deferred relationships. The locals are
      /// assigned only to trigger that loading.
      /// </summary>
      internal void LoadFileSourceRelatedEntities(EFDOPFileSource efdopFileSource, bool removeFromCache = false)
      {
         using (DOPDB.Instance.Lock())
         {
            if (efdopFileSource.Metadata != null)
            {
               bool isRaw = efdopFileSource.Metadata.IsRaw;
            }

            if (!efdopFileSource.AmbiguityReference.IsLoaded)
               efdopFileSource.AmbiguityReference.Load();

            foreach (IDopItem item in efdopFileSource.Items)
            {
               string name = item.Name;
            }

            // Optionally evicts the source's path from the shared cache as well.
            if (removeFromCache)
            {
               EFDOPFileSource outFs;
               DopFileSourceHandler.FileCache.TryRemove(efdopFileSource.FullPath, out outFs);
            }
         }
      }
      #endregion

      #region Private
      /// <summary>
      /// Makes sure the destination folder chain exists. Any source already stored at the
      /// destination path is deleted, since the moved file replaces it. The moved source is then
      /// re-parented and renamed, and its cache key moves from the old path to the new one.
      /// Example: "c:\a\x.nef" to "c:\b\y.nef" gives parent "c:\b" and name "y.nef".
      /// </summary>
      private bool UpdateFileMoveEntries(string sourceFilePath, string destinationFilePath)
      {
         bool needSave;
         if (string.IsNullOrEmpty(sourceFilePath) || string.IsNullOrEmpty(destinationFilePath))
         {
            return false;
         }

         string destinationFolderPath = Path.GetDirectoryName(destinationFilePath);
         EFDOPFolder destinationFolder = DopFolderHandler.Instance.CreateFullPath(destinationFolderPath);

         EFDOPFileSource destinationSource = Find(destinationFilePath);
         if (destinationSource != null)
         {
            // we need to load everything eagerly as we're in a phantom lock.
            LoadFileSourceRelatedEntities(destinationSource);

            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
               DOPDB.EDMContext.Sources.DeleteObject(destinationSource);
            }
         }

         EFDOPFileSource source = Find(sourceFilePath);
         if (source != null && destinationFolder != null)
         {
            source.ParentFolder = destinationFolder;
            source.Name = Path.GetFileName(destinationFilePath);

            EFDOPFileSource outFs;
            FileCache.TryRemove(sourceFilePath, out outFs);
            FileCache[destinationFilePath] = source;
            needSave = true;
         }
         else
         {
            // Returns false when the source has no entry or the destination folder could not be
            // created. Any deletion of a destination entry done above is still in the context.
            logger.Error("Unable to find EFDOPSource or parent folder for file {0}", sourceFilePath);
            needSave = false;
         }
         return needSave;
      }

      /// <summary>
      /// Stays within one folder: it finds the source by its old name, sets the new name and
      /// re-keys the cache. Each input item's name is rewritten with a case-sensitive Replace of
      /// every occurrence of the old file name. Example: "toto.nef" to "tata.nef" turns an item
      /// named "toto.nef (2)" into "tata.nef (2)".
      /// </summary>
      private bool UpdateFileRenameEntries(string sourceFilePath, string destinationFilePath)
      {
         bool needSave;
         string folderPath = Path.GetDirectoryName(sourceFilePath);
         string fileName = Path.GetFileName(sourceFilePath);
         string destinationFileName = Path.GetFileName(destinationFilePath);

         // CreateFullPath creates the folder entries when they are missing rather than only
         // looking them up.
         EFDOPFolder folder = DopFolderHandler.Instance.CreateFullPath(folderPath);
         if (folder != null)
         {
            EFDOPFileSource source = Find(fileName, folder.Id);
            if (source != null)
            {
               source.Name = destinationFileName;

               EFDOPFileSource outFs;
               FileCache.TryRemove(sourceFilePath, out outFs);
               FileCache[destinationFilePath] = source;

               // update inputitems names !
               foreach (var item in source.Items)
               {
                  if (item is EFDOPInputItem)
                  {
                     var name = item.Name;
                     ((EFDOPInputItem)item).Name = name.Replace(fileName, destinationFileName);
                  }
               }
               needSave = true;
            }
            else
            {
               logger.Error("A problem occured while retrieving EFDOPSource for file {0}", sourceFilePath);
               needSave = false;
            }
         }
         else
         {
            logger.Error("A problem occured while retrieving parent folder for file {0}", sourceFilePath);
            needSave = false;
         }
         return needSave;
      }

      /// <summary>
      /// Returns true whenever a source is found, even if DeleteSourceEntries then declined because
      /// a project uses an item, or logged an exception.
      /// </summary>
      private bool UpdateFileDeleteEntries(string sourceFilePath)
      {
         bool needSave;
         string folderPath = Path.GetDirectoryName(sourceFilePath);
         string fileName = Path.GetFileName(sourceFilePath);

         EFDOPFolder folder = DopFolderHandler.Instance.CreateFullPath(folderPath);

         if (folder != null)
         {
            EFDOPFileSource source = Find(fileName, folder.Id);
            if (source != null)
            {
               DeleteSourceEntries(source);

               needSave = true;
            }
            else
            {
               logger.Warn("No EFDOPSource found for file {0}", sourceFilePath);
               needSave = false;
            }
         }
         else
         {
            logger.Error("A problem occured while retrieving parent folder for file {0}", sourceFilePath);
            needSave = false;
         }
         return needSave;
      }

      /// <summary>
      /// Hands out ids from the "Sources" sequence. It is created lazily, on the first CreateSource
      /// call, and shared by all instances.
      /// </summary>
      private static readonly Lazy<DbSequenceIdHelper> FileSourceSequenceIdHelper = new Lazy<DbSequenceIdHelper>(
         () => new DbSequenceIdHelper("Sources"));

      private readonly IMetadataLoader _metadataLoader;
      private readonly IDopDatabaseService _databaseService;
      private readonly ISidecarService _sidecarService;
      /// <summary>
      /// Logger in the data-models category, used for all of this handler's messages except the
      /// duplicate-source warning.
      /// </summary>
      private readonly ILogger logger = DataModelsLogExtension.DataModels(Log.Helper);


      /// <summary>
      /// Builds a new entity with the next sequence id, the file name, and the parent folder looked
      /// up by id, which is null when no row matches. It also sets the UTC write time and size when
      /// the file exists, otherwise DateTime.MinValue and 0, and a new upper-case GUID. The entity
      /// is added to the context and the cache without saving. Exceptions are logged at both levels
      /// and rethrown.
      /// </summary>
      private EFDOPFileSource CreateSource(string filePath, long parentId)
      {
         logger.Debug(string.Format("Entering DopFileSourceHandler.SaveSource for source: {0}", filePath));

         EFDOPFileSource fileSource;

         try
         {
            string fileName = Path.GetFileName(filePath);
            using (DOPDB.Instance.Lock(DbLockMode.Write))
            {
               try
               {
                  EFDOPFolder parentFolder =
                     DOPDB.EDMContext.Folders.Where(f => f.Id == parentId).FirstOrDefault();

                  DateTime dt = DateTime.MinValue;
                  long f = 0;
                  if (File.Exists(filePath))
                  {
                     var fi = new FileInfo(filePath);
                     dt = fi.LastWriteTimeUtc;
                     f = fi.Length;
                  }

                  fileSource = new EFDOPFileSource
                  {
                     Id = FileSourceSequenceIdHelper.Value.GetNext(),
                     Name = fileName,
                     ParentFolder = parentFolder,
                     FileModificationDate = dt,
                     FileSize = f,
                     Uuid = Guid.NewGuid().ToString().ToUpper(),
                  };
                  DOPDB.EDMContext.Sources.AddObject(fileSource);

                  // The cache is keyed by the path exactly as passed in, so callers that build the
                  // path the same way get a cache hit later.
                  FileCache[filePath] = fileSource;
               }
               catch (Exception ex)
               {
                  logger.Error(ex, "DopFileSourceHandler.SaveSource could not create EFDOPFileSource");
                  throw;
               }
            }
         }
         catch (Exception ex)
         {
            fileSource = null;
            logger.Error(ex);
            throw;
         }

         logger.Debug(string.Format("DopFileSourceHandler.SaveSource created source for file: {0}, Id={1}",
            filePath, fileSource.Id));

         return fileSource;
      }

      /// <summary>
      /// A file passes when either the extension list or the raw-format check accepts it.
      /// </summary>
      private bool IsSupportedFileFromExtension(string filePath)
      {
         return ImageIO.Instance.IsSupportedFileFromExtension(filePath)
                || ImageIO.Instance.IsRawFormat(filePath);
      }

      /// <summary>
      /// Requires both a supported extension and acceptance by ImageIO's file check. Any exception
      /// from either check is logged as a warning and treated as unsupported.
      /// </summary>
      private bool IsSupportedFile(string filePath)
      {
         try
         {
            bool hasSupportedExtension = IsSupportedFileFromExtension(filePath);
            bool isSupportedByImageIO = ImageIO.Instance.IsSupportedFile(filePath);
            return hasSupportedExtension && isSupportedByImageIO;
         }
         catch (Exception ex)
         {
            logger.Warn(ex, "IsSupportedFile failed for image '{0}'", filePath);
            return false;
         }
      }
      #endregion
   }
}
