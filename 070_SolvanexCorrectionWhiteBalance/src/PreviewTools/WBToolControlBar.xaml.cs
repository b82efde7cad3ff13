namespace Solvanex.Correction.WhiteBalance.PreviewTools
{
    using System;
    using System.Windows.Controls;

    using LandeZa.OpticsPro.Interfaces;

    using Solvanex.Correction.Common.Extensions;
    using Solvanex.Correction.Common.Interfaces;
    using Solvanex.Correction.Common.ViewModel;

    using PelveNex.Helpers;
    using PelveNex.UI.Interfaces;

    /// <summary>
    /// Logique d'interaction pour WBToolControlBar.xaml
    /// </summary>
    public partial class WBToolControlBar : UserControl
    {
        /// <summary>
        /// The white balance tool view model factory instance used to configure the view model factory of this tool bar
        /// </summary>
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;

        /// <summary>
        /// The instance of the white balance preview tool which manages the cursor layers overlay associated with this widget
        /// </summary>
        private readonly IPreviewTool previewTool;

        /// <summary>
        /// Initializes a new instance of the <see cref="WBToolControlBar"/> class
        /// </summary>
        /// <param name="customizeContextService">The customize context service instance observed by this view (injected as a constructor injected dependency)</param>
        /// <param name="previewToolViewModelFactory">The instance of preview tool view model factory which is associated with this white balance tool control bar instance (injected as a constructor injected dependency)</param>
        /// <param name="previewTool">
        /// The instance of <see cref="IPreviewTool"/> the white balance tool control; the same instance will be mounted on the <see cref="WBToolControlBar"/> view (injected as a constructor injected dependency)
        /// </param>
        public WBToolControlBar(ICustomizeContextService customizeContextService, IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool)
        {
            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            if (previewTool == null)
            {
                throw new ArgumentNullException("previewTool");
            }

            this.InitializeComponent();

            // The handler is attached before the fields are set, so an event raised in between
            // would build a view model with null factory and tool; keep the assignments ahead of
            // any event that can fire.
            customizeContextService.CustomizeContextChanged += this.SetCustomizeContext;

            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.previewTool = previewTool;

            // Applies the current context once at construction, since the handler above only
            // reacts to later changes; a null context leaves the DataContext null.
            this.SetCustomizeContext(null, customizeContextService.Context);
        }

        /// <summary>
        /// Sets the current context (image) of the application, and call for update
        /// </summary>
        /// <param name="oldContext">The old customize context of the image displayed by the application</param>
        /// <param name="context">The new customize context of the image displayed by the application</param>
        private void SetCustomizeContext(ICustomizeContext oldContext, ICustomizeContext context)
        {
            // The DataContext is read and written through the dispatcher so this handler can run
            // from a non-UI thread.
            PelveNex.ViewModel.ViewModelBase oldViewModel = null;
            DispatcherHelper.Instance.DispatchSync(() => oldViewModel = this.DataContext as PelveNex.ViewModel.ViewModelBase);
            if (oldViewModel != null)
            {
                // The outgoing view model is cleaned up before a replacement is created, so each
                // context change leaves only one live view model bound to this bar.
                oldViewModel.Cleanup();
            }

            PaletteViewModelBase viewModel = null;
            if (context != null)
            {
                // Any image without the BayerImage flag gets the RGB view model, including one
                // that carries neither the Bayer nor the NonBayer flag.
                if (!context.Controller.SourceItemState.HasFlag(SourceItemState.SourceItemRaw))
                {
                    viewModel = new ViewModel.WhiteBalanceViewModelRgb(this.previewToolViewModelFactory, this.previewTool);
                }
                else
                {
                    viewModel = new ViewModel.WhiteBalanceViewModelRaw(this.previewToolViewModelFactory, this.previewTool);
                }

                // The controller is attached before the view model becomes the DataContext, so
                // bindings never see an uninitialised view model.
                viewModel.InitializeController(context.Controller);
            }

            DispatcherHelper.Instance.DispatchSync(() => this.DataContext = viewModel);
        }
    }
}
