using System.Windows.Media;
using PelveNex.UI.UI.Tools;

namespace Solvanex.Correction.Horizon.PreviewTools
{
    /// <summary>
    /// The horizon line's colour: starts at the default colour given by its red, green and blue
    /// parts (opaque), and keeps the colour chosen in the control bar for the session. Setting a
    /// colour notifies listeners with the new value.
    /// </summary>
    public class HorizonLineToolColor : ToolColor
    {
        private readonly Color defaultColor;
        private Color color;

        public HorizonLineToolColor(byte red, byte green, byte blue)
        {
            this.defaultColor = Color.FromArgb(0xff, red, green, blue);
            this.color = this.defaultColor;
        }

        public override Color DefaultColor
        {
            get
            {
                return this.defaultColor;
            }
        }

        public override Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
                RaiseColorChanged(value);
            }
        }
    }
}
