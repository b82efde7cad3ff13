/*
 * Code-behind that only loads the XAML layout of the film strip item tooltip.
 */
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    public partial class FilmstripItemTooltip : Grid {
        public FilmstripItemTooltip() {
            InitializeComponent();
        }
    }
}
