/*
 * Moves module files with a .caf extension, once, from an older per-user folder under local
 * application data into the CAF directory of the profiles configuration. This happens only while a
 * persisted settings flag is set. First it deletes the files listed in an embedded resource from
 * the old folder, then it copies the remaining top-level .caf files that do not yet exist in the
 * target. The flag is cleared and saved in a finally block, so the transfer is not attempted again
 * even if it throws partway through. Failures on single files are swallowed.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.DopCompatibility.V6
{
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ModuleTransferService : IService
    {
        private readonly string v6ModulePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), PelveNex.PelveNexPaths.LANDEZALabsDir, "LandeZaModules");

        /// <summary>
        /// This is resolved once, at construction, and may be null. In that case CopyV6Modules
        /// skips copying, but the flag is still cleared.
        /// </summary>
        private PelveNex.Profiles.IProfilesConfig profilesConfig = Services.Helper.ServiceLocator().TryGetModule<PelveNex.Profiles.IProfilesConfig>(null);
        
        #region IService Members

        /// <summary>
        /// Returns true so that closing is never blocked. The service holds no resources to
        /// release.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        public void InitService()
        {
            if (Properties.Settings.Default.NeedTransferModules)
            {
                try
                {
                    // Runs before copying, so files named in the list are deleted from the old
                    // folder and never copied into the current one.
                    CleanupV6Modules();
                    CopyV6Modules();
                }
                finally
                {
                    Properties.Settings.Default.NeedTransferModules = false;
                    Properties.Settings.Default.Save();
                }
            }
        }

        #endregion

        private void CopyV6Modules()
        {
            // If the old folder is missing or no profiles configuration was found, nothing is
            // copied.
            if (Directory.Exists(v6ModulePath) && profilesConfig != null)
            {
                string caftarget = profilesConfig.CafFilesDirectory;

                if (!Directory.Exists(caftarget))
                    Directory.CreateDirectory(caftarget);

                foreach (string cafsourcepath in Directory.EnumerateFiles(v6ModulePath, "*.caf"))
                {
                    string cafname = Path.GetFileName(cafsourcepath);
                    string caftargetpath = Path.Combine(caftarget, cafname);
                    // Files already in the target are never overwritten, and the old folder is
                    // left in place after copying.
                    if (!File.Exists(caftargetpath))
                    {
                        try
                        {
                            File.Copy(cafsourcepath, caftargetpath);
                        }
                        catch { }
                    }
                }
            }
        }

        private void CleanupV6Modules()
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();

            // If the resource is not embedded, the stream is null and cleanup is skipped.
            using (var startingStream = assembly.GetManifestResourceStream("LandeZa.OpticsPro.DopCompatibility.V6.CafsToRemove.txt"))
            {
                if (startingStream != null)
                {
                    using (StreamReader reader = new StreamReader(startingStream))
                    {
                        while (!reader.EndOfStream)
                        {
                            string filename = reader.ReadLine();
                            // Blank lines are skipped. Every other line is taken as a file name
                            // relative to the old module folder.
                            if (!string.IsNullOrEmpty(filename))
                            {
                                var fullpath = Path.Combine(v6ModulePath, filename);

                                try
                                {
                                    if (File.Exists(fullpath))
                                    {
                                        File.Delete(fullpath);
                                    }
                                }
                                catch { }
                                
                            }
                        }
                    }
                }
            }
        }

        
    }
}
