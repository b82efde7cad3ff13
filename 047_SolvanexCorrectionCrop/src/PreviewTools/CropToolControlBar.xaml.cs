namespace Solvanex.Correction.Crop.PreviewTools
{
    using System;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.UI;
    using PelveNex.Helpers;
    using PelveNex.UI.Interfaces;
    using PelveNex.ViewModel;

    using Solvanex.Correction.Common.Interfaces;
    using Solvanex.Correction.Crop.Interfaces;
    using Solvanex.Correction.Crop.ViewModel;

    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// Cropping correction bar
    /// </summary>
    public partial class CropToolControlBar : IDisposable
    {
        #region Fields
        /// <summary>
        /// Custimize context service.
        /// </summary>
        private readonly ICustomizeContextService customizeContextService;

        /// <summary>
        /// Crop ratio provider.
        /// </summary>
        private readonly ICropRatioProvider cropRatioProvider;

        /// <summary>
        /// Factoty for the creation of preview tool's view-model.
        /// </summary>
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;

        /// <summary>
        /// Instance of the preview tool
        /// </summary>
        private readonly CropPreviewTool cropPreviewTool;

        /// <summary>
        /// Instance of the viewer focus handler
        /// </summary>
        private readonly IViewerFocusHandler viewerFocusHandler;
        #endregion

        #region Init
        /// <summary>
        /// Initializes a new instance of the <see cref="CropToolControlBar"/> class.
        /// </summary>
        /// <param name="customizeContextService">The customize context service.</param>
        /// <param name="cropRatioProvider">The crop ratio provider.</param>
        /// <param name="previewToolViewModelFactory">The preview tool ViewModel factory.</param>
        /// <param name="cropPreviewTool">The preview tool instance.</param>
        /// <param name="viewerFocusHandler">The viewer focus handler instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="customizeContextService"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="cropRatioProvider"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="previewToolViewModelFactory"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="cropPreviewTool"/> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="viewerFocusHandler"/> is null.</exception>
        internal CropToolControlBar(ICustomizeContextService customizeContextService, ICropRatioProvider cropRatioProvider, IPreviewToolViewModelFactory previewToolViewModelFactory, CropPreviewTool cropPreviewTool, IViewerFocusHandler viewerFocusHandler)
        {
            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            if (cropRatioProvider == null)
            {
                throw new ArgumentNullException("cropRatioProvider");
            }

            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            if (cropPreviewTool == null)
            {
                throw new ArgumentNullException("cropPreviewTool");
            }

            if (viewerFocusHandler == null)
            {
                throw new ArgumentNullException("viewerFocusHandler");
            }

            this.customizeContextService = customizeContextService;
            this.cropRatioProvider = cropRatioProvider;
            this.previewToolViewModelFactory = previewToolViewModelFactory;
            this.cropPreviewTool = cropPreviewTool;
            this.viewerFocusHandler = viewerFocusHandler;

            this.InitializeComponent();
            this.customizeContextService.CustomizeContextChanged += this.SetCustomizeContext;

            // Applying the current context right away binds the bar even if no change event has
            // fired yet.
            this.SetCustomizeContext(null, customizeContextService.Context);
        }
        #endregion

        /// <summary>
        /// Dispose the instance
        /// </summary>
        public void Dispose()
        {
            // Clearing the DataContext detaches the bindings, but the view model is not cleaned up
            // here.
            this.DataContext = null;
            this.customizeContextService.CustomizeContextChanged -= this.SetCustomizeContext;
        }

        /// <summary>
        /// Called when the value of the crop ratio changed.
        /// </summary>
        private void OnCropRatioKeyDown(object sender, KeyEventArgs e)
        {
            // Both checks test Return, so only that key commits the value, and the viewer then
            // takes focus back.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                this.UpdateDataSource();
                this.viewerFocusHandler.SetFocusToViewer();
            }
        }

        /// <summary>
        /// Called when the ratio lost the focus.
        /// </summary>
        private void CropRatioLostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus also commits, so a typed ratio is saved even without pressing Enter.
            this.UpdateDataSource();
        }

        /// <summary>
        /// Sets context of the correction bar.
        /// </summary>
        private void SetCustomizeContext(ICustomizeContext oldContext, ICustomizeContext context)
        {
            ViewModelBase oldViewModel = null;
            // DataContext is a dependency property, so it is read and written on the dispatcher
            // thread because the context change may arrive from another thread.
            DispatcherHelper.Instance.DispatchSync(() => oldViewModel = this.DataContext as ViewModelBase, DispatcherPriority.Normal);

            if (oldViewModel != null)
            {
                // The old view model is cleaned up before the new one is built, so both never hold
                // controller subscriptions at the same time.
                oldViewModel.Cleanup();
            }

            var viewModel = context != null ? new CropViewModel(context.Controller, this.cropRatioProvider, this.previewToolViewModelFactory, this.cropPreviewTool) : null;

            DispatcherHelper.Instance.DispatchSync(() => this.DataContext = viewModel, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Updates the data source.
        /// </summary>
        private void UpdateDataSource()
        {
            // An explicit UpdateSource is needed because the text binding is committed only here,
            // on Enter or focus loss; a null expression means nothing is bound.
            var expression = this.CropRatio.GetBindingExpression(ComboBox.TextProperty);
            if (expression != null)
            {
                expression.UpdateSource();
            }
        }
    }
}
