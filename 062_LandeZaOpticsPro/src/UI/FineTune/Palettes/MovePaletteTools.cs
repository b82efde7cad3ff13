/*
 * Code-behind for the palette's tools control; ApplyZoom pushes a new value into the zoomer and
 * does nothing when the zoomer is absent.
 */
using System.Windows.Controls;

using LandeZa.OpticsPro.UI.RawFusion.Control;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    public partial class MovePaletteTools : UserControl
    {
        public MovePaletteTools()
        {
            InitializeComponent();
        }

        public void ApplyZoom(double newZoomValue)
        {
            if (Zoomer != null)
            {
                Zoomer.ZoomValue = newZoomValue;
            }
        }
    }
}
