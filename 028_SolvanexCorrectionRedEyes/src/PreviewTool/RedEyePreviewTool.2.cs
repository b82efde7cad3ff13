/*
 * Draws the red-eye tool's overlay after rendering and keeps the ellipse being edited aligned when
 * the zoom changes. Post-rendering hands off to a shared handler. On a zoom change, the editing
 * ellipse's bounds are rescaled by the screen zoom ratio. The model ellipse is then updated from
 * it inside an update-service scope.
 */
using LandeZa.OpticsPro.ApplicationServices.ApplicationService.Screen;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Helpers;
using Solvanex.Correction.Common.Tools;
using PostSharp.Patterns.Contracts;
using PelveNex.UI.UI.Viewing.Display;
using PelveNex.UI.UI.Viewing.Tools;
using PelveNex.UI.UI.GPU;
using LandeZaSync.MVVM.ViewModel.Helpers;
using System.Windows;
using System.Windows.Media;
using PelveNex.GPU;
using PelveNex.UI.UI.Screen;
using LandeZa.OpticsPro.Models.Ellipse.Preview;

namespace Solvanex.Correction.RedEyes.PreviewTool
{
    public partial class RedEyePreviewTool
    {
        #region Methods

        public override void PostRenderAreaInContext(Color overlayColor, [NotNull] DisplayArea displayArea, PreviewToolContext toolContext, Connection connection, GpuControl screen)
        {
            // Only the display area and tool context are used; the color, connection and screen
            // are ignored here.
            PostRenderAreaInContextHandler(displayArea, toolContext);
        }

        protected override void ProcessZoomChange()
        {
            // Without an ellipse being edited there is nothing to rescale.
            if (InternalEditingEllipse == null)
                return;

            using (var svc = WorkContext.GetService<IUpdateService>())
            {
                // Bounds are multiplied by the ratio for the ellipse's stored zoom percent, so its
                // rectangle follows the new zoom.
                InternalEditingEllipse.BoundingRect = AreaManager.BoundingRect(InternalEditingEllipse.BoundingRect).MultiplyBy(AreaManager.ScreenZoomRatio(InternalEditingEllipse.ZoomPercent));
                UpdateModelEllipseFromPreviewEllipse(InternalEditingEllipse);
                // Execute runs before the using block disposes the service, applying the model
                // update.
                svc.Execute();
            }
        }
        #endregion
    }
}
