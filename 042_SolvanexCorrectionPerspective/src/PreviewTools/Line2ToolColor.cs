/*
 * Color of the second perspective guide line: stored as a user setting, with red as the default
 * when nothing is saved.
 */
using System.Windows.Media;
using PelveNex.UI.UI.Tools;
using Solvanex.Correction.Perspective.Properties;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    public class Line2ToolColor : ToolColor
    {
        public override Color DefaultColor
        {
            get
            {
                return Colors.Red;
            }
        }

        public override Color Color
        {
            get
            {
                // A null saved setting means no color was chosen, so red is returned.
                return Settings.Default.LineColor2 ?? DefaultColor;
            }
            set
            {
                // The value is saved before listeners are told, so they see a color that is
                // already persisted.
                Settings.Default.LineColor2 = value;
                Settings.Default.Save();
                RaiseColorChanged(value);
            }
        }
    }
}
