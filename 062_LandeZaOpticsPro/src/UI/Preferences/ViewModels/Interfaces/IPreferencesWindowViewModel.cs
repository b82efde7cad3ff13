using PelveNex.Extensibility.Attributes;
using System.Windows.Input;
using LandeZa.OpticsPro.Services;
using PelveNex.Extensibility;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Patterns.Utilities;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// Root model of the preferences window. CanSave and CanCancel give the same answers as
    /// CanExecute on SaveCommand and CancelCommand, so code outside the command system can check
    /// them.
    /// </summary>
    public interface IPreferencesWindowViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets the Preferences panel view model.
        /// </summary>
        IPreferencesPanelViewModel PreferencesPanel { get; }

        /// <summary>
        /// Gets the filmstrip preference panel view model
        /// </summary>
        IFilmStripPrefsTabViewModel FilmStripPrefsTab { get; }

        /// <summary>
        /// Gets the Performances panel view model.
        /// </summary>
        IPerformancesTabViewModel PerformancesTab { get; }

        /// <summary>
        /// Gets the Save command.
        /// </summary>
        ICommand SaveCommand { get; }

        /// <summary>
        /// Gets the Cancel command.
        /// </summary>
        ICommand CancelCommand { get; }

        /// <summary>
        /// Return <see cref="ICommand.CanExecute(object)" /> From the SaveCommand.       
        /// </summary>
        bool CanSave();

        /// <summary>
        /// Return <see cref="ICommand.CanExecute(object)" /> From the CancelCommand.       
        /// </summary>
        bool CanCancel();

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        void Cancel();
    }
}
