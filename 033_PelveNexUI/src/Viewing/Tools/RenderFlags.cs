/*
 * Mutable value type of boolean render flags, copied on assignment and all false by default.
 */
namespace PelveNex.UI.Viewing.Tools
{
    public struct RenderFlags
    {
        public bool PostRenderToolCurrentBefore;
        public bool PostRenderToolCapturedBefore;
        public bool PostRenderToolOverrideBefore;

        public bool IsCurrent, IsCaptured, IsOverride, Caught;
    }
}
