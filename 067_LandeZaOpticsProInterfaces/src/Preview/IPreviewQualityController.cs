namespace LandeZa.OpticsPro.Interfaces.Preview
{
    using System;

    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Controls the quality of all previews.
    /// </summary>
    [ExportModuleType]
    public interface IPreviewQualityController : ISharedModule
    {
        /// <summary>
        /// Occurs when the preview quality changed.
        /// </summary>
        event Action<QualityMode> ModeChanged;

        /// <summary>
        /// Gets or sets the preview quality mode.
        /// </summary>
        QualityMode Mode
        {
            // One shared mode for all previews; ModeChanged is raised with the new value.
            get;
            // Both QualityMode.Default and HighQuality are 6, so they compare as equal.
            set;
        }
    }
}
