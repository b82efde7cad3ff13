/*
 * View model for the Import tab, shared as a single instance. It exposes the visible import
 * plugins, plus a tab width that collapses to zero when the tab is hidden. The plugin list is
 * built from the manager on first access, keeping only visible plugins. PluginVisibilityChanged
 * events then add or remove entries on the dispatcher thread. IsVisible saves and restores the
 * width and raises the width properties together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using Solvanex.Mvvm;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.ImportPlugin;
using LandeZa.OpticsPro.UI.ImportTab;

using PelveNex.Extensibility.Attributes;
using PelveNex.Interfaces;
using PelveNex.ViewModel;
using System.Windows.Threading;
using PelveNex.Helpers;
using PostSharp.Patterns.Contracts;
using PelveNex.Extensions;

namespace LandeZa.OpticsPro.UI.ImportTab
{
	[ExportModuleType]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class ImportTabViewModel : ViewModelBase, IImportTabViewModel
	{
		#region Constants

		private const double DefaultTabMinWidth = 270;

		#endregion



		#region Fields

		private readonly IImportPluginsManager importPluginsManager;
		private readonly IDispatcherHelper dispatcherHelper;
		/// <summary>
		/// Lazy creation delays reading the manager's plugins until Plugins or a visibility change
		/// is first used.
		/// </summary>
		private readonly Lazy<ObservableCollection<IImportPlugin>> plugins;

		/// <summary>
		/// This is the width restored on show. It starts at 300 and is replaced by the width in use
		/// at each hide.
		/// </summary>
		private double lastTabWidth = 300;
		private bool isVisible;

		#endregion



		#region Life

		[ImportingConstructor]
		public ImportTabViewModel(IImportPluginsManager importPluginsManager)
			: this(importPluginsManager, DispatcherHelper.Instance)
		{
		}

		internal ImportTabViewModel([NotNull]IImportPluginsManager importPluginsManager, [NotNull]IDispatcherHelper dispatcherHelper)
		{
			this.importPluginsManager = importPluginsManager;
			this.dispatcherHelper = dispatcherHelper;
			this.plugins = new Lazy<ObservableCollection<IImportPlugin>>(
				() =>
				{
					return
						new ObservableCollection<IImportPlugin>(
							this.importPluginsManager.ImportPlugins.Where(x => x.IsVisible));
				});

			IsVisible = true;
			TabWidth = lastTabWidth;

			RegisterEvents();
		}

		#endregion



		#region Properties

		public ObservableCollection<IImportPlugin> Plugins
		{
			get { return this.plugins.Value; }
		}

		public double TabWidth { get; set; }

		/// <summary>
		/// This gives 270 while visible and 0 while hidden, so a hidden tab can shrink fully.
		/// </summary>
		public double TabMinWidth
		{
			get
			{
				if (!IsVisible)
				{
					return 0.0;
				}

				return DefaultTabMinWidth;
			}
		}

		public bool IsVisible
		{
			get { return this.isVisible; }
			set
			{
				this.isVisible = value;

				// Save Size
				if (value)
				{
					TabWidth = lastTabWidth;
				}
				else
				{
					lastTabWidth = TabWidth;
					TabWidth = 0.0;
				}

				// Don't forget to notify
				RaisePropertyChanged(() => IsVisible);
				RaisePropertyChanged(() => TabWidth);
				RaisePropertyChanged(() => TabMinWidth);
			}
		}

		#endregion



		#region Methods

		public override void Cleanup()
		{
			base.Cleanup();

			UnregisterEvents();
		}

		private void RegisterEvents()
		{
			this.importPluginsManager.PluginVisibilityChanged += OnPluginVisibilityChanged;
		}

		private void UnregisterEvents()
		{
			this.importPluginsManager.PluginVisibilityChanged -= OnPluginVisibilityChanged;
		}

		#endregion

		private void OnPluginVisibilityChanged(IImportPlugin importPlugin)
		{
			// The Contains check keeps a plugin that becomes visible again from being listed
			// twice. Removing a plugin that is not in the list has no effect.
			if (importPlugin.IsVisible && !this.plugins.Value.Contains(importPlugin))
			{
				// Changes are marshalled synchronously to the dispatcher because the bound
				// ObservableCollection must change on its owner thread, and the event may come
				// from another thread.
				this.dispatcherHelper.DispatchSync(() => { this.plugins.Value.Add(importPlugin); }, DispatcherPriority.Normal);
			}
			else if (!importPlugin.IsVisible)
			{
				this.dispatcherHelper.DispatchSync(() => { this.plugins.Value.Remove(importPlugin); }, DispatcherPriority.Normal);
			}

			RaisePropertyChanged(() => Plugins);
		}
	}
}
