using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Windows;
using System.Windows.Input;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// Exported so any module can query or drive the filmstrip's layout and docking.
    /// </summary>
    [ExportModuleType]
    public interface IFilmStripVisualController : ISharedModule
    {
        /// <summary>
        /// Area the filmstrip occupies; used together with FrameHitTest to locate pointer hits.
        /// </summary>
        Rect Bounds { get; }

        /// <summary>
        /// True while the filmstrip is hosted in its own window rather than docked.
        /// </summary>
        bool IsUndocked { get; }

        /// <summary>
        /// Uses the WPF Visibility value, so Hidden and Collapsed are distinct states.
        /// </summary>
        Visibility Visibility { get; }

        /// <summary>
        /// Gives access to the drag ghost that belongs to this filmstrip.
        /// </summary>
        IFilmStripGhostController GhostController { get; }

        /// <summary>
        /// Pair with UnbindCommands so command bindings are not left attached twice.
        /// </summary>
        void BindCommands();

        /// <summary>
        /// Reverses BindCommands.
        /// </summary>
        void UnbindCommands();

        /// <summary>
        /// Collapse the filmstrip
        /// </summary>
        /// <param name="storeSize">true if actual size should be stored in settings, false otherwise</param>
        void Collapse(bool storeSize = true);

        /// <summary>
        /// Same storeSize rule as Collapse, applied to the placeholder.
        /// </summary>
        void CollapsePlaceholder(bool storeSize = true);

        /// <summary>
        /// Starts a drag ghost at the given position.
        /// </summary>
        void CreateGhost(Point ghostPosition);

        /// <summary>
        /// Switches between the docked and undocked states reported by IsUndocked.
        /// </summary>
        void ToggleDocking();

        /// <summary>
        /// Expand the filmstrip
        /// </summary>
        /// <param name="restoreSize">true if size from settings should be used, false for default size</param>
        void Expand(bool restoreSize = true);

        /// <summary>
        /// Same restoreSize rule as Expand, applied to the placeholder.
        /// </summary>
        void ExpandPlaceholder(bool restoreSize = true);

        /// <summary>
        /// With isAbsoluteCoordinates false the point is taken as relative; pass true for absolute
        /// coordinates.
        /// </summary>
        bool FrameHitTest(Point point, bool isAbsoluteCoordinates = false);

        /// <summary>
        /// Screen rectangle of the export button, for anchoring or animating toward it.
        /// </summary>
        Rect GetExportProcessButtonScreenRect();

        /// <summary>
        /// The absolute flag selects absolute or relative coordinates for the returned point.
        /// </summary>
        Point GetMouseEventPosition(MouseEventArgs e, bool absolute);

        /// <summary>
        /// Pointer position in screen coordinates, independent of any mouse event.
        /// </summary>
        Point GetScreenCursorPosition();

        /// <summary>
        /// Lets handlers ignore routed events that came from the toolbar.
        /// </summary>
        bool IsToolbarRaisedEvent(RoutedEventArgs e);

        /// <summary>
        /// Handles arrow keys passed from outside the filmstrip.
        /// </summary>
        void HandleArrowKeyPress(Key key);

        /// <summary>
        /// Undocks into the given bounds and window state, for example to restore a saved layout.
        /// </summary>
        void Undock(Rect bounds, WindowState windowState);
    }
}
