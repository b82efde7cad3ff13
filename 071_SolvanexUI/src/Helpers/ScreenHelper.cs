/*
 * Reads the system horizontal DPI once, when constructed, as a factor against 96 DPI, e.g. 144 DPI
 * gives 1.5; later DPI changes are not picked up.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex;
using PelveNex.Extensions;

namespace Solvanex.UI.Helpers
{
    public class ScreenHelper : SingletonProviderBase<ScreenHelper, IScreenHelper>, IScreenHelper
    {
        const float DefaultDpi = 96.0f;

        public ScreenHelper()
        {
            ScaleFactor = GetScaleFactor();
        }

        public float ScaleFactor { get; private set; }

        public System.Windows.Point PointToScreenForCurrentDpi(Visual visual, System.Windows.Point visualPoint)
        {
            if (visual == null)
            {
                throw new ArgumentNullException("visual");
            }

            // PointToScreen gives physical pixels; scaling by 1/ScaleFactor, e.g. 1/1.5, brings
            // them back to 96-DPI units.
            return visual.PointToScreen(visualPoint).Scale(1/ScaleFactor);
        }

        float GetScaleFactor()
        {
            using (var graphic = Graphics.FromHwnd(IntPtr.Zero))
            {
                return graphic.DpiX / DefaultDpi;
            }
        }
    }
}
