/*
 * Presents the shell desktop as a browsing root with a reshaped child list: favorites comes first,
 * the recycle bin is dropped, sample images goes just before the network entry, and the libraries
 * shell folder is replaced by a custom node. The constructor builds these extra nodes once. Any
 * node whose source is missing or whose creation throws stays null and is left out of enumeration,
 * except libraries, which is always substituted. Rename and folder creation are refused, while
 * browsing files is allowed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelveNex.Logger.Extension;
 
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;
using DirectoryInfoEx = System.IO.DirectoryInfoEx;
using IO = System.IO.IOTools;

#endregion

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.CustomDirectoryInfoEx
{
    internal class DesktopDirectoryInfoEx : DirectoryInfoEx, IOpenInExplorerArgument, IRestrictedDirectoryInfoEx
    {
        private readonly DirectoryInfoEx samplesImages;
        private readonly DirectoryInfoEx favorites;
        private readonly DirectoryInfoEx libraries;

        public DesktopDirectoryInfoEx([NotNull] IApplicationPaths applicationPaths,
            [NotNull] IDopProductDescription dopProductDescription)
            : base(IO.IID_Desktop)
        {
            // The sample-images node is created only when the samples folder exists on disk.
            if (Directory.Exists(applicationPaths.SamplesPath))
                samplesImages = new SampleImagesDirectoryInfoEx(applicationPaths, dopProductDescription);

            // A failure here is logged rather than thrown, so the desktop still builds and
            // favorites stays null.
            try
            {
                favorites = new FavoritesDirectoryInfoEx();
            }
            catch (Exception e)
            {
                Log.Helper.FSImportPlugin().Error(e, "Could not create Favorites root node");
            }

            try
            {
                libraries = new LibrariesDirectoryInfoEx();
            }
            catch (Exception e)
            {
                Log.Helper.FSImportPlugin().Error(e, "Could not create Libraries root node");
            }
        }

        public string Argument
        {
            // Explorer command-line prefix: open in explorer view with the target item selected.
            get { return "/e,/select,"; }
        }

        public bool CanRename
        {
            get { return false; }
        }

        public bool CanCreateFolder
        {
            get { return false; }
        }

        public bool CanBrowseFiles
        {
            get { return true; }
        }

        public override IEnumerable<DirectoryInfoEx> EnumerateDirectories(string searchPattern,
            SearchOption searchOption,
            CancelDelegate cancel)
        {
            if (favorites != null)
            {
                yield return favorites;
            }

            // Records whether sample images was placed before a network entry, so it can be
            // appended at the end otherwise.
            bool sampleImagesAdded = false;

            foreach (var directoryInfoEx in
                base.EnumerateDirectories(searchPattern,
                    searchOption,
                    cancel).Except(new[] {RecycleBinDirectory}))
            {
                // Sample images is yielded just before the network entry, which is still yielded
                // next.
                if (samplesImages != null && NetworkDirectory.Equals(directoryInfoEx))
                {
                    yield return samplesImages;
                    sampleImagesAdded = true;
                }

                // A child whose path contains the libraries CLSID is swapped for the custom
                // libraries node.
                if (directoryInfoEx.FullName.Contains(LibrariesDirectoryInfoEx.LibrariesCLSIDAsString))
                    yield return libraries;
                else
                    yield return directoryInfoEx;
            }

            // If no network entry appeared, sample images comes last.
            if (samplesImages != null && !sampleImagesAdded)
                yield return samplesImages;
        }
    }
}
