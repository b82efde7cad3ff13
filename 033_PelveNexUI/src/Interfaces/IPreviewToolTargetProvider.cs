namespace PelveNex.UI.Interfaces
{
    /// <summary>
    /// Provides the target of the preview tools
    /// </summary>
    public interface IPreviewToolTargetProvider
    {
        /// <summary>
        /// Gets or sets the target
        /// </summary>
        IPreviewToolTarget Target { get; set; }
    }
}
