namespace LandeZa.OpticsPro.UI.MainToolBar
{
    public partial class MainToolBar
    {
        #region Constructors

        /// <summary>
        /// Resolves its own view model through the service locator, so the toolbar needs no data
        /// context from its parent.
        /// </summary>
        public MainToolBar()
        {
            // Named elements must exist before the data context binds them.
            this.InitializeComponent();

            this.DataContext = PelveNex.Extensibility.ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper)
                                                                                  .GetModule<MainToolBarViewModel>();
        }
        #endregion
    }
}
