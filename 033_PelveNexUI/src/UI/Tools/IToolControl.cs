/*
 * Declares an on-screen tool that draws itself through a GPU connection and tracks hover and
 * selection, for itself and its handles, from mouse points.
 */
using System;
using System.Windows;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.GPU;
using PelveNex.UI.UI.Viewing.Display;

namespace PelveNex.UI.UI.Tools
{
    public interface IToolControl
    {
        bool IsSelected { get; set; }
        bool IsMouseOver { get; set; }
        bool IsRemovable { get; set; }

        /// <summary>
        /// Passes the control itself, so one handler can tell which of several tools raised it.
        /// </summary>
        event Action<IToolControl> Deleted;

        void Draw(Connection gpuConnection, DisplayArea displayArea, IProjectionContext context);

        double GetArea(DisplayArea displayArea, IProjectionContext projectionContext);
        Position GetMouseOverPosition();
        IToolHandle GetMouseOverHandle();
        IToolHandle GetSelectedHandle();
        void UpdateMouseDownStatus(Point mousePoint);
        void UpdateMouseOverStatus(DisplayArea displayArea, IProjectionContext context, Point mousePoint);
        void UpdateMouseUpStatus(Point mousePoint);
        void ResetSelection();
        void TryMoveFromScreenCoordinates(DisplayArea displayArea, IProjectionContext projectionContext, Point point, Vector delta, bool clampToBorders);
    }
}
