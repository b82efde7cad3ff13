/*
 * Shows a database directory search result in the search list, adding an availability warning icon
 * and tooltip on top of the shared file-system result view model. The icon is picked once at
 * construction from the availability known then. CanSelect refreshes availability through the
 * directory helper before it allows selection. Results the base considers equal still compare
 * unequal when their availability differs.
 */
using System;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database;
using LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel.Search;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.ViewModel
{
	internal class DatabaseDirectorySearchResultItemViewModel : FileSystemDirectorySearchResultItemViewModel<IDatabaseDirectorySearchResultItem>
	{
		private readonly IDirectoryHelper directoryHelper;

		private readonly ImageSource icon;

		/// <summary>
		/// One bitmap shared by every instance and loaded only when the first NotConnected item
		/// needs it.
		/// </summary>
		private static readonly Lazy<ImageSource> WarningIcon;

		public override ImageSource Icon
		{
			get
			{
				return icon;
			}
		}

		public override string IconTooltip
		{
			get
			{
				// Reads the current availability, so after a refresh in CanSelect the tooltip can
				// disagree with the icon fixed at construction.
				if (ResultItem.Availability != DatabaseDirectoryAvailability.NotConnected)
				{
					return null;
				}
				return Properties.Resources.SearchResultNotConnected;
			}
		}

		static DatabaseDirectorySearchResultItemViewModel()
		{
			WarningIcon = new Lazy<ImageSource>(LoadWarningIcon);
		}

		internal DatabaseDirectorySearchResultItemViewModel(IDatabaseDirectorySearchResultItem resultItem, IImportPluginsManager importPluginsManager, IImportPlugin fileSystemImportPlugin)
			: this(resultItem, importPluginsManager, fileSystemImportPlugin, DirectoryHelper.Instance)
		{
		}

		internal DatabaseDirectorySearchResultItemViewModel(IDatabaseDirectorySearchResultItem resultItem, IImportPluginsManager importPluginsManager, IImportPlugin fileSystemImportPlugin, [NotNull] IDirectoryHelper directoryHelper)
			: base(resultItem, importPluginsManager, fileSystemImportPlugin)
		{
			this.directoryHelper = directoryHelper;
			// Items that are not NotConnected get a null icon, so no icon is shown.
			icon = GetIcon(resultItem.Availability);
		}

		public override bool Equals(Solvanex.Search.Interfaces.ISearchResultItemViewModel other)
		{
			if (base.Equals(other))
			{
				// The cast runs only after base equality succeeds.
				return ResultItem.Availability == ((DatabaseDirectorySearchResultItemViewModel)other).ResultItem.Availability;
			}
			return false;
		}

		public override bool CanSelect()
		{
			// The refresh runs synchronously and cannot be cancelled, so selection depends on the
			// directory's state now, not at search time.
			ResultItem.UpdateAvailability(directoryHelper, CancellationToken.None);
			return ResultItem.Availability == DatabaseDirectoryAvailability.Available;
		}

		private static ImageSource LoadWarningIcon()
		{
			BitmapImage val = new BitmapImage(new Uri("pack://application:,,,/FileSystemImportPlugin;component/Resources/alert-icon.png"));
			// Freezing makes the shared bitmap read-only so any thread can use it.
			val.Freeze();
			return val;
		}

		private ImageSource GetIcon(DatabaseDirectoryAvailability availability)
		{
			if (availability == DatabaseDirectoryAvailability.NotConnected)
			{
				return WarningIcon.Value;
			}
			return null;
		}
	}
}
