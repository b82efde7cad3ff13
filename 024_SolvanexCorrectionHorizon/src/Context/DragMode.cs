/*
 * Four drag states, numbered zero to three; None is the default.
 */
namespace Solvanex.Correction.Horizon.Context
{
    public enum DragMode
    {
        None,
        Normal,
        BeginFreeDraw,
        FreeDraw
    }
}
