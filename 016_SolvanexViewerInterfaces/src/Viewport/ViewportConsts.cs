namespace Solvanex.Viewer.Interfaces.Viewport
{
    /// <summary>
    /// Zoom limits and step; 0.05 per step means 20 steps move the zoom by 1.0.
    /// </summary>
    public static class ViewportConsts
    {
        /// <summary>
        /// Gets the minimum x and y value of the <see cref="IViewportController.PointOfInterest"/> property.
        /// </summary>
        public const float MinXY = 0f;

        /// <summary>
        /// Gets the maximum x and y value of the <see cref="IViewportController.PointOfInterest"/> property.
        /// </summary>
        public const float MaxXY = 1f;

        /// <summary>
        /// Gets the zoom scale step.
        /// </summary>
        public const float ScaleStep = 0.05f;

        /// <summary>
        /// Gets the minimum zoom value.
        /// </summary>
        public const float MinScale = 0.01f;

        /// <summary>
        /// Gets the maximum zoom value.
        /// </summary>
        public const float MaxScale = 16f;
    }
}
