/*
 * Hosts the directory tree control and connects it to Plugin. It builds the tree once with a
 * PluginViewModel as its data context. Selection changes and renames of the selected item are
 * passed back to Plugin as list-changed events. Plugin reads the selected directory model from
 * here when it builds a list. The last saved path is restored asynchronously on the dispatcher.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.UI;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using PelveNex.Logger.Extension;
using PelveNex.Interfaces;
using System.IO;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin
{
	internal class PluginUI
	{
		#region Attributes

		private readonly Plugin plugIn;
		private readonly IDispatcherHelper dispatcherHelper;

		private DirectoryTree directoryTree;

		#endregion Attributes

		#region Properties

		public Control PluginNavigator { get { return directoryTree; } }

		#endregion Properties

		#region Constructors

		public PluginUI(Plugin plugIn, IDispatcherHelper dispatcherHelper)
		{
			if (plugIn == null)
			{
				throw new ArgumentNullException("plugIn");
			}

			if (dispatcherHelper == null)
			{
				throw new ArgumentNullException("dispatcherHelper");
			}

			this.plugIn = plugIn;
			this.dispatcherHelper = dispatcherHelper;

			Init();
		}

		#endregion Constructors

		#region MEthods

		public void ClearSelection()
		{
			// The tree view selection and the view model selection are cleared separately. The
			// second part runs only when the control's DataContext is a PluginViewModel with a
			// TreeViewModel.
			var tvm = directoryTree.treeView.SelectedValue as DirectoryTreeItemViewModel;
			var ptvm = directoryTree.DataContext as PluginViewModel;
			if (tvm != null)
			{
				tvm.IsSelected = false;
			}
			if (ptvm != null && ptvm.TreeViewModel != null)
			{
				ptvm.TreeViewModel.SelectedItem = null;
				directoryTree.ClearLastSelectedItem();
			}
		}

		public DirectoryModel GetCurrentDirectory()
		{
			try
			{
				// Returns null when nothing is selected. Any exception is logged and also turns
				// into null, which makes BuildCurrentList log an error and return null.
				var treeViewItem = directoryTree.treeView.SelectedValue as DirectoryTreeItemViewModel;
				if (treeViewItem == null) return null;
				return treeViewItem.GetModel();
			}
			catch (Exception e)
			{
				Log.Helper.FSImportPlugin().Error(e, "GetCurrentDirectory() threw an exception");
				return null;
			}
		}

		public void RestoreSelectedList()
		{
			if (directoryTree != null)
			{
				// The path is read before dispatching, so the queued work uses the value current
				// at call time.
				var startUpPath = Settings.Default.CurrentPath;
				dispatcherHelper.DispatchAsync(() =>
				{
					if (startUpPath != null)
					{
						// Ordinary paths are restored only if the directory still exists. Entries
						// starting with "::" skip the Directory.Exists check and go straight to
						// expansion.
						if (!startUpPath.StartsWith("::"))
						{
							if (Directory.Exists(startUpPath))
							{
								RestoreSelectedPath(startUpPath);
							}
						}
						else
						{
							RestoreSelectedPath(startUpPath);
						}
					}
					// Focusing the tree and expanding its first root happen even when no path was
					// restored.
					directoryTree.treeView.Focus();
					((PluginViewModel)directoryTree.DataContext).TreeViewModel.Root[0].IsExpanded = true;
				}, DispatcherPriority.Normal, true);
			}
		}

		private void Init()
		{
			// Do not initialize twice
			if (directoryTree == null)
			{
				// The selection and rename handlers are wired once here. Later events from the
				// tree reach Plugin through them.
				var plugInViewModel = new PluginViewModel();
				directoryTree = new DirectoryTree() { DataContext = plugInViewModel };
				directoryTree.treeView.SelectedItemChanged += TreeViewSelectedItemChanged;
				((PluginViewModel)directoryTree.treeView.DataContext).TreeViewModel.PropertyChanged += PluginUI_PropertyChanged;
			}
		}

		private void RestoreSelectedPath(string startUpPath)
		{
			try
			{
				// A failure to build the model or to expand to it is logged as a warning, and
				// startup continues without a restored selection.
				var directoryModel = new DirectoryModel(startUpPath);
				((PluginViewModel)directoryTree.DataContext).TreeViewModel.ExpandToDirectory(directoryModel, true);
			}
			catch (Exception e)
			{
				Log.Helper.FSImportPlugin().Warn(e, "Unable to restore startUpPath: {0}", startUpPath);
			}
		}

		private void PluginUI_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only SelectedItemName changes raised by a DirectoryTreeViewModel are forwarded, as a
			// rename carrying the new name.
			if ("SelectedItemName" == e.PropertyName && sender is DirectoryTreeViewModel)
			{
				plugIn.RaisePluginListRenamed((sender as DirectoryTreeViewModel).SelectedItemName);
			}
		}

		private void TreeViewSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// Null selections and events where the value did not change are ignored. Selections
			// that occur while the parent item is re-sorting its children are also ignored, so
			// sorting alone never raises a list-changed event.
			if (e.NewValue != null && e.NewValue != e.OldValue)
			{
				var selectedItem = e.NewValue as DirectoryTreeItemViewModel;
				if (selectedItem != null && selectedItem.Parent != null && selectedItem.Parent.IsSorting)
				{
					return;
				}
				plugIn.RaisePluginListChanged();
			}
		}

		#endregion Methods
	}
}
