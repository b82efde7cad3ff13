/*
 * A WPF popup that exposes its open and close events, data context, placement and visibility
 * through IExportQueuePopup, so code holding only the interface can position, bind and show it.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Solvanex.Export.Interfaces.Queue;

namespace Solvanex.Export.Views
{
    /// <summary>
    /// Interaction logic for ExportQueuePopup.xaml
    /// </summary>
    public partial class ExportQueuePopup : Popup, IExportQueuePopup
    {

        /// <summary>
        /// Handlers added through the interface are attached to the popup's own Opened and Closed
        /// events, so they fire on real state changes.
        /// </summary>
        event EventHandler IExportQueuePopup.Opened { add { Opened += value; } remove { Opened -= value; } }
        event EventHandler IExportQueuePopup.Closed { add { Closed += value; } remove { Closed -= value; } }

        object IExportQueuePopup.DataContext { get { return DataContext; } set { DataContext = value; } }

        UIElement IExportQueuePopup.PlacementTarget { get { return PlacementTarget; } set { PlacementTarget = value; } }
        double IExportQueuePopup.HorizontalOffset { get { return HorizontalOffset; } set { HorizontalOffset = value; } }
        PlacementMode IExportQueuePopup.Placement { get { return Placement; } set { Placement = value; } }
        bool IExportQueuePopup.IsOpen { get { return IsOpen; } set { IsOpen = value; } }
        bool IExportQueuePopup.StaysOpen { get { return StaysOpen; } set { StaysOpen = value; } }

        public ExportQueuePopup()
        {
            // Builds the popup content declared in the XAML.
            InitializeComponent();
        }
    }
}
