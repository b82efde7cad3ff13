/*
 * Makes each derived window start from the application's Window style resource, retargeted to the
 * derived type.
 */
using System.Windows;

namespace Solvanex.UI.Controls
{
    public class DopWindow : Window
    {
        public DopWindow()
        {
            var style = new Style(this.GetType(), FindResource(typeof(Window)) as Style);
            this.Style = style;
        }
    }
}
