namespace LandeZa.OpticsPro.Interfaces.Processing
{
    /// <summary>
    /// Interface wich define media with information needed for processing
    /// </summary>
    public interface IProcessingSource
    {
        /// <summary>
        /// Gets the full path to source
        /// </summary>
        string FullPath { get; }
       
        /// <summary>
        /// Gets the name of the source.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Image format related to this IProcessingSource
        /// </summary>
        IProcessingImageFormat ImageFormat { get; }

        /// <summary>
        /// In-camera source rotation. Deduced from MakerNotes, cannot be modified by user.
        /// </summary>
        ImageRotation SourceRotation { get; }

        /// <summary>
        /// In-app user defined rotation.
        /// </summary>
        ImageRotation UserRotation { get; }

        /// <summary>
        /// Does the Source has siblings
        /// </summary>
        bool HasSiblings { get; }

        /// <summary>
        /// is this source a virtual copy (an Index > 0 means that this is a sibling)
        /// </summary>
        int VirtualCopyIndex { get; }

        /// <summary>
        /// Registers the events of the source.
        /// </summary>
        void RegisterEvents();

        /// <summary>
        /// Unregisters the events of the source.
        /// </summary>
        void UnregisterEvents();

        /// <summary>
        /// Get the current settings assigned to the source.
        /// </summary>
        /// <returns>The current correction settings.</returns>
        ICorrectionSettings GetSettings();
    }
}
