/*
 * Exposes a file-system directory tree as an import source. It turns the directory selected in its
 * UI, or a given URI, into a list through the injected factory, and it records each list it builds
 * in an import history. That history lives in a dictionary keyed by list URI. It is loaded from
 * user settings on construction, pruned of lists the factory no longer finds whenever it is read,
 * and written back as its five newest entries after each addition. The UI object is created lazily
 * by PluginUIObject, and BuildCurrentList reads the ui field directly, so PluginUIObject must have
 * been accessed first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.DataModel;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Properties;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Helpers;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Plugin
{
	[ExportModuleType("FileSystemPlugin", typeof(IImportPlugin))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class Plugin : IImportPlugin, ISharedModule
	{
		internal static string PluginName = "FileSystemImportPlugin";

		private readonly IDopListFactory dopListFactory;
		private readonly PelveNex.Interfaces.IDispatcherHelper dispatcherHelper;

		/// <summary>
		/// Holds one entry per list URI. Rebuilding a list whose URI is already present replaces
		/// that entry and its timestamp instead of adding a second one.
		/// </summary>
		private readonly Dictionary<IDopUri, ImportHistoryItem> historyMap = new Dictionary<IDopUri, ImportHistoryItem>();
		private ImageSource toolbarIcon;
		private PluginUI ui;

		#region Constructors

		/// <summary>
		/// MEF uses this constructor and supplies the shared DispatcherHelper instance. The
		/// internal overload accepts any other helper.
		/// </summary>
		[ImportingConstructor]
		public Plugin(IDopListFactory dopListFactory)
			: this(dopListFactory, PelveNex.Helpers.DispatcherHelper.Instance)
		{
		}

		internal Plugin(IDopListFactory dopListFactory, PelveNex.Interfaces.IDispatcherHelper dispatcherHelper)
		{
			if (dopListFactory == null)
			{
				throw new ArgumentNullException("dopListFactory");
			}
			if (dispatcherHelper == null)
			{
				throw new ArgumentNullException("dispatcherHelper");
			}
			this.dopListFactory = dopListFactory;
			this.dispatcherHelper = dispatcherHelper;
			Description = new DopFolderListDescription();
			// History is restored here, so it is populated before any UI object exists.
			RestoreHistory();
		}

		#endregion Constructors

		#region Events

		public event PluginListChangedHandler PluginListChanged;

		#endregion Events

		#region Public Properties

		public IDopListDescription Description { get; private set; }

		public IEnumerable<ImportHistoryItem> History
		{
			get
			{
				// Each read drops entries whose lists the factory reports as missing, so callers
				// never see them. SaveHistory reads this property, so every save prunes as well.
				CleanHistory();
				return historyMap.Values;
			}
		}

		public ImageSource Icon
		{
			get
			{
				return Description.Icon;
			}
		}

		public ImageSource ToolbarIcon
		{
			get
			{
				// The bitmap is built from the pack resource on first access and cached in
				// toolbarIcon afterwards.
				return toolbarIcon ?? (toolbarIcon = new BitmapImage(BuildResourceUri("filesystem_tool.png")));
			}
		}

		public string Name
		{
			get { return PluginName; }
		}

		public uint Order { get { return 10; } }

		public PluginUI PluginUIObject
		{
			get
			{
				// If the UI constructor throws, the error is logged and null is returned. Because
				// ui stays null, the next access tries again.
				if (ui == null)
				{
					try
					{
						ui = new PluginUI(this, dispatcherHelper);
					}
					catch (Exception ex)
					{
						Log.Helper.FSImportPlugin().Error(ex, () => "Selecting directory stored in user settings threw an exception");
					}
				}
				return ui;
			}
		}

		public string DisplayName
		{
			get
			{
				return Properties.Resources.DisplayName;
			}
		}

		#endregion Public Properties

		#region Public Methods

		public IDopUri BuildUri(string source)
		{
			return BuildDopUri("dopdirectorylist", source);
		}

		public IDopList BuildCurrentList()
		{
			Log.Helper.FSImportPlugin().Trace(() => "Build current dop list");
			var current = ui.GetCurrentDirectory();
			if (current == null)
			{
				Log.Helper.FSImportPlugin().Error(() => "Building current dop list failed - current directory model is null");
				return null;
			}
			try
			{
				IDopUri listUri;

				// Special entries map to a "dopmemorylist" URI keyed by their label. MyComputer
				// has no path of its own, so it falls back to the desktop folder. Every other
				// entry uses its full path under the "dopdirectorylist" scheme through BuildUri.
				if (current.EntryType == DirectoryModel.DirectoryType.Special)
				{
					listUri = BuildDopUri("dopmemorylist", current.Label);
				}
				else if (current.EntryType == DirectoryModel.DirectoryType.MyComputer)
				{
					listUri = BuildUri(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
				}
				else
				{
					listUri = BuildUri(current.FullPath);
				}
				// When the factory returns null, that null goes back to the caller and history is
				// left unchanged.
				var list = dopListFactory.CreateDopList(listUri, Description);
				if (list != null)
				{
					AddToHistory(list);
				}
				return list;
			}
			catch (Exception e)
			{
				Log.Helper.FSImportPlugin().Error(e, () => "Building current dop list failed - an exception was thrown");
				return null;
			}
		}

		public IDopList BuildListFromUri(IDopUri uri)
		{
			// Remembers the URI text as is so the tree can reselect it on the next start; shell
			// special folders ("::{...}") are not file system paths and must not be resolved.
			Settings.Default.CurrentPath = uri.ToString();
			var list = dopListFactory.CreateDopList(uri, Description);
			if (list != null)
			{
				AddToHistory(list);
			}
			// SaveHistory runs even when the factory returned null, so the pruned history is still
			// written to settings.
			SaveHistory();
			return list;
		}

		public void RestoreSelectedList()
		{
			PluginUIObject.RestoreSelectedList();
		}

		public void ClearSelection()
		{
			PluginUIObject.ClearSelection();
		}

		public void AddToHistory(IDopList list)
		{
			if (list == null)
			{
				throw new ArgumentNullException("list");
			}
			// The UTC timestamp is what SaveHistory sorts on to choose which entries are kept.
			historyMap[list.DopListUri] = new ImportHistoryItem(this, list.DopListUri, list.Name, DateTime.UtcNow);
			SaveHistory();
		}

		public void Dispose()
		{
			// Settings.Default.Save is called only here. CurrentPath and History changes made
			// earlier are kept in memory until then.
			Settings.Default.Save();
		}

		#endregion Public Methods

		#region Private Methods

		internal void RaisePluginListChanged()
		{
			if (PluginListChanged != null)
			{
				PluginListChanged(this, new PluginListChangedEventArgs(this));
			}
		}

		internal void RaisePluginListRenamed(string newListName)
		{
			if (PluginListChanged != null)
			{
				PluginListChanged(this, new PluginListChangedEventArgs(this, ListChangeAction.RenameList, newListName));
			}
		}

		internal static System.Uri BuildResourceUri(string resource)
		{
			return new System.Uri(string.Format("pack://application:,,,/FileSystemImportPlugin;component/Resources/{0}", resource));
		}

		private DopUri BuildDopUri(string scheme, string path)
		{
			return new DopUri(scheme, path);
		}

		private void SaveHistory()
		{
			// Example: with seven live entries, only the five with the newest timestamps are
			// stored in settings. The in-memory map still holds all seven until the next restore.
			Settings.Default.History = (from h in History
										orderby h.Timestamp descending
										select h.ToSetting()).Take(5).ToArray();
		}

		private void RestoreHistory()
		{
			if (Settings.Default.History == null)
			{
				return;
			}
			foreach (var serializedHistoryItem in Settings.Default.History)
			{
				var hitem = ImportHistoryItem.FromSetting(this, serializedHistoryItem);
				// If the stored settings contain duplicate URIs, they collapse into one entry, and
				// the later item wins.
				historyMap[hitem.Uri] = hitem;
			}
		}

		private void CleanHistory()
		{
			// ToList snapshots the matching keys first, because removing from the dictionary while
			// enumerating Keys would throw InvalidOperationException.
			historyMap.Keys.Where(uri => !dopListFactory.DopListExists(uri)).ToList().ForEach(uri => historyMap.Remove(uri));
		}

		#endregion Private Methods
	}
}
