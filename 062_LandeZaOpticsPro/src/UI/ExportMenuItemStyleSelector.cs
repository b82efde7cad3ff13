/*
 * Gives export plugin entries in a menu the configurable ExportItemStyle and leaves every other
 * item to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Solvanex.Export;

namespace LandeZa.OpticsPro.UI {
    public class ExportMenuItemStyleSelector : StyleSelector {
        public Style ExportItemStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container) {
            var exportItem = item as ExportPluginViewModel;
            if (exportItem != null) {
                // Null if ExportItemStyle was never set.
                return ExportItemStyle;
            }

            return base.SelectStyle(item, container);
        }
    }
}
