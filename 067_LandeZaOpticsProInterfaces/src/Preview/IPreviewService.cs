namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using LandeZa.OpticsPro.Interfaces.Processing;
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Defines the interface of a preview service.
    /// </summary>
    [ExportModuleType]
    public interface IPreviewService : IService
    {
        /// <summary>
        /// Gets a new preview.
        /// </summary>
        /// <param name="item">
        /// The item source.
        /// </param>
        /// <param name="previewPriority">
        ///  The priority of the treatment.
        /// </param>
        /// <returns>
        /// The preview.
        /// </returns>
        IPreview GetPreview(IDopItem item, PreviewPriority previewPriority);

        /// <summary>
        /// Give back each preview obtained from GetPreview once it is no longer shown.
        /// </summary>
        void ReleasePreview(IPreview preview);
    }
}
