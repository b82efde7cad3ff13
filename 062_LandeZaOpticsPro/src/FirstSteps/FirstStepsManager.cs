/*
 * Shows a single first-steps assistant window for the current navigation tab and remembers, per
 * tab, whether the user wants to see it again. InitService takes the navigation service,
 * subscribes to its tab-change event and builds one item for each of three tabs, reading their
 * ShowAgain flags from a bit mask in settings. Each tab change then calls ShowItem, which shows
 * the shared window for that tab or hides it. CloseWindow and ResetAllTopicsShowAgain write the
 * flags back into the same mask. dictItems and navService are null until InitService runs, so the
 * other methods need InitService to have run first.
 */
using LandeZa.OpticsPro.Properties;
using System.Collections.Generic;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using System.Reflection;
using System.ComponentModel.Composition;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Aspects;

namespace LandeZa.OpticsPro.FirstSteps
{
    using Services = PelveNex.Extensibility.Services;
    [Export(typeof(IService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ExportModuleType]
    public class FirstStepsManager : IService
    {
        #region Static instances

        /// <summary>
        /// One shared item built from an empty string and exposed through FirstStepUndef; being
        /// static, every manager instance sees the same object.
        /// </summary>
        private static FirstStepItem firstStepUndef = new FirstStepItem(string.Empty);
        public static FirstStepItem FirstStepUndef
        {
            get { return firstStepUndef; }
        }

        #endregion

        #region Members

        /// <summary>
        /// Stays null until PopulateFirstStepsItems fills it; each entry holds the ShowAgain flag
        /// that SaveAllTopics and LoadTopics map to one bit.
        /// </summary>
        private Dictionary<ApplicationNavigationTab, FirstStepItem> dictItems = null;
        private IApplicationNavigationService navService;

        /// <summary>
        /// Created on the first ShowItem that gets past its checks and reused after that;
        /// CloseWindow only hides it, so a later ShowItem can show it again.
        /// </summary>
        private FirstStepsWindow win = null;

        #endregion

        #region Properties

        /// <summary>
        /// The setter saves settings at once, so enabling or disabling persists even if the
        /// application stops before a later save.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return Properties.Settings.Default.FirstStepAssistantEnable;
            }
            set
            {
                Properties.Settings.Default.FirstStepAssistantEnable = value;
                Properties.Settings.Default.Save();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Saves the flags first so a topic's ShowAgain choice is kept even when no window was ever
        /// shown, then hides the assistant and returns focus to its owner or to the application
        /// main window.
        /// </summary>
        public void CloseWindow()
        {
            SaveAllTopics();

            Window main = null;

            if (win != null)
            {
                main = win.Owner;
                win.Hide();
            }

            if (main == null)
            {
                main = Application.Current.MainWindow;
            }

            if (main != null)
            {
                // dirty check to see if we are disposed. As no way to know it... :-(
                FieldInfo info = typeof(Window).GetField("_isClosing", BindingFlags.NonPublic | BindingFlags.Instance);
                // Stays null if the private field is not found, and in that case the main window
                // is left untouched.
                bool? isClosing = null;
                if (info != null)
                    isClosing = (bool)info.GetValue(main);

                // Restores and activates only a window known not to be closing; for example, a
                // minimized main window returns to Normal before it is activated.
                if (isClosing.HasValue && !isClosing.Value)
                {
                    if (main.WindowState == WindowState.Minimized)
                    {
                        main.WindowState = WindowState.Normal;
                    }

                    main.BringIntoView();
                    main.Activate();
                }

            }
        }

        /// <summary>
        /// Does nothing before the items exist; otherwise it marks every topic to be shown again
        /// and persists that mask.
        /// </summary>
        public void ResetAllTopicsShowAgain()
        {
            if (dictItems == null)
                return;

            foreach (FirstStepItem item in dictItems.Values)
            {
                item.ShowAgain = true;
            }

            SaveAllTopics();
        }

        /// <summary>
        /// Uses the navigation service's current tab, so InitService must have set navService.
        /// </summary>
        public void ShowCurrent()
        {
            ShowItem(navService.CurrentTab);
        }

        public void ShowItem(ApplicationNavigationTab tab)
        {
            this.ShowItem(tab, false);
        }

        /// <summary>
        /// When the manager is disabled, or the topic is marked not to show again, nothing is shown
        /// unless forceDisplay is true. In the second case the open window is also closed, so
        /// moving to such a tab hides the previous tab's tip.
        /// </summary>
        public void ShowItem(ApplicationNavigationTab tab, bool forceDisplay)
        {
            if (!this.Enabled && !forceDisplay)
                return;

            FirstStepItem item = this.FindItem(tab);

            if (item == null)
                return;

            if (!item.ShowAgain && !forceDisplay)
            {
                this.CloseWindow();
                return;
            }

            // Returns silently while the main window is missing or not yet loaded, because the
            // assistant window needs a loaded owner.
            Window mainWindow = Application.Current.MainWindow;
            if (mainWindow == null || !mainWindow.IsLoaded)       // impossible to order the plugins in the constructor list, i choose to check if the mainwindow is loaded...
                return;

            if (win == null)
            {
                win = this.CreateEmptyWindow();

                win.Owner = mainWindow;
            }

            // BeginInit and EndInit bracket the Item change so the window applies its new content
            // as one update.
            win.BeginInit();
            win.Item = item;
            win.Show();
            win.EndInit();

            win.BringIntoView();
            win.Activate();
        }
        #endregion

        #region Protected Methods

        private FirstStepsWindow CreateEmptyWindow()
        {
            return new FirstStepsWindow();
        }

        private FirstStepItem FindItem(ApplicationNavigationTab tab)
        {
            FirstStepItem itemFound = null;

            // Tabs other than Import, Customize and Process have no item and yield null, which
            // makes ShowItem return without showing anything.
            if (!dictItems.TryGetValue(tab, out itemFound))
            {
                return null;
            }

            return itemFound;
        }

        /// <summary>
        /// Packs each topic's ShowAgain into the bit at the tab's enum value. For a tab whose value
        /// is 2 the bit is 1 &lt;&lt; 2 = 4, and it is set only when ShowAgain is true. An error on
        /// one pair is swallowed, so the remaining pairs are still saved.
        /// </summary>
        private void SaveAllTopics()
        {
            int vals = 0;
            int valtab;
            foreach (KeyValuePair<ApplicationNavigationTab, FirstStepItem> pair in this.dictItems)
            {
                try
                {
                    valtab = 1 << (((int)pair.Key));
                    vals |= pair.Value.ShowAgain ? valtab : 0;
                }
                catch
                {
                }
            }

            Properties.Settings.Default.FirstStepAssistantEnableTopics = vals;
            Properties.Settings.Default.Save();
        }

        #endregion

        #region Command Events

        private void ApplicationNavigationTabChanged(ApplicationNavigationTab newTab)
        {
            ShowItem(newTab);
        }

        #endregion

        #region load first step items

        /// <summary>
        /// Populates the list of FirstStepsItems with one item per ApplicationNavigationTab supported
        /// </summary>
        private void PopulateFirstStepsItems()
        {
            if (this.dictItems == null)
            {
                dictItems = new Dictionary<ApplicationNavigationTab, FirstStepItem>();

                dictItems.Add(ApplicationNavigationTab.Import, new FirstStepItem("ImportTab.rtf"));
                dictItems.Add(ApplicationNavigationTab.Customize, new FirstStepItem("SelectTab.rtf"));
                dictItems.Add(ApplicationNavigationTab.Process, new FirstStepItem("ProcessTab.rtf"));

                LoadTopics();
            }
        }

        private void LoadTopics()
        {
            // Inverse of SaveAllTopics: a cleared bit means the topic is not shown again, so a
            // stored mask of 0 leaves every topic with ShowAgain false.
            int vals = Properties.Settings.Default.FirstStepAssistantEnableTopics;
            foreach (KeyValuePair<ApplicationNavigationTab, FirstStepItem> pair in this.dictItems)
            {
                try
                {
                    int valtab = 1 << (((int)pair.Key));
                    pair.Value.ShowAgain = ((vals & valtab) == 0) ? false : true;
                }
                catch
                {
                }
            }
        }

        #endregion

        #region IService Members

        /// <summary>
        /// Subscribes before populating the items; the handler calls ShowItem, which needs
        /// dictItems.
        /// </summary>
        public void InitService()
        {
            navService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationNavigationService>(null);
            navService.ApplicationNavigationTabChanged += new ApplicationNavigationTabChangedHandler(ApplicationNavigationTabChanged);

            PopulateFirstStepsItems();
        }

        /// <summary>
        /// Always lets the service close.
        /// </summary>
        public bool CanCloseService()
        {
            return true;
        }

        public void CloseService()
        {
        }

        #endregion
    }
}
