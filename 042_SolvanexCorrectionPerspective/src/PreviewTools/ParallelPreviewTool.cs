/*
 * Parallel perspective tool exported as a shared part under the preview tool interface. It uses a
 * single line color, which is created once and passed to both the context and the control bar view
 * model, so drawing and bar refer to the same color object. The command descriptor is built lazily
 * and wrapped with the injected feature, and all mouse, rendering and validation behavior comes
 * from the base class.
 */
using Solvanex.Correction.Perspective.Context;
using Solvanex.Correction.Perspective.Feature;
using Solvanex.Correction.Perspective.Properties;
using Solvanex.Correction.Perspective.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using PelveNex.Extensibility.Attributes;
using PelveNex.UI.Interfaces;
using PelveNex.UI.UI.Tools;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    /// <summary>
    /// Perspective preview tool for TwoPoints.
    /// </summary>
    [ExportModuleType("ParallelPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ParallelPreviewTool : MultiPointsPreviewTool
    {
        private IPreviewToolCommandDescriptor commandDescriptor;
        /// <summary>
        /// Only one color, unlike the eight-point tool; the same instance reaches the context and
        /// the view model.
        /// </summary>
        private readonly ToolColor line1ToolColor = new Line1ToolColor();

        [ImportingConstructor]
        internal ParallelPreviewTool(ICustomizeContextService customizeContextService, IPerspectiveFeature feature, ICropOverlayHelper cropOverlayHelper, ICursorsHelper cursorsHelper, ICursors cursors, ICommandRefreshService commandRefreshService)
            : base(customizeContextService, feature, cropOverlayHelper, cursorsHelper, cursors, commandRefreshService)
        {
        }

        /// <summary>
        /// Gets the command descriptor.
        /// </summary>
        public override IPreviewToolCommandDescriptor CommandDescriptor
        {
            get
            {
                // Created on the first read and cached, so the image is loaded only once.
                if (commandDescriptor == null)
                {
                    BitmapImage toolBitmap = new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Perspective;Component/Resources/parallel_tool.png"));
                    // The restricted wrapper ties the command to Feature; the image comes from the
                    // assembly's embedded resource.
                    commandDescriptor = new Solvanex.Correction.Common.PreviewTool.RestrictedPreviewToolCommandDescriptor(Feature, new PreviewToolCommandDescriptor(toolBitmap, Resources.MenuParallelVert, Resources.MenuParallelVert, true, 3));
                }

                return commandDescriptor;
            }
        }

        protected override MultiPointsPerspectiveContext CreateContext(ICustomizeContextService customizeContextService, DisplayArea displayArea)
        {
            // The base CreateContext attaches the point validator to this context before returning
            // it.
            return new ParallelPerspectiveContext(customizeContextService, displayArea, line1ToolColor);
        }

        protected override PerspectiveToolControlBarViewModel CreateToolControlBarViewModel()
        {
            return new PerspectiveToolControlBarViewModel(line1ToolColor);
        }
    }
}
