/*
 * Builds a temporary tree in which Shots holds four subfolders and one image file. It opens the
 * tree's root through a dispatcher stub that runs every action at once, then expands two levels.
 * The test checks the subfolder names in their order and the list URI of the last subfolder. Each
 * test instance has its own folder, which Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using PelveNex.Interfaces;
using Xunit;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Tests
{
    /// <summary>
    /// The file browser's folder tree (job B1): a folder, once expanded, lists its subfolders in
    /// natural order (digits by value, the rest case-insensitively), and each node names the list
    /// of its images.
    /// </summary>
    public class FolderTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "FolderTreeTests-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            try
            {
                // An IOException during cleanup is ignored, so a leftover temporary folder cannot
                // fail a test that passed.
                Directory.Delete(folder, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void AnExpandedFolderListsItsSubfoldersInNaturalOrder()
        {
            var shots = Path.Combine(folder, "Shots");
            // The folders are created out of order on purpose, so the order in the tree must come
            // from sorting.
            foreach (var name in new[] { "IMG10", "img2", "IMG1", "Archive" })
            {
                Directory.CreateDirectory(Path.Combine(shots, name));
            }
            // IMG3.jpg is a file, not a folder, so it must not appear among the subfolders.
            File.WriteAllText(Path.Combine(shots, "IMG3.jpg"), string.Empty);

            var tree = new DirectoryTreeViewModel(new DirectoryModel(folder), new ImmediateDispatcherHelper());
            // Children are listed only after a node is expanded, so both levels are expanded
            // before the assertions.
            tree.Root[0].IsExpanded = true;
            var shotsNode = tree.Root[0].Children.Single();
            shotsNode.IsExpanded = true;

            // Digits compare by value and letters ignore case, which gives Archive, then IMG1,
            // img2, IMG10. A plain string sort would put IMG10 before img2.
            Assert.Equal(new[] { "Archive", "IMG1", "img2", "IMG10" }, shotsNode.Children.Select(child => child.Name).ToArray());
            var uri = shotsNode.Children.Last().GetModel().Uri;
            Assert.Equal("dopdirectorylist", uri.Scheme);
            // TreePath starts at the root folder's own name, not at the full path on disk.
            Assert.Equal(Path.GetFileName(folder) + "/Shots/IMG10", uri.GetQueryValue("TreePath"));
        }

        /// <summary>The program's dispatcher, running each action at once on the calling thread.</summary>
        private class ImmediateDispatcherHelper : IDispatcherHelper
        {
            public bool CheckAccess() { return true; }
            /// <summary>
            /// forceAsync and the priority are ignored, so every dispatch runs synchronously and
            /// the tree fills before its children are read.
            /// </summary>
            public void DispatchAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) { action(); }
            public void DispatchAsync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal, bool forceAsync = false) { action(arg); }
            public void DispatchSync(Action action, DispatcherPriority priority = DispatcherPriority.Normal) { action(); }
            public void DispatchSync<T>(Action<T> action, T arg, DispatcherPriority priority = DispatcherPriority.Normal) { action(arg); }
        }
    }
}
