/*
 * Contract for a wizard page that reacts to back navigation and format changes.
 */
namespace LandeZa.OpticsPro.Export
{
    public interface IWizardPage
    {
        #region Public methods

        bool BackButtonClicked();

        void FormatSelectionChanged();

        #endregion // Public methods
    }
}
