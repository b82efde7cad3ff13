/*
 * Lists what GetMouseOverPosition can report: edges, corners, radius, button, inside or outside.
 */
namespace PelveNex.UI.UI.Tools
{
    public enum Position
    {
        Undefined,

        Top, Left, Bottom, Right,
        TopLeft, TopRight, BottomLeft, BottomRight,

        Radius,
        Button,

        Inside,
        Outside
    }
}
