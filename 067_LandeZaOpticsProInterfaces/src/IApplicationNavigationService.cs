/*
 * Exported shared module contract for moving between ApplicationNavigationTab values. It exposes
 * the current tab and an event for tab changes, and can select a given tab, the previous one or
 * the next one.
 */
namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    [ExportModuleType]
    public interface IApplicationNavigationService : ISharedModule
    {
        #region Events

        event ApplicationNavigationTabChangedHandler ApplicationNavigationTabChanged;

        #endregion Events


        #region Properties

        ApplicationNavigationTab CurrentTab { get; }

        #endregion Properties


        #region Public Methods

        void SelectTab(ApplicationNavigationTab newTab);

        void SelectPreviousTab();

        void SelectNextTab();

        #endregion Public Methods
    }
}
