/*
 * Supplies custom folder nodes for a shell-based directory tree. A Libraries root lists each
 * non-empty shell library. Each library node lists the folders that belong to it. Link folders
 * list the existing directory targets of their .lnk shortcuts under the shortcut names. A
 * Favorites node adds a Recent Items node after its links. The nodes expose flags for renaming,
 * folder creation and file browsing, plus an icon and an argument for opening the location in
 * Explorer. Their refresh overrides re-apply browsability or the saved label after the base class
 * reloads its shell data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces;
using PelveNex.Interop.Shell;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using Microsoft.WindowsAPICodePack.Shell;

using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.CustomDirectoryInfoEx
{
    internal class LibrariesDirectoryInfoEx : DirectoryInfoEx, IRestrictedDirectoryInfoEx, ICustomIconDirectoryInfoEx, IOpenInExplorerArgument
    {
        /// <summary>
        /// The string form is ToString() output without braces, converted to upper case. By
        /// contrast, Argument and the child shell paths use the braced "B" format.
        /// </summary>
        public static readonly Guid LibrariesCLSID = Guid.Parse("{031E4825-7B94-4DC3-B131-E946B44C8DD5}");
        public static readonly string LibrariesCLSIDAsString = LibrariesCLSID.ToString().ToUpper();

        public LibrariesDirectoryInfoEx()
            : base(KnownFolders.Libraries.Path)
        {
            // Icon stays null when the shell reports no icon references for this class id, because
            // GetBitmapFromCLSID returns null in that case.
            Icon = IconHelper.GetBitmapFromCLSID(LibrariesCLSID);
        }

        public bool CanRename { get { return false; } }

        public bool CanCreateFolder { get { return false; } }

        public bool CanBrowseFiles { get { return true; } }
        public Bitmap Icon { get; private set; }

        public string Argument
        {
            // Produces "shell:::" followed by the braced GUID, which is the form Explorer accepts
            // for opening a virtual folder by its class id.
            get { return string.Format("shell:::{0}", LibrariesCLSID.ToString("B")); }
        }

        public override IEnumerable<DirectoryInfoEx> EnumerateDirectories(string searchPattern, System.IO.SearchOption searchOption, CancelDelegate cancel)
        {
            // Libraries are discovered through their .library-ms definition files at the top level
            // of the Libraries known folder.
            var libraryFileNames = Directory.GetFiles(KnownFolders.Libraries.Path, "*.library-ms");

            foreach (var libraryFile in libraryFileNames)
            {
                // Each library is loaded by its name, which is the file name without its
                // extension, and true opens it read-only.
                ShellLibrary library = ShellLibrary.Load(System.IO.Path.GetFileNameWithoutExtension(libraryFile), true);

                var libraryFileName = System.IO.Path.GetFileName(libraryFile);
                // Builds the library's shell path beneath the Libraries class id, for example
                // {GUID}\Pictures.library-ms. The child node prefixes this path with "::" both for
                // Explorer and for its fallback icon lookup.
                var libraryShellFullPath = string.Format("{0}\\{1}", LibrariesCLSID.ToString("B"), libraryFileName);

                // Libraries that contain no folders are left out of the tree.
                if (library.Count > 0)
                {
                    yield return new LibraryDirectoryInfoEx(library, libraryShellFullPath);
                }
            }
        }
    }

    internal class LibraryDirectoryInfoEx : DirectoryInfoEx, IRestrictedDirectoryInfoEx, ICustomIconDirectoryInfoEx, ICustomNameDirectoryInfoEx, IOpenInExplorerArgument
    {
        private readonly ShellLibrary library;
        private readonly string shellFullPath;

        /// <summary>
        /// The node's file-system path is the library's default save folder, while shellFullPath
        /// identifies the library itself in the shell namespace.
        /// </summary>
        public LibraryDirectoryInfoEx([NotNull] ShellLibrary library, [Required] string shellFullPath)
            : base(library.DefaultSaveFolder)
        {
            this.library = library;
            this.shellFullPath = shellFullPath;

            Icon = ExtractIcon();
            Label = this.library.Name;
        }

        public bool CanRename { get { return false; } }

        public bool CanCreateFolder { get { return false; } }

        public bool CanBrowseFiles { get { return true; } }

        public Bitmap Icon { get; private set; }

        public string Argument
        {
            // For shellFullPath {GUID}\Pictures.library-ms, this yields
            // /e,"::{GUID}\Pictures.library-ms", which are Explorer arguments that open the
            // library in explorer view.
            get { return string.Format("/e,\"::{0}\"", shellFullPath); }
        }

        public override IEnumerable<DirectoryInfoEx> EnumerateDirectories(string searchPattern, System.IO.SearchOption searchOption, CancelDelegate cancel)
        {
            // Each folder included in the library becomes a plain DirectoryInfoEx on its
            // file-system path, so its own children enumerate normally.
            foreach (ShellFileSystemFolder folder in library)
            {
                yield return new DirectoryInfoEx(folder.Path);
            }
        }

        protected override void refresh(ShellDll.IShellFolder2 parentShellFolder, ShellDll.PIDL relPIDL, ShellDll.PIDL fullPIDL)
        {
            base.refresh(parentShellFolder, relPIDL, fullPIDL);
            // Forces the node to be browsable after every base refresh, whatever attributes that
            // refresh loaded.
            this.IsBrowsable = true;
        }

        #region Icon Helpers
        /// <summary>
        /// Tries the library's icon resource first. On a COMException it logs a warning and
        /// resolves the icon from the library's shell path instead.
        /// </summary>
        private Bitmap ExtractIcon()
        {
            try
            {
                return IconHelper.GetBitmapFromIconReference(library.IconResourceId);
            }
            catch (COMException exception)
            {
                Log.Helper.FSImportPlugin().Warn(exception, "Cannot extract an icon for the library '{0}' using Windows API codec pack. Fallback to QuickZip.IO.PIDL API.", Label);
                return ExtractFallbackIcon();
            }
        }

        private Bitmap ExtractFallbackIcon()
        {
            // Opens the library through its "::" shell path only long enough to read its icon, and
            // disposes the temporary node afterwards.
            using (var libraryFolder = new DirectoryInfoEx(string.Format("::{0}", shellFullPath)))
            {
                return IconHelper.GetBitmap(libraryFolder);
            }
        }
        #endregion
    }

    internal class RecentItemsDirectoryInfoEx : LinkDirectoryInfoEx
    {
        public RecentItemsDirectoryInfoEx()
            : base(Environment.GetFolderPath(Environment.SpecialFolder.Recent))
        {
        }

        public override bool CanCreateFolder { get { return false; } }
    }

    internal class LinkDirectoryInfoEx : DirectoryInfoEx, IRestrictedDirectoryInfoEx
    {
        /// <summary>
        /// Holds the folder whose .lnk files are read. It can differ from the node's own path:
        /// Favorites uses the Favorites folder for the node and the Links known folder for
        /// enumeration.
        /// </summary>
        private readonly string fullPathToEnumerate;

        public LinkDirectoryInfoEx(string fullPath)
            : base(fullPath)
        {
            fullPathToEnumerate = fullPath;
        }

        public LinkDirectoryInfoEx(string fullPath, string fullPathToEnumerate)
            : base(fullPath)
        {
            this.fullPathToEnumerate = fullPathToEnumerate;
        }

        public bool CanRename { get { return false; } }

        public virtual bool CanCreateFolder { get { return true; } }

        public virtual bool CanBrowseFiles { get { return true; } }

        public override IEnumerable<DirectoryInfoEx> EnumerateDirectories(
            string searchPattern, System.IO.SearchOption searchOption, CancelDelegate cancel)
        {
            // Only .lnk files at the top level are read. Targets that fail to resolve, or that are
            // not existing directories, are skipped, so shortcuts to files never appear.
            foreach (var lnkfile in Directory.GetFiles(fullPathToEnumerate, "*.lnk"))
            {
                var targetPath = ResolveShortcut(lnkfile);
                if (!string.IsNullOrEmpty(targetPath) && Directory.Exists(targetPath))
                {
                    // The child keeps the shortcut's name. For example, Photos.lnk pointing at
                    // D:\Archive\Pics is shown as Photos.
                    yield return new CustomNameDirectoryInfoEx(targetPath, Path.GetFileNameWithoutExtension(lnkfile));
                }
            }
        }

        protected override void refresh(ShellDll.IShellFolder2 parentShellFolder, ShellDll.PIDL relPIDL, ShellDll.PIDL fullPIDL)
        {
            base.refresh(parentShellFolder, relPIDL, fullPIDL);
            this.IsBrowsable = true;
        }

        /// <summary>
        /// Any exception from resolution is logged as a warning and turned into null, so one bad
        /// shortcut does not stop the enumeration.
        /// </summary>
        private string ResolveShortcut(string link)
        {
            try
            {
                return ShellLink.ResolveShortcut(link);
            }
            catch (Exception exception)
            {
                Log.Helper.FSImportPlugin().Warn(exception, "Unable to resolve target for link '{0}'", link);
                return null;
            }
        }
    }

    internal class CustomNameDirectoryInfoEx : DirectoryInfoEx, IRestrictedDirectoryInfoEx, ICustomNameDirectoryInfoEx
    {
        /// <summary>
        /// Kept separately from Label so that refresh can restore the given name after the base
        /// refresh runs.
        /// </summary>
        private readonly string savedLabel;

        public CustomNameDirectoryInfoEx(string targetFullPath, string name)
            : base(targetFullPath)
        {
            savedLabel = name;
            Label = savedLabel;
        }

        public bool CanRename { get { return false; } }

        public bool CanCreateFolder { get { return true; } }

        public bool CanBrowseFiles { get { return true; } }

        protected override void refresh(ShellDll.IShellFolder2 parentShellFolder, ShellDll.PIDL relPIDL, ShellDll.PIDL fullPIDL)
        {
            base.refresh(parentShellFolder, relPIDL, fullPIDL);
            // Re-applies the saved name, since the base refresh runs before this line and may
            // replace Label.
            Label = savedLabel;
        }
    }

    internal class FavoritesDirectoryInfoEx : LinkDirectoryInfoEx, ICustomIconDirectoryInfoEx, IOpenInExplorerArgument
    {
        private static readonly Guid FavoritesCLSID = Guid.Parse("{323CA680-C24D-4099-B94D-446DD2D7249E}");

        /// <summary>
        /// Created once per Favorites node and returned after the link targets on every
        /// enumeration.
        /// </summary>
        private readonly DirectoryInfoEx recentItems = new RecentItemsDirectoryInfoEx();

        public FavoritesDirectoryInfoEx()
            : base(Environment.GetFolderPath(Environment.SpecialFolder.Favorites), KnownFolders.Links.Path)
        {
            Icon = IconHelper.GetBitmapFromCLSID(FavoritesCLSID);
        }

        public Bitmap Icon { get; private set; }

        public override bool CanCreateFolder { get { return false; } }

        public override bool CanBrowseFiles { get { return false; } } // Favorites is a virtual folder

        public string Argument
        {
            get { return string.Format("shell:::{0}", FavoritesCLSID.ToString("B")); }
        }

        public override IEnumerable<DirectoryInfoEx> EnumerateDirectories(string searchPattern, System.IO.SearchOption searchOption, CancelDelegate cancel)
        {
            foreach (var directory in base.EnumerateDirectories(searchPattern, searchOption, cancel))
            {
                yield return directory;
            }

            yield return recentItems;
        }
    }

    internal class SampleImagesDirectoryInfoEx : CustomNameDirectoryInfoEx, ICustomIconDirectoryInfoEx, IRestrictedDirectoryInfoEx
    {
        public SampleImagesDirectoryInfoEx([NotNull] LandeZa.OpticsPro.Interfaces.IApplicationPaths applicationPaths, [NotNull] LandeZa.OpticsPro.Interfaces.IDopProductDescription dopProductDescription)
            : base(applicationPaths.SamplesPath, string.Format(Properties.Resources.SampleImagesFolderNameTemplate, dopProductDescription.ProductNameAndMajorVersion))
        {
            // When no stream info is returned, the constructor skips the icon and Icon stays null.
            var iconStream = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/GartaRix;Component/Dop256.ico"));
            if (iconStream != null)
            {
                using (iconStream.Stream)
                {
                    // Picks the icon image closest to 16x16 and copies it to a bitmap before the
                    // stream is disposed.
                    Icon = new System.Drawing.Icon(iconStream.Stream, 16, 16).ToBitmap();
                }
            }
        }

        public Bitmap Icon { get; private set; }

        public bool CanRename { get { return false; } }

        public bool CanCreateFolder { get { return true; } }

        public bool CanBrowseFiles { get { return true; } }
    }
}
