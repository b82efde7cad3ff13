/*
 * Turns a mouse wheel delta into an exponential zoom step applied through ViewAt at the current
 * pan point, so each notch scales by the same ratio.
 */
using PelveNex.Helpers;
using System;
using System.Drawing;

namespace PelveNex.UI.UI.ZoomManager
{
    public class ZoomManagerScaleHelper : IZoomManagerWheelOperation
    {
        public void SetWheelDelta(ZoomManager zoomManager, int wheelDelta)
        {
            if (zoomManager == null)
            {
                throw new ArgumentNullException("zoomManager");
            }

            // One 120-unit notch multiplies zoom by e^0.1, about 1.105; -120 gives about 0.905.
            var count = wheelDelta / 120.0;
            var exponent = Math.Log(zoomManager.ScaleFactor);
            exponent += count / 10.0;
            var scale = Math.Exp(exponent);

            // Changes under 0.0001 are skipped; ViewAt with clamping keeps the rest within the
            // zoom limits.
            if (MathHelper.IsDifferentThan(scale, zoomManager.ScaleFactor, 0.0001))
                zoomManager.ViewAt(new Point((int)zoomManager.PanX, (int)zoomManager.PanY), scale, true);
        }
    }
}
