/*
 * Abstracts the popup showing the export queue, exposing the WPF popup members needed to place it,
 * open or close it, bind its data and observe its open and close events.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Solvanex.Export.Interfaces.Queue
{
    public interface IExportQueuePopup
    {
        // Events
        event System.EventHandler Closed;
        event System.EventHandler Opened;

        // Properties
        object DataContext { get; set; }

        double HorizontalOffset { get; set; }

        bool IsOpen { get; set; }
        PlacementMode Placement { get; set; }
        UIElement PlacementTarget { get; set; }

        bool StaysOpen { get; set; }

        double Width { get; set; }
    }
}
