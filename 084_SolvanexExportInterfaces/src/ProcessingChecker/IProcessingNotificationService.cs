using PelveNex.UI;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace Solvanex.Export.Interfaces.ProcessingChecker
{
    /// <summary>
    /// Shows dialogs that ask the user how to handle output-file conflicts.
    /// </summary>
    [ExportModuleType]
    public interface IProcessingNotificationService : IService
    {
        // Methods
        OverwriteResult ShowConflictMessage(string exportName, string fileName, string message, int remainingConflicts);


        /// <summary>
        /// Displays a window with the specified content.
        /// </summary>
        /// <param name="content">The content to display.</param>
        /// <param name="title">The content to show in the modal window title.</param>
        /// <param name="buttons">The button set to display.</param>
        /// <param name="icon">The information icon to display.</param>
        /// <param name="defaultResult">The default result of the window.</param>
        /// <returns>The dialog result value.</returns>
        LandeZaMessageBoxResult ShowMessage(string content, string title, LandeZaMessageBoxButton buttons, LandeZaMessageBoxImage icon, LandeZaMessageBoxResult defaultResult);
    }

    /// <summary>
    /// Answer from the conflict dialog; the "All" values apply the same choice to every later
    /// conflict.
    /// </summary>
    public enum OverwriteResult
    {
        Undefined = 0,
        /// <summary>
        /// Stops the export rather than skipping just this file.
        /// </summary>
        Cancel,
        Overwrite,
        OverwriteAll,
        /// <summary>
        /// Keeps both files by giving the new output a different name.
        /// </summary>
        UniqueName,
        UniqueNameAll,
    }
}
