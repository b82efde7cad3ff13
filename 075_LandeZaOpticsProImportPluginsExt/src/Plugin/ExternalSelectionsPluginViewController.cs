/*
 * Connects the plugin to its WPF list view and view model. It creates the view bound to the view
 * model and forwards each view-model selection change twice: first to the plugin's
 * RaisePluginListChanged, then to its own ExternalSelectionChanged subscribers. It also clears the
 * selection and restores it from the last-browsed setting. Dispose removes only the view-model
 * subscription.
 */
using System;
using System.Linq;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Interfaces;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Properties;
using LandeZa.OpticsPro.ImportPlugins.ExternalSelections.UI;
using LandeZa.OpticsPro.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.ImportPlugins.ExternalSelections.Plugin
{
    internal class ExternalSelectionsPluginViewController : IDisposable
    {
        private readonly IExternalSelectionsImportPlugin externalSelectionsPlugin;
        private readonly IExternalSelectionsListViewModel externalSelectionsListViewModel;
        private readonly ExternalSelectionsListView externalSelectionsListView;

        public ExternalSelectionsPluginViewController([NotNull] IExternalSelectionsImportPlugin externalSelectionsPlugin, [NotNull] IExternalSelectionsListViewModel externalSelectionsListViewModel)
        {
            this.externalSelectionsPlugin = externalSelectionsPlugin;
            this.externalSelectionsListViewModel = externalSelectionsListViewModel;
            // Must be undone in Dispose; otherwise the view model keeps this controller alive and
            // keeps forwarding changes.
            this.externalSelectionsListViewModel.ExternalSelectionChanged += this.OnExternalSelectionChanged;

            this.externalSelectionsListView = new ExternalSelectionsListView { DataContext = this.externalSelectionsListViewModel };
        }

        internal event Action<IDopList> ExternalSelectionChanged;

        public bool IsSelected
        {
            get
            {
                return this.externalSelectionsListView.ExternalSelectionsListBox.SelectedItem != null;
            }
        }

        public ExternalSelectionsListView PluginNavigator
        {
            get
            {
                return this.externalSelectionsListView;
            }
        }
        /// <summary>
        /// Disposes the controller
        /// </summary>
        public void Dispose()
        {
            this.externalSelectionsListViewModel.ExternalSelectionChanged -= this.OnExternalSelectionChanged;
        }

        internal void ClearSelection()
        {
            this.externalSelectionsListViewModel.SelectedExternalSelection = null;
        }

        internal void RestoreSelectedList()
        {
            // Matches on list URI against the saved setting; no match yields null and clears the
            // selection, and more than one match makes SingleOrDefault throw.
            this.externalSelectionsListViewModel.SelectedExternalSelection =
                this.externalSelectionsListViewModel.ExternalSelections.SingleOrDefault(
                    p => p.DopList.DopListUri.Equals(Settings.Default.LastBrowsedExternalSelection));
        }

        private void OnExternalSelectionChanged(IExternalSelection list)
        {
            // The plugin is updated first; the plugin also subscribes to ExternalSelectionChanged,
            // so its AddToHistory runs again for the same URI and replaces the entry just written.
            this.externalSelectionsPlugin.RaisePluginListChanged(list);
            this.RaiseProjectChanged(list);
        }

        private void RaiseProjectChanged(IExternalSelection list)
        {
            var handler = this.ExternalSelectionChanged;

            if (handler != null)
            {
                handler(list);
            }
        }
    }
}
