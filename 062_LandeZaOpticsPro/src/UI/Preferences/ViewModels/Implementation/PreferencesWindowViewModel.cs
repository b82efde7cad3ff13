/*
 * Acts as the root of the preferences window. It holds the general panel, the film strip tab and
 * the performances tab, and exposes Save and Cancel commands. Save passes through to the three
 * children, each of which saves its own settings objects, while Cancel does no work. Cleanup
 * reaches down to the same three children before the base cleanup.
 */
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using System.Windows.Input;
using Solvanex.Mvvm.Commands;
using System;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Implementation
{
    public class PreferencesWindowViewModel : PreferencesViewModel, IPreferencesWindowViewModel
    {
        private readonly IPreferencesPanelViewModel preferencesPanel;
        private readonly IFilmStripPrefsTabViewModel filmStripPrefsTab;
        private readonly IProcessPrefsTabViewModel processPrefsTab;
        private readonly IPerformancesTabViewModel performancesTab;
        private readonly ICommand saveCommand;
        private readonly ICommand cancelCommand;

        /// <summary>
        /// Each injected child is rejected if null before any field is assigned.
        /// </summary>
        public PreferencesWindowViewModel(IPreferencesPanelViewModel preferencesPanel,
                                          IFilmStripPrefsTabViewModel filmStripPrefsTab, IPerformancesTabViewModel performancesTab)
        {
            if (preferencesPanel == null)
            {
                throw new ArgumentNullException("preferencesPanel");
            }
            if (filmStripPrefsTab == null)
            {
                throw new ArgumentNullException("filmStripPrefsTab");
            }

            if (performancesTab == null)
            {
                throw new ArgumentNullException("performancesTab");
            }

            this.preferencesPanel = preferencesPanel;
            this.filmStripPrefsTab = filmStripPrefsTab;
            this.performancesTab = performancesTab;

            // Both can-execute delegates return true, so the Save and Cancel commands are always
            // enabled.
            saveCommand = new RelayCommand((o) => Save(), (o) => CanSave());
            cancelCommand = new RelayCommand((o) => Cancel(), (o) => CanCancel());
        }

        public IPreferencesPanelViewModel PreferencesPanel
        {
            get
            {
                return preferencesPanel;
            }
        }

        public IFilmStripPrefsTabViewModel FilmStripPrefsTab
        {
            get
            {
                return filmStripPrefsTab;
            }
        }

        public IPerformancesTabViewModel PerformancesTab
        {
            get
            {
                return performancesTab;
            }
        }

        public ICommand SaveCommand
        {
            get 
            {
                return saveCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand;
            }
        }




        public bool CanSave()
        {
            return true;
        }

        /// <summary>
        /// The order is panel, film strip, then performances; an exception in one child's Save
        /// skips the children after it.
        /// </summary>
        public override void Save()
        {
            PreferencesPanel.Save();
            FilmStripPrefsTab.Save();
            PerformancesTab.Save();
        }

        public bool CanCancel()
        {
            return true;
        }

        public void Cancel()
        {
            //Nothing to do
        }


        public override void Cleanup()
        {
            // Children are cast to ViewModelBase for the base Cleanup helper and cleaned up before
            // base.Cleanup runs.
            Cleanup((PreferencesPanel as ViewModelBase));
            Cleanup((FilmStripPrefsTab as ViewModelBase));
            Cleanup((PerformancesTab as ViewModelBase));
            base.Cleanup();
        }
    }
}
