namespace Solvanex.Correction.WhiteBalance.PreviewTools
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using PelveNex.UI.Viewing.Modes;
    using PelveNex.UI.Viewing.Tools;

    using LandeZa.OpticsPro.CorrectionEngine.Settings;
    using LandeZa.OpticsPro.Interfaces;
    using LandeZa.OpticsPro.Interfaces.Helpers;

    using Solvanex.Correction.Common.Interfaces;
    using Solvanex.Correction.Common.Extensions;

    using PelveNex.CorrectionEngine.Color;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;
    using PelveNex.UI.Interfaces;
    using PelveNex.UI.UI.GPU;
    using PelveNex.UI.UI.Viewing.Display;
    using PelveNex.UI.UI.Viewing.Modes;
    using PelveNex.UI.UI.Viewing.Tools;

    /// <summary>
    /// PickColor tool
    /// </summary>
    [ExportModuleType("WhiteBalancePickColorTool", typeof(IPreviewTool))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    internal class WhiteBalancePickColorTool : PreviewTool
    {
        /// <summary>
        /// The <see cref="PreviewMode"/> which is required for this preview tool
        /// </summary>
        private static readonly PreviewMode RequiredPreviewMode;

        /// <summary>
        /// the CustomizeContextService
        /// </summary>
        private readonly ICustomizeContextService customizeContextService;
        /// <summary>
        /// Kept only to hand to each WBToolControlBar this tool creates.
        /// </summary>
        private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;

        /// <summary>
        /// The white balance picking cursor
        /// </summary>
        private readonly System.Windows.Forms.Cursor PipetteCursor;

        /// <summary>
        /// Gets the shared tool: the export that the plugins import under the same contract name.
        /// </summary>
        public static WhiteBalancePickColorTool Tool
        {
            get { return (WhiteBalancePickColorTool)ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPreviewTool>("WhiteBalancePickColorTool"); }
        }

        #region fields

        /// <summary>
        /// The icon for the WhiteBalancePickColorTool
        /// </summary>
        private BitmapImage icon;

        /// <summary>
        /// A preview tool command descriptor for the WhiteBalancePickColorTool
        /// </summary>
        private PreviewToolCommandDescriptor commandDescriptor;

        #endregion

        /// <summary>
        /// Initializes static members of the <see cref="WhiteBalancePickColorTool"/> class.
        /// </summary>
        static WhiteBalancePickColorTool()
        {
            // The required mode asks only for the displayed image; it is passed to the base
            // constructor of every instance.
            var modeDescriptor = new ModeDescriptor();
            modeDescriptor.Add(2, false);
            RequiredPreviewMode = new PreviewMode(modeDescriptor);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WhiteBalancePickColorTool"/> class.
        /// </summary>
        /// <param name="cursorsHelper">The cursors helper exposed by Core LANDEZA</param>
        /// <param name="customizeContextService">The customize context service</param>
        /// <param name="previewToolViewModelFactory">The preview tool view model factory</param>
        [System.ComponentModel.Composition.ImportingConstructor]
        public WhiteBalancePickColorTool(ICursorsHelper cursorsHelper, ICustomizeContextService customizeContextService, IPreviewToolViewModelFactory previewToolViewModelFactory)
            : base(RequiredPreviewMode)
        {
            if (cursorsHelper == null)
            {
                throw new ArgumentNullException("cursorsHelper");
            }

            if (customizeContextService == null)
            {
                throw new ArgumentNullException("customizeContextService");
            }

            if (previewToolViewModelFactory == null)
            {
                throw new ArgumentNullException("previewToolViewModelFactory");
            }

            // The cursor is created once per tool instance; with the Shared creation policy that
            // is once per container.
            this.PipetteCursor = cursorsHelper.CreateScaledCursor(Properties.Resources.pipette_cursor, null);
            this.customizeContextService = customizeContextService;
            this.previewToolViewModelFactory = previewToolViewModelFactory;
        }

        /// <summary>
        /// The command descriptor of the WhiteBalancePickColorTool
        /// </summary>
        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                if (this.commandDescriptor == null)
                {
                    // Built lazily on first access, and the same tooltip resource serves as both
                    // text arguments.
                    this.commandDescriptor = new PreviewToolCommandDescriptor(this.BuildIcon(), Properties.Resources.PickColorTooltip, Properties.Resources.PickColorTooltip, true);
                }

                return this.commandDescriptor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the white balance processor affects the <see cref="PreviewTool"/>.ControlBar when set as a current preview tool.
        /// If set to true, the WhiteBalancePickColorTool will link to the WBToolControlBar.
        /// </summary>
        public override bool AffectsToolControlBar
        {
            get { return true; }
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        /// <returns>bool</returns>
        public override bool PostRenderBefore()
        {
            return true;
        }

        /// <summary>
        /// Returns the framework element to display in the tool control bar
        /// </summary>
        public override FrameworkElement GetToolControlBar()
        {
            // A new control bar is created on each call, each subscribing to context changes on
            // the service.
            return new WBToolControlBar(this.customizeContextService, this.previewToolViewModelFactory, this);
        }

        /// <summary>
        /// When the PickColorTool is active, we want to see the corrected image.
        /// </summary>
        /// <param name="modeDescription">The mode descriptor element</param>
        /// <returns>True if the area is active</returns>
        public override bool IsAreaActiveForModeElement(ModeDescriptorElement modeDescription)
        {
            // The area shows the tool only while the tool is active and the mode element is a
            // corrected view.
            return this.IsActive && modeDescription.IsCorrected;
        }

        /// <summary>
        /// The white balance pick color preview tool reports no preview mode as compatible
        /// </summary>
        public override bool IsModeCompatible(PreviewMode mode)
        {
            // Returns false for every mode, whatever the mode descriptor holds.
            return false;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override PreviewToolContext CreateContext(DisplayArea displayAarea)
        {
            return new WhiteBalancePickColorToolContext(displayAarea);
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override System.Windows.Forms.Cursor GetCursor(GpuControl gpuControl, DisplayArea area, Point mousePoint, PreviewToolContext ctx)
        {
            // The pipette appears only over the image itself; margins and foreign contexts get the
            // default cursor.
            if (ctx is WhiteBalancePickColorToolContext && area.IsInImage(mousePoint))
            {
                return this.PipetteCursor;
            }

            return System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override bool DownContext(PreviewToolContext context, Point point, DisplayArea area, System.Windows.Forms.MouseButtons button)
        {
            if (!base.DownContext(context, point, area, button))
            {
                return false;
            }

            var ctx = context as WhiteBalancePickColorToolContext;
            if (ctx == null)
            {
                return false;
            }

            Size imageSize;
            // A down event with no reference image size is rejected, so no point is stored for an
            // empty area.
            if (!area.GetReferenceImageSize(out imageSize))
            {
                return false;
            }

            // The stored point is relative to the display rectangle; for a rectangle at (100, 40),
            // a click at (150, 90) stores (50, 50).
            point.Offset(-area.DisplayRect.X, -area.DisplayRect.Y);
            ctx.OutputImagePoint = point;

            return true;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override bool MouseDown(
            Point mousePoint,
            DisplayArea area,
            PreviewToolContext context,
            GpuControl gpuControl)
        {
            var ctx = context as WhiteBalancePickColorToolContext;
            // Only a left-button press that was accepted by DownContext, which sets AreaDown,
            // starts a pick.
            if (ctx == null || ctx.AreaDown == null || context.MouseButton != System.Windows.Forms.MouseButtons.Left)
            {
                return false;
            }

            var eventArg = new PreviewToolRoutedEventArgs(ctx, true, this, PreviewToolRoutedEvent);
            gpuControl.Host.RaiseEvent(eventArg);

            return true;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override bool MouseMove(
            Point mousePoint,
            DisplayArea area,
            PreviewToolContext ctx,
            GpuControl gpuControl)
        {
            var context = ctx as WhiteBalancePickColorToolContext;
            // Dragging into another display area is ignored; picking stays tied to the area that
            // received the press.
            if (context == null || context.AreaDown == null || context.AreaDown != area)
            {
                return false;
            }

            if (area == null)
            {
                return false;
            }

            Size imageSize;
            if (!context.AreaDown.GetReferenceImageSize(out imageSize))
            {
                return false;
            }

            // As in DownContext, the move point is stored relative to the display
            // rectangle.
            mousePoint.Offset(-area.DisplayRect.X, -area.DisplayRect.Y);
            context.OutputImagePoint = mousePoint;

            var eventArg = new PreviewToolRoutedEventArgs(context, true, this, PreviewToolRoutedEvent);
            gpuControl.Host.RaiseEvent(eventArg);

            return true;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override bool MouseUp(
            Point mousePoint,
            DisplayArea area,
            PreviewToolContext ctx,
            GpuControl gpuControl)
        {
            var context = ctx as WhiteBalancePickColorToolContext;
            if (context == null || context.AreaDown == null)
            {
                return false;
            }

            // The release raises the routed event with tracking set to false, marking the end of
            // the pick.
            var eventArg = new PreviewToolRoutedEventArgs(context, false, this, PreviewToolRoutedEvent);
            gpuControl.Host.RaiseEvent(eventArg);

            return true;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override bool HandleRoutedEvent(PreviewToolContext context, bool tracking)
        {
            var ctx = context as WhiteBalancePickColorToolContext;
            if (ctx == null || ctx.AreaDown == null)
            {
                return false;
            }

            Point inputImagePoint;

            // A point that cannot be mapped through zoom and projection back to the input image
            // leaves the settings untouched, yet the event still counts as handled.
            if (this.GetInputCoordinates(ctx.OutputImagePoint, ctx.AreaDown, ctx.AreaDown.ViewerContext.CorrectedItem.ProjectionContext, out inputImagePoint))
            {
                var customizeContextService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>();

                if (customizeContextService.Context != null)
                {
                    // The cast assumes the context controller is a CorrectionSettingsController;
                    // any other type throws InvalidCastException here.
                    var controller = (CorrectionSettingsController)customizeContextService.Context.Controller;
                    // Both values set for a raw pick go into one transaction so the preset and
                    // colour change together.
                    using (var transaction = controller.OpenTransaction())
                    {
                        PelveNex.Color? color;
                        if (controller.SourceItemState.HasFlag(SourceItemState.SourceItemRaw))
                        {
                            // Raw images are sampled in the input image colour space, over a
                            // square whose half-width is the configured radius.
                            if (ctx.AreaDown.GetInputImagePixel(inputImagePoint, out color, ctx.Radius))
                            {
                                // The preset switches to manual before the colour is set, so the
                                // sampled colour is not overridden by a preset.
                                controller.SetValue((IWhiteBalanceCorrectionRaw c) => c.RawPreset, WhiteBalanceColorPreset.ManualOrCustom, true, isSwitchEditValueItem: true);
                                controller.SetValue((IWhiteBalanceCorrectionRaw c) => c.RawColor, color.Value, true, isSwitchEditValueItem: true);
                            }
                        }
                        else if (controller.SourceItemState.HasFlag(SourceItemState.SourceItemRgb))
                        {
                            // RGB images are sampled in Adobe RGB; an image with neither source
                            // flag is left unchanged.
                            if (ctx.AreaDown.GetInputImagePixel(inputImagePoint, out color, ctx.Radius, ColorSpace.AdobeRGBColorSpace))
                            {
                                controller.SetValue((IWhiteBalanceCorrectionRgb c) => c.RgbColor, color.Value, true, isSwitchEditValueItem: true);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Tool implementation
        /// </summary>
        public override bool RevertChanges(PreviewToolContext context, GpuControl control)
        {
            // Reverting resets both raw and RGB settings whichever kind of image is loaded.
            var customizeContextService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>();

            if (customizeContextService.Context != null)
            {
                var controller = (CorrectionSettingsController)customizeContextService.Context.Controller;
                using (var transaction = controller.OpenTransaction())
                {
                    // Raw
                    controller.SetValue((IWhiteBalanceCorrectionRaw c) => c.RawPreset, WhiteBalanceColorPreset.AsShot, true, isSwitchEditValueItem: true);
                    // A transparent colour means no colour is set, per the settings definitions.
                    controller.SetValue((IWhiteBalanceCorrectionRaw c) => c.RawColor, PelveNex.Color.Transparent, true, isSwitchEditValueItem: true);

                    // RGB
                    controller.SetValue((IWhiteBalanceCorrectionRgb c) => c.RgbColor, PelveNex.Color.Transparent, true, isSwitchEditValueItem: true);
                }
            }

            // Repaints the control even when no context was loaded and nothing changed.
            control.Invalidate();
            
            return true;
        }

        /// <summary>
        /// Converts the given point in output image coordinates (displayed onscreen) to the same point
        /// in input image coordinates
        /// </summary>
        private bool GetInputCoordinates(Point outputImagePoint, DisplayArea displayArea, IProjectionContext projectionContext, out Point inputImagePoint)
        {
            // The out value is zero when zoom conversion fails, because projection is then
            // skipped.
            inputImagePoint = default(Point);

            // The screen-to-image step gives output image coordinates, which are then projected to
            // input image coordinates.
            return displayArea.ZoomManager.ScreenToImage(outputImagePoint, ref inputImagePoint)
                && projectionContext.TryProject(projectionContext.OutputImageId, inputImagePoint, projectionContext.InputImageId, out inputImagePoint);
        }

        /// <summary>
        /// Build the icon for this tool
        /// </summary>
        private ImageSource BuildIcon()
        {
            if (this.icon == null)
            {
                // The icon is loaded once and reused by later calls.
                this.icon = new BitmapImage(new Uri(@"pack://application:,,,/Dop.Correction.WhiteBalance;Component/Resources/pipette_up.png"));
            }

            return this.icon;
        }
    }
}
