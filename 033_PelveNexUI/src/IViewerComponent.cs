namespace PelveNex.UI
{
    /// <summary>
    /// A part that plugs into a viewer; Initialize prepares it for its parent viewer.
    /// </summary>
    public interface IViewerComponent
    {
        /// <summary>
        /// Get the component name of the object
        /// </summary>
        string GetComponentModeName();

        /// <summary>
        /// Initialize a viewer component to work with its parent viewer
        /// </summary>
        void Initialize();
    }
}
