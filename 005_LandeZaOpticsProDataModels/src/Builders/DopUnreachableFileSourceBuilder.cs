/*
 * Handles file URIs whose file is absent from disk, building sources from the database side
 * instead of the file system. The parent folder is placed under a volume record of type
 * "UnreachableVolume", named after the path root and created if absent. This parent lookup
 * replaces the base class folder cache. Construction, mode filtering and the single-item result
 * come unchanged from DopFileSourceBuilder.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Database.EF;
using PelveNex.Interop;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopUnreachableFileSourceBuilder : DopFileSourceBuilder
    {
        #region C-Tor

        [ImportingConstructor]
        public DopUnreachableFileSourceBuilder(IDopVolumeService volumeService,
                                               IDopDatabaseService databaseService,
                                               IDopFileSourceHandler fileSourceHandler)
            : base(volumeService, databaseService, fileSourceHandler)
        {
        }
        #endregion

        #region Protected Methods

        protected override bool IsBuilderCompatible(IDopUri filePathAsUri)
        {
            // The inverse of the base test, so for any existing path exactly one of the two
            // builders is compatible.
            return !File.Exists(filePathAsUri.ToWindowsPath());
        }

        protected override long GetparentId(IDopUri filePathAsUri)
        {
            string fullPath = filePathAsUri.ToWindowsPath();
            string root = Path.GetPathRoot(fullPath);

            // Patch for UNC path (root when path starts with '\\' == '\\')
            if (Shlwapi.PathIsUNC(root))
            {
                // Trace: for \\server\share\a\f.jpg the root is \\server\share, and splitting on
                // "\" with empties removed gives "server".
                root = root.Split(UNCPathDelims, System.StringSplitOptions.RemoveEmptyEntries)[0];
            }

            // Trace: for C:\a\f.jpg the root C:\ becomes "C:".
            root = root.Replace(PathDelim, string.Empty);

            // The volume is found by both type and name, so a root name reused by another volume
            // type does not match.
            var volume = DOPDB.EDMContext.Folders.OfType<EFDOPVolume>().FirstOrDefault(v => v.Type == DOPVolumeConst && v.Name == root);
            if (volume == null)
            {
                volume = DopFolderHandler.Instance.CreateVolume(root, true);
            }
            // Every call goes through CreateFullPath; unlike the base class, nothing is cached.
            return DopFolderHandler.Instance.CreateFullPath(Path.GetDirectoryName(fullPath), volume).Id;
        }

        protected override EFDOPFileSource CreateSource(IDopUri filePathAsUri)
        {
            // Same call as the base class except the third flag is false.
            return fileSourceHandler.GetSource(filePathAsUri.ToWindowsPath(), GetparentId(filePathAsUri), false, true);
        }
        #endregion

        #region Constants
        private const string PathDelim = "\\";
        private static readonly string[] UNCPathDelims = new string[] { PathDelim };
        private const string DOPVolumeConst = "UnreachableVolume";
        #endregion
    }
}
