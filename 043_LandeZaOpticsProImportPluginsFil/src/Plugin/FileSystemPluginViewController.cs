/*
 * Builds and wires the directory tree for the file-system plugin. Init creates the view model and
 * the DirectoryTree once and subscribes to tree selection changes and view-model property changes,
 * which are forwarded to the plugin as list-changed and list-renamed notifications. The plugin
 * reads or resets the tree's selection through GetCurrentDirectory and ClearSelection.
 * RestoreSelectedList queues a restore of the last browsed URI on the dispatcher: it first walks
 * the URI's TreePath through the tree, then falls back to expanding to the path on disk, or to
 * selecting the deepest matched node or the first root.
 */
using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Editing;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.UI;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin
{
	/// <summary>
	/// Controls View - ViewModel interactions
	/// </summary>
	internal class FileSystemPluginViewController
	{
		private readonly IImportPluginsManager pluginManager;
		private readonly FileSystemPlugin plugin;
		private readonly IDispatcherHelper dispatcherHelper;
		private readonly IApplicationPaths applicationPaths;
		private readonly IDopProductDescription dopProductDescription;

		private DirectoryTree directoryTree;

		public FileSystemPluginViewController([NotNull] IImportPluginsManager pluginManager, [NotNull] FileSystemPlugin plugin, [NotNull] IDispatcherHelper dispatcherHelper, [NotNull] IApplicationPaths applicationPaths, [NotNull] IDopProductDescription dopProductDescription)
		{
			this.pluginManager = pluginManager;
			this.plugin = plugin;
			this.dispatcherHelper = dispatcherHelper;
			this.applicationPaths = applicationPaths;
			this.dopProductDescription = dopProductDescription;
			Init();
		}

		internal DirectoryTree PluginNavigator => directoryTree;

		internal void ClearSelection()
		{
			// The item itself is deselected, and the view model's and the tree's remembered
			// selections are cleared too, so no stale selection is restored later.
			DirectoryTreeItemViewModel selectedValue = (directoryTree.treeView.SelectedValue as DirectoryTreeItemViewModel);
			PluginViewModel pluginViewModel = (directoryTree.DataContext as PluginViewModel);
			if (selectedValue != null)
				selectedValue.IsSelected = false;
			if (pluginViewModel != null && pluginViewModel.TreeViewModel != null)
			{
                pluginViewModel.TreeViewModel.SelectedItem = null;
                directoryTree.ClearLastSelectedItem();
			}
		}

        /// <summary>
        /// Gets the model of the directory selected in the tree view.
        /// </summary>
        /// <returns>The selected directory, or null if nothing is selected.</returns>
		internal DirectoryModel GetCurrentDirectory()
		{
			try
			{
				// The "as" cast yields null for any selected value that is not a
				// DirectoryTreeItemViewModel, which is treated as no selection.
				DirectoryTreeItemViewModel selectedItem = this.directoryTree.treeView.SelectedValue as DirectoryTreeItemViewModel;
				if (selectedItem == null)
				{
					return null;
				}
				return selectedItem.GetModel();
			}
			catch (Exception e)
			{
			    // Errors are reported as null, so BuildCurrentList handles them like an empty
			    // selection.
			    FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Error(e, "GetCurrentDirectory() threw an exception");
				return null;
			}
		}

		internal void RestoreSelectedList(bool selectDirectory)
		{
			if (this.directoryTree != null)
			{
			    // The setting is read before dispatching, so the delegate uses the value current
			    // at call time.
			    IDopUri uriToRestore = Settings.Default.LastBrowsedPath;
				// The delegate always focuses the tree and expands the first root, even with no
				// stored URI, so the tree needs at least one root.
				this.dispatcherHelper.DispatchAsync(delegate
				{
					if (uriToRestore != null)
					{
						this.RestoreSelectedPath(uriToRestore, selectDirectory);
					}
					this.directoryTree.treeView.Focus();
					((PluginViewModel)this.directoryTree.DataContext).TreeViewModel.Root[0].IsExpanded = true;
				}, System.Windows.Threading.DispatcherPriority.Normal, true);
			}
		}

		private void Init()
		{
			// Guards against building the tree and subscribing the handlers twice.
			if (directoryTree == null)
            {
                PluginViewModel pluginViewModel = new PluginViewModel(pluginManager, applicationPaths, dopProductDescription);
                directoryTree = new DirectoryTree { DataContext = pluginViewModel };

                directoryTree.treeView.SelectedItemChanged += this.OnTreeViewSelectedItemChanged;
                ((PluginViewModel)directoryTree.treeView.DataContext).TreeViewModel.PropertyChanged += this.OnPropertyChanged;
            }
		}

	    /// <summary>
	    /// TreePath segments may be separated by either slash.
	    /// </summary>
	    private static readonly char[] TreePathSplitChars = new[] { '/', '\\' };

		private void RestoreSelectedPath([NotNull] IDopUri uri, bool selectDirectory)
		{
			try
			{
				string windowsPath = uri.ToWindowsPath();
				FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Debug("Trying to restore {0}", new object[] { windowsPath });
				string path = string.Empty;
				DirectoryTreeItemViewModel restoredItem = null;
				string queryValue = uri.GetQueryValue("TreePath");
				PluginViewModel pluginViewModel = (PluginViewModel)this.directoryTree.DataContext;
				// The tree is walked node by node only for local URIs that carry a non-empty
				// TreePath; otherwise the whole Windows path is used.
				if (!string.IsNullOrEmpty(queryValue) && uri.IsLocal)
				{
					FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Debug("Restore directory with tree path: {0}", new object[] { queryValue });
					// Double backslashes are protected from splitting. For example,
					// "Network/\\srv/share" becomes "Network/|srv/share", splits into three parts,
					// and "|srv" is turned back into "\\srv".
					IEnumerable<string> nodes = from x in queryValue.Replace("\\\\", "|").Split(TreePathSplitChars)
					select x.Replace("|", "\\\\");
					DirectoryTreeItemViewModel[] candidates = pluginViewModel.TreeViewModel.Root.ToArray<DirectoryTreeItemViewModel>();
					foreach (string node in nodes)
					{
						// Node names are matched case-insensitively among the children of the
						// previous match, or among the roots for the first node.
						DirectoryTreeItemViewModel[] matches = candidates.Where(x => string.Equals(x.Name, node, StringComparison.InvariantCultureIgnoreCase)).ToArray();
						// When several siblings share a name, the one whose FullPath is a prefix
						// of the Windows path wins. If more than one qualifies, SingleOrDefault
						// throws, and the catch below logs a warning.
						DirectoryTreeItemViewModel match = matches.Length == 1
							? matches[0]
							: matches.SingleOrDefault(x => !string.IsNullOrEmpty(x.FullPath) && windowsPath.StartsWith(x.FullPath, StringComparison.InvariantCultureIgnoreCase));
						if (match != null)
						{
							restoredItem = match;
							// Children are loaded so the next node can be matched against them.
							restoredItem.LoadChildren(false);
							candidates = restoredItem.Children.OfType<DirectoryTreeItemViewModel>().ToArray();
							// Every matched node except the last is expanded; the last one is left
							// for selection.
							if (node != nodes.Last())
							{
								restoredItem.IsExpanded = true;
							}
						}
						else
						{
							// At the first node that does not match, the walk stops and the full
							// Windows path is used instead.
							path = windowsPath;
							break;
						}
					}
				}
				else
				{
					path = windowsPath;
				}
				// If the path exists on disk, selection tracking is switched on and the tree
				// expands directly to the URI.
				if (!string.IsNullOrEmpty(path) && DirectoryHelper.Instance.Exists(path))
				{
					pluginViewModel.TrackSelection = true;
					pluginViewModel.TreeViewModel.ExpandToDirectory(uri, selectDirectory);
				}
				else
				{
					// Otherwise the deepest matched node is selected, or the first root when
					// nothing matched.
					if (restoredItem == null)
					{
						restoredItem = pluginViewModel.TreeViewModel.Root[0];
					}
					if (selectDirectory)
					{
						restoredItem.IsSelected = true;
						restoredItem.IsFocused = true;
					}
				}
				
			}
			catch (Exception e)
			{
				FSImportPluginLogExtension.FSImportPlugin(Log.Helper).Warn(e, "Unable to restore startUpPath: {0}", new object[] { uri });
			}
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only SelectedItemName changes from a DirectoryTreeViewModel are forwarded, as
			// renames.
			if ("SelectedItemName" == e.PropertyName && sender is DirectoryTreeViewModel)
			{
				plugin.RaisePluginListRenamed(((DirectoryTreeViewModel)sender).SelectedItemName);
			}
		}

		private void OnTreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// A null new value, as after a deselection, and an unchanged value raise nothing.
			if (e.NewValue != null && e.NewValue != e.OldValue)
			{
				DirectoryTreeItemViewModel directoryTreeItemViewModel = e.NewValue as DirectoryTreeItemViewModel;
				// Selection changes under a parent that is still sorting are ignored, so
				// reordering children does not report a list change.
				if (directoryTreeItemViewModel != null && directoryTreeItemViewModel.Parent != null && directoryTreeItemViewModel.Parent.IsSorting)
				{
					return;
				}
				plugin.RaisePluginListChanged();
			}
		}
	}
}
