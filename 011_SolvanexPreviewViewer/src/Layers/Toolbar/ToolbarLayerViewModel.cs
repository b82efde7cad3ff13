/*
 * Top-level view model of the toolbar layer. It builds the toolbar, EXIF and minimap child view
 * models from the injected services, all sharing one source image provider, and stores help and
 * image-info panel visibility as flags in a Settings object. The two panels exclude each other,
 * and the toggle commands flip them through their properties. Cleanup passes on to each child so
 * that their subscriptions are released.
 */
namespace Solvanex.Preview.Viewer.Layers.Toolbar
{
    using Solvanex.Preview.Viewer.Layers.Exif;
    using Solvanex.Preview.Viewer.Layers.Minimap;
    using PelveNex.Interfaces;
    using PelveNex.ViewModel;
    using LandeZa.OpticsPro.Interfaces.Commands;
    using Solvanex.Viewer.Interfaces.Image;
    using Solvanex.Viewer.Interfaces.Viewport;
    using Solvanex.Mvvm.Commands;
    using Properties;
    using PostSharp.Patterns.Contracts;
    using System.Windows.Input;

    public class ToolbarLayerViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the WidgetsVisibility flags. The public constructor passes Settings.Default, and
        /// the internal one accepts any Settings instance.
        /// </summary>
        private readonly Settings settings;

        public ToolbarLayerViewModel(
            ISourceImageProvider sourceImageProvider,
            IDispatcherHelper dispatcherHelper,
            IViewportTransformationController viewportTransformationController,
            ICorrectedImageProvider correctedImageProvider,
            IZoomController zoomController,
            IBaseCommand nextImageCommand)
            : this(sourceImageProvider, dispatcherHelper, viewportTransformationController, correctedImageProvider, zoomController, nextImageCommand, Settings.Default)
        {
        }

        internal ToolbarLayerViewModel(
            [NotNull] ISourceImageProvider sourceImageProvider,
            [NotNull] IDispatcherHelper dispatcherHelper,
            [NotNull] IViewportTransformationController viewportTransformationController,
            [NotNull] ICorrectedImageProvider correctedImageProvider,
            [NotNull] IZoomController zoomController,
            [NotNull] IBaseCommand nextImageCommand,
            [NotNull] Settings settings)
        {
            this.settings = settings;
            // Only the toolbar child receives the next-image command; the dispatcher helper goes
            // to the EXIF and minimap children.
            this.ToolbarControlViewModel = new ToolbarControlViewModel(sourceImageProvider, nextImageCommand);
            this.ExifControlViewModel = new ExifControlViewModel(sourceImageProvider, dispatcherHelper);
            this.MinimapControlViewModel = new MinimapControlViewModel(viewportTransformationController, sourceImageProvider, correctedImageProvider, zoomController, dispatcherHelper);

            // Each toggle negates the current property value, so the setter's side effects below
            // still apply.
            this.ToggleHelpPanelVisibilityCommand = new RelayCommand(x => this.IsHelpPanelVisible = !this.IsHelpPanelVisible);
            this.ToggleImageInfoPanelVisibilityCommand = new RelayCommand(x => this.IsImageInfoPanelVisible = !this.IsImageInfoPanelVisible);
        }

        public ToolbarControlViewModel ToolbarControlViewModel { get; }

        public ExifControlViewModel ExifControlViewModel { get; }

        public MinimapControlViewModel MinimapControlViewModel { get; }

        public bool IsImageInfoPanelVisible
        {
            // True when the ImageInfoContainer flag is set, whatever other flags are set.
            get => ((this.settings.WidgetsVisibility & WidgetsVisibility.ImageInfoContainer) == WidgetsVisibility.ImageInfoContainer);
            set
            {
                // Sets or clears this panel's flag and then always clears HelpContainer. Example:
                // with help showing, setting true leaves image info on and help off, and setting
                // false leaves both off.
                this.settings.WidgetsVisibility = value ?
                    this.settings.WidgetsVisibility | WidgetsVisibility.ImageInfoContainer :
                    this.settings.WidgetsVisibility & ~WidgetsVisibility.ImageInfoContainer;

                this.settings.WidgetsVisibility &= ~WidgetsVisibility.HelpContainer;

                // Both properties are raised because the other panel's flag may have changed too.
                this.RaisePropertyChanged(() => this.IsImageInfoPanelVisible);
                this.RaisePropertyChanged(() => this.IsHelpPanelVisible);
            }
        }

        public bool IsHelpPanelVisible
        {
            get => ((this.settings.WidgetsVisibility & WidgetsVisibility.HelpContainer) == WidgetsVisibility.HelpContainer);
            set
            {
                // Mirror of IsImageInfoPanelVisible: it sets or clears HelpContainer and then
                // always clears ImageInfoContainer.
                this.settings.WidgetsVisibility = value ?
                    this.settings.WidgetsVisibility | WidgetsVisibility.HelpContainer :
                    this.settings.WidgetsVisibility & ~WidgetsVisibility.HelpContainer;

                this.settings.WidgetsVisibility &= ~WidgetsVisibility.ImageInfoContainer;

                this.RaisePropertyChanged(() => this.IsHelpPanelVisible);
                this.RaisePropertyChanged(() => this.IsImageInfoPanelVisible);
            }
        }

        public ICommand ToggleImageInfoPanelVisibilityCommand { get; }

        public ICommand ToggleHelpPanelVisibilityCommand { get; }

        /// <summary>
        /// Cleans up the base first and then each child; the toolbar child drops its provider and
        /// metadata subscriptions during its own Cleanup.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            this.ToolbarControlViewModel.Cleanup();
            this.ExifControlViewModel.Cleanup();
            this.MinimapControlViewModel.Cleanup();
        }
    }
}
