/*
 * Copies the sample images shipped in a Samples folder beside the executable into a Samples folder
 * under the application's local data path when the service starts. Only top-level files are
 * considered. Each is copied only when the file helper judges the source newer than the target, so
 * files already copied are not rewritten at every start. The importing constructor supplies the
 * shared file and directory helper singletons for the internal constructor.
 */
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;
using PelveNex.Logger.Extension;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.DopCommon.Services
{
    using FileHelper = PelveNex.Helpers.FileHelper;

    [ServiceInitOrder(9)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CopySampleImagesService : PelveNex.Extensibility.IService, PelveNex.Extensibility.ISharedModule, PelveNex.Extensibility.IModuleBase, PelveNex.Extensibility.IExtension
    {
        private readonly IApplicationPaths applicationPaths;
        private readonly IFileHelper fileHelper;
        private readonly IDirectoryHelper directoryHelper;

        [ImportingConstructor]
        public CopySampleImagesService([NotNull] IApplicationPaths applicationPaths)
            : this(applicationPaths, SingletonProviderBase<FileHelper, FileHelper>.Instance, SingletonProviderBase<DirectoryHelper, DirectoryHelper>.Instance)
        {
        }

        internal CopySampleImagesService(
            [NotNull] IApplicationPaths applicationPaths,
            [NotNull] IFileHelper fileHelper,
            [NotNull] IDirectoryHelper directoryHelper)
        {
            this.applicationPaths = applicationPaths;
            this.fileHelper = SingletonProviderBase<FileHelper, FileHelper>.Instance;
            this.directoryHelper = directoryHelper;
        }

        public void InitService()
        {
            CopySampleImages();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        private void CopySampleImages()
        {
            string sourceDirectoryPath = Path.Combine(this.applicationPaths.ExecutablePath, "Samples");
            string targetDirectoryPath = Path.Combine(this.applicationPaths.LocalApplicationDataPathDop, "Samples");

            Log.Helper.DopCommon().Trace("Copying sample images to localappdata folder");
            // The target folder is created even when the source folder is absent, so it exists
            // after init in either case.
            Directory.CreateDirectory(targetDirectoryPath);

            if (this.directoryHelper.TryExists(sourceDirectoryPath))
            {
                // GetFiles without a search option lists only the folder's own files, so
                // subfolders of Samples are not copied.
                foreach (var sourceSampleFilePath in Directory.GetFiles(sourceDirectoryPath))
                {
                    var targetSampleFilePath = Path.Combine(targetDirectoryPath, Path.GetFileName(sourceSampleFilePath));

                    // Avoid overwrite all samples if already copied
                    if (this.fileHelper.IsFileNewer(sourceSampleFilePath, targetSampleFilePath))
                    {
                        this.fileHelper.TryCopyFile(sourceSampleFilePath, targetSampleFilePath);
                    }
                }
            }
        }
    }
}
