
namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    using PostSharp.Patterns.Diagnostics;
    using System;
    using System.Windows;
    using System.Windows.Input;

    using PostSharp.Patterns.Utilities;

    /// <summary>
    /// Composite panel model. Save on it is the entry point for the child models it exposes.
    /// </summary>
    public interface IPreferencesPanelViewModel : IPreferencesViewModel
    {
        IUISettingsViewModel UISettings { get; }

        ISidecarServiceViewModel SidecarService { get; }

        IDatabaseServiceViewModel DatabaseService { get; }

        /// <summary>
        /// Web page opened through RequestNavigate.
        /// </summary>
        Uri WebFaqLink { get; }       

        /// <summary>
        /// Command that runs BrowseFolderBdd.
        /// </summary>
        ICommand BrowseFolderBddCommand { get; }

        /// <summary>
        /// Command that passes a Uri to RequestNavigate, which must not receive an empty or null
        /// Uri.
        /// </summary>
        ICommand RequestNavigateCommand { get; }

        /// <summary>
        /// Gets the OutputSettingsManager view model.
        /// </summary>
        IOutputSettingsManagerViewModel OutputSettingsManager { get; }

        /// <summary>
        /// Browse the folder BDD.
        /// </summary>
        void BrowseFolderBdd();

        /// <summary>
        /// Requests to navigate to the given URI.
        /// </summary>
        /// <param name="uri">The URI to navigate to. The object that implements this interface determines how to interpret the URI. This value cannot be empty or null.</param>
        void RequestNavigate(Uri uri);
    }
}
