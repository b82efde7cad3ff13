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

            // The reference image command derives from BaseCommand directly, so the main window
            // service doesn't bind it; the reference menu binds it for its own items.
            ((Solvanex.UI.Commands.BaseCommand)((MainToolBarViewModel)this.DataContext).ChangeReferenceImageCommand).Bind(this.ReferencesMenu);
        }
        #endregion

        /// <summary>
        /// ReferenceItems is built anew on each read and raises no change, so the reference menu
        /// reads it again each time it opens.
        /// </summary>
        private void OnReferencesMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
            this.ReferencesMenu.GetBindingExpression(System.Windows.Controls.ItemsControl.ItemsSourceProperty).UpdateTarget();
        }
    }
}
