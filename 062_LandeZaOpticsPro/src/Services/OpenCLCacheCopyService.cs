/*
 * Copies the OpenCL cache file shipped beside the executable to the path named in the
 * correction-engine settings, but only when the shipped copy is newer. Each failure along the way
 * is logged and the method returns without copying. Its ServiceInitOrder of 20 is lower than
 * EngineInitializerService's 30.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Services
{
    [ServiceInitOrder(20), PartCreationPolicy(CreationPolicy.Shared)]
    internal class OpenCLCacheCopyService : IService
    {
        private readonly IApplicationPaths applicationPaths;
        private readonly ICorrectionEngineConfiguration correctionEngineConfiguration;

        [ImportingConstructor]
        public OpenCLCacheCopyService(ICorrectionEngineConfiguration engineConfiguration, IApplicationPaths applicationPaths)
        {
            // Both dependencies are checked eagerly, so a missing import fails at construction
            // rather than in InitService.
            if (engineConfiguration == null)
                throw new ArgumentNullException(nameof(engineConfiguration));
            if (applicationPaths == null)
                throw new ArgumentNullException(nameof(applicationPaths));

            correctionEngineConfiguration = engineConfiguration;
            this.applicationPaths = applicationPaths;
        }

        public void InitService()
        {
            CopyOclCacheFile();
        }

        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        private void CopyOclCacheFile()
        {
            var oclCacheFilePath = correctionEngineConfiguration.CorrectionEngineSettings.OpenClCacheFilePath;
            var oclCacheFileName = Path.GetFileName(oclCacheFilePath);

            // Path.GetFileName returns null only when the configured path is null.
            if (oclCacheFileName == null)
            {
                Log.Helper.OpticsPro().Error("Cannot get the OpenCL cache file name from the path \"{0}\".", oclCacheFilePath);
                return;
            }

            // Only the file name is taken from the configured path; the source is the file with
            // that name in the executable folder.
            var originalOclCacheFilePath = Path.Combine(applicationPaths.ExecutablePath, oclCacheFileName);

            // Without a shipped file there is nothing to copy, and the user copy, if any, is left
            // as it is.
            if (!FileHelper.Instance.TryExists(originalOclCacheFilePath))
            {
                Log.Helper.OpticsPro().Error("The source OpenCL cache file \"{0}\" is not found.", originalOclCacheFilePath);
                return;
            }

            // Only copy it if not exists or if it was not copied
            if (FileHelper.Instance.IsFileNewer(originalOclCacheFilePath, oclCacheFilePath))
            {
                // This should not happen...
                if (!Directory.Exists(applicationPaths.LocalApplicationDataPathDop))
                {
                    // Ensures that LocalApplicationDataPathDop exists before copying; the result
                    // of TryCreateDirectory is not checked.
                    DirectoryHelper.Instance.TryCreateDirectory(applicationPaths.LocalApplicationDataPathDop);
                }

                Log.Helper.OpticsPro().Info("The OpenCL cache file is either not found in the user folder or older. Copying it from \"{0}\"...", originalOclCacheFilePath);

                // Copy the file, kernel will be compiled correctly with this file
                var success = FileHelper.Instance.TryCopyFile(originalOclCacheFilePath, oclCacheFilePath, overwrite: true);

                // A failed copy is only logged, and InitService returns normally.
                if (!success)
                {
                    Log.Helper.OpticsPro().Error("Failed to copy the OpenCL cache file from \"{0}\" to \"{1}\".", originalOclCacheFilePath, oclCacheFilePath);
                }
            }
            else
            {
                // Reached when FileHelper.IsFileNewer reports that the shipped file is not newer
                // than the user copy.
                Log.Helper.OpticsPro().Info("The OpenCL cache file \"{0}\" is OK.", oclCacheFilePath);
            }
        }
    }
}
