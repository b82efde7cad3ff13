/*
 * Turns a file URI into a one-element list of file sources when its "mode" query is "file" and the
 * file exists, linking the source to a parent folder id. The parent id comes from DopFolderHandler
 * creating the file's folder path. The last folder's volume-serial path and id are cached, so
 * consecutive files from the same folder skip that call. The cache is cleared when the database
 * service raises DatabaseClosed, so ids from a closed database are not reused.
 * IsBuilderCompatible, GetparentId and CreateSource are virtual, letting a subclass change the
 * existence test, the parent lookup and the source flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;

using LandeZa.OpticsPro.DataModels.Handlers;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    /// <summary>
    /// With a shared instance, the folder cache in lastFolderPath and lastFolderId is common to
    /// every caller.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopFileSourceBuilder : IDopSourceBuilder
    {
        #region C-Tor
        [ImportingConstructor]
        public DopFileSourceBuilder(IDopVolumeService volumeService,
                                    IDopDatabaseService databaseService,
                                    IDopFileSourceHandler fileSourceHandler)
        {
            if (volumeService == null) throw new ArgumentNullException("volumeService");
            if (databaseService == null) throw new ArgumentNullException("databaseService");
            if (fileSourceHandler == null) throw new ArgumentNullException("fileSourceHandler");
            this.volumeService = volumeService;
            this.databaseService = databaseService;
            this.fileSourceHandler = fileSourceHandler as DopFileSourceHandler;
            // Clearing only the path is enough, because lastFolderId is read only after the path
            // matches.
            this.databaseService.DatabaseClosed += () => lastFolderPath = null;
        }
        #endregion

        #region Properties

        public string Prefix
        {
            get { return PrefixConst; }
        }
        #endregion
        #region Protected Methods

        /// <summary>
        /// Returns -1 when no folder can be created. Trace: C:\a\x.jpg then C:\a\y.jpg; the first
        /// call creates folder C:\a, caching its serial path and id, and the second matches and
        /// returns that id without touching DopFolderHandler.
        /// </summary>
        protected virtual long GetparentId(IDopUri filePathAsUri)
        {
            long parentId = -1;
            var fullPath = filePathAsUri.ToWindowsPath();
            // The comparison uses volume-serial form, so the cached value must be stored in that
            // same form.
            if (volumeService.ReplaceVolumeWithSerial(Path.GetDirectoryName(fullPath)) == lastFolderPath)
            {
                parentId = lastFolderId;
            }
            else
            {
                var floder = DopFolderHandler.Instance.CreateFullPath(Path.GetDirectoryName(fullPath), null);
                if (floder != null)
                {
                    lastFolderId = floder.Id;
                    parentId = floder.Id;
                }
                // Recorded only when a folder was created, so a repeat of that path looks the
                // folder up again.
                lastFolderPath = floder != null ? volumeService.ReplaceVolumeWithSerial(Path.GetDirectoryName(fullPath)) : null;
            }
            return parentId;
        }

        protected virtual bool IsBuilderCompatible(IDopUri filePathAsUri)
        {
            // The base builder accepts only files present on disk.
            return File.Exists(filePathAsUri.ToWindowsPath());
        }

        protected virtual LandeZa.OpticsPro.Database.EF.EFDOPFileSource CreateSource(IDopUri filePathAsUri)
        {
            // GetparentId runs before GetSource, so the folder exists by the time the source is
            // requested.
            return fileSourceHandler.GetSource(filePathAsUri.ToWindowsPath(), GetparentId(filePathAsUri), true, true);
        }
        #endregion

        #region Public Methods
        public IEnumerable<IDopSource> BuildDopSources(IDopUri filePathAsUri)
        {
            string queryValue = filePathAsUri.GetQueryValue(ModeParameterConst);
            // A missing query value also fails here, since Equals with null is false, so URIs
            // without mode=file (case-insensitive) yield null.
            if (!FileModeConst.Equals(queryValue, StringComparison.InvariantCultureIgnoreCase)) return null;

            if (!IsBuilderCompatible(filePathAsUri))
                return null;

            var source = CreateSource(filePathAsUri);
            // A null source is logged but not thrown; the caller still gets null.
            if (source == null) { Log.Helper.DataModels().Warn("DopFileSourceHandler.Create returned a null source"); }


            // A single source is wrapped in a list to fit the IEnumerable return type, and "no
            // source" is null rather than empty.
            return source == null ? null : new List<IDopSource> { source };
        }

        #endregion

        #region Fields
        protected readonly IDopVolumeService volumeService;
        protected readonly IDopDatabaseService databaseService;
        protected readonly DopFileSourceHandler fileSourceHandler;
        /// <summary>
        /// Meaningful only while lastFolderPath is non-null.
        /// </summary>
        private long lastFolderId = 0;
        private string lastFolderPath = null;
        #endregion

        #region Constants
        /// <summary>
        /// Also used by DopInputItemBuilder as the scheme of the source URI it builds.
        /// </summary>
        internal const string PrefixConst = "dopfilesource";
        private const string ModeParameterConst = "mode";
        private const string FileModeConst = "file";
        #endregion
    }
}
