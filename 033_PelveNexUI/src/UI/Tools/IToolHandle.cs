/*
 * Declares a movable part of a tool with its own hover and selection state.
 */
using System.Windows;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.UI.UI.Viewing.Display;

namespace PelveNex.UI.UI.Tools
{
    public interface IToolHandle
    {
        bool IsMouseOver { get; set; }
        bool IsSelected { get; set; }
        void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint);
        /// <summary>
        /// Returns whether the move happened, while the control-level move returns nothing.
        /// </summary>
        bool TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext context, Point point, Vector delta, bool clampToBorders);
    }
}
