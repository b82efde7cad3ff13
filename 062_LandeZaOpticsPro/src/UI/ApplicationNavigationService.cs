/*
 * Tracks which navigation tab is current and raises ApplicationNavigationTabChanged when it
 * changes. SelectPreviousTab and SelectNextTab step cyclically through the fixed Tabs order. Both
 * go through SelectTab, so the event fires only on an actual change.
 */
namespace LandeZa.OpticsPro.UI {
    using LandeZa.OpticsPro.Interfaces;
    using Solvanex.Analytics.Attributes;
    using PelveNex.Extensibility;
    using System.ComponentModel.Composition;

    /// <summary>
    /// Manages informations about custom application navigation tabs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [AnalyticsObject]
    internal class ApplicationNavigationService : IApplicationNavigationService {
        public event ApplicationNavigationTabChangedHandler ApplicationNavigationTabChanged;

        /// <summary>
        /// Order used for cycling. With two entries, previous and next both land on the other tab.
        /// </summary>
        private static readonly ApplicationNavigationTab[] Tabs = { ApplicationNavigationTab.Import, ApplicationNavigationTab.Customize };

        private ApplicationNavigationTab currentTab;

        public ApplicationNavigationTab CurrentTab { get { return currentTab; } }

        public void SelectTab(ApplicationNavigationTab tabId) {
            // Selecting the tab that is already current raises no event.
            if (currentTab == tabId)
                return;
            
            currentTab = tabId;
            RaiseApplicationNavigationTabChanged(tabId);
        }

        public void SelectPreviousTab() {
            int index = System.Array.IndexOf(Tabs, CurrentTab);
            // Adding Tabs.Length before subtracting keeps the value non-negative, so from index 0
            // this gives (0 + 2 - 1) % 2 = 1. If the current tab is not in Tabs, IndexOf returns
            // -1 and this yields 0.
            index = (index + Tabs.Length - 1) % Tabs.Length;
            SelectTab(Tabs[index]);
        }

        public void SelectNextTab() {
            int index = System.Array.IndexOf(Tabs, CurrentTab);
            index = (index + 1) % Tabs.Length;
            SelectTab(Tabs[index]);
        }

        private void RaiseApplicationNavigationTabChanged(ApplicationNavigationTab newTab) {
            // Copying to a local means a handler removed between the null check and the call
            // cannot leave a null delegate to invoke.
            ApplicationNavigationTabChangedHandler handler = ApplicationNavigationTabChanged;
            if (handler != null) {
                handler(newTab);
            }
        }
    }
}
