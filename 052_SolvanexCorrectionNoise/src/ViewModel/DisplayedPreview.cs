namespace Solvanex.Correction.Noise.ViewModel
{
    /// <summary>
    /// Defines which preview the noise palette will display
    /// </summary>
    public enum DisplayedPreview
    {
        /// <summary>
        /// None means no preview; High and Prime share names with NoiseRemovalMethod members, one
        /// preview per method.
        /// </summary>
        None,
        High,
        Prime
    }
}
