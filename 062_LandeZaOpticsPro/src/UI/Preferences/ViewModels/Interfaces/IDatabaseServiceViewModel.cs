using System.Windows;
using LandeZa.OpticsPro.Services;

namespace LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces
{
    /// <summary>
    /// DatabaseFolderPath is read-only. FolderBDD is the editable folder value that the panel's
    /// browse command sets.
    /// </summary>
    public interface IDatabaseServiceViewModel : IPreferencesViewModel
    {
        /// <summary>
        /// Gets the database folder path.
        /// </summary>
        /// <value>The database folder path.</value>
        string DatabaseFolderPath { get; }

        /// <summary>
        /// Gets or sets the folder BDD.
        /// </summary>
        /// <value>The folder BDD.</value>
        string FolderBDD { get; set; }
    }
}
