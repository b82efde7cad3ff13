/*
 * Lists the drag states, including a begin step before free drawing.
 */
namespace Solvanex.Correction.Perspective.Context
{
    public enum DragMode
    {
        None,

        Normal,

        BeginFreeDraw,

        FreeDraw
    }
}
