/*
 * Color of the first perspective guide line: stored as a user setting and falling back to a fixed
 * opaque default when nothing is saved.
 */
using System.Windows.Media;
using PelveNex.UI.UI.Tools;
using Solvanex.Correction.Perspective.Properties;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    public class Line1ToolColor : ToolColor
    {
        public override Color DefaultColor
        {
            get
            {
                return Color.FromArgb(0xff, 0x09, 0x09, 0xec);
            }
        }

        public override Color Color
        {
            get
            {
                // A null saved setting means no color was chosen, so the default is returned.
                return Settings.Default.LineColor1 ?? DefaultColor;
            }
            set
            {
                // The value is saved before listeners are told, so they read a color that is
                // already persisted.
                Settings.Default.LineColor1 = value;
                Settings.Default.Save();
                RaiseColorChanged(value);
            }
        }
    }
}
