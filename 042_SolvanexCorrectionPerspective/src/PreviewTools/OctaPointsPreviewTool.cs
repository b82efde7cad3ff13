/*
 * Eight-point perspective tool exported as a shared part under the preview tool interface. It adds
 * to the base only the concrete context, a control bar view model and a lazily built command
 * descriptor. Both colors are created once per tool and passed to the context and the view model
 * alike, so the lines and the control bar refer to the same color objects.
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
using System.Windows.Media.Imaging;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    /// <summary>
    /// Perspective preview tool for OctaPoints.
    /// </summary>
    [ExportModuleType("OctaPointsPreviewTool", typeof(IPreviewTool))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OctaPointsPreviewTool : MultiPointsPreviewTool
    {
        private IPreviewToolCommandDescriptor commandDescriptor;
        /// <summary>
        /// Passed both to each new context and to the control bar view model.
        /// </summary>
        private readonly ToolColor line1ToolColor = new Line1ToolColor();
        private readonly ToolColor line2ToolColor   = new Line2ToolColor();

        [ImportingConstructor]
        public OctaPointsPreviewTool(ICustomizeContextService customizeContextService, IOctaPointsFeature feature, ICropOverlayHelper cropOverlayHelper, ICursorsHelper cursorsHelper, ICursors cursors, ICommandRefreshService commandRefreshService)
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
                // Built on first access and reused afterwards; with a shared part, one descriptor
                // serves the whole application.
                if (commandDescriptor == null)
                {
                    BitmapImage toolBitmap = new BitmapImage(new Uri("pack://application:,,,/Solvanex.Correction.Perspective;Component/Resources/8_points_tool.png"));
                    // Wrapping the plain descriptor with Feature restricts the command to that
                    // feature's rules; the image is loaded from the assembly's embedded resource.
                    commandDescriptor = new Solvanex.Correction.Common.PreviewTool.RestrictedPreviewToolCommandDescriptor(Feature, new PreviewToolCommandDescriptor(toolBitmap, Resources.EightPointsTool, Resources.EightPointsTool, true, 5));
                }

                return commandDescriptor;
            }
        }

        protected override MultiPointsPerspectiveContext CreateContext(ICustomizeContextService customizeContextService, DisplayArea displayArea)
        {
            // Called by the base CreateContext, which then attaches the point validator to the
            // returned context.
            return new OctaPointsPerspectiveContext(customizeContextService, displayArea, line1ToolColor, line2ToolColor);
        }

        protected override PerspectiveToolControlBarViewModel CreateToolControlBarViewModel()
        {
            return new PerspectiveToolControlBarViewModel(line1ToolColor, line2ToolColor);
        }
    }
}
