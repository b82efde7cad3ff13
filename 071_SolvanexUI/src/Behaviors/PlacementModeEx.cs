namespace Solvanex.UI.Behaviors
{
    /// <summary>
    /// Placement modes added by PopupBehavior.Placement to the popup's own Placement.
    /// </summary>
    public enum PlacementModeEx
    {
        /// <summary>
        /// The popup's own Placement applies.
        /// </summary>
        Default,

        /// <summary>
        /// Right edge aligned with the target's right edge, just below it (through the popup's
        /// CustomPopupPlacementCallback, so the popup's Placement is Custom).
        /// </summary>
        RightBottom
    }
}
