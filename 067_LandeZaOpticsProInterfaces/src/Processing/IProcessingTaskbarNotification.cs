namespace LandeZa.OpticsPro.Interfaces.Processing
{
    using PelveNex.Extensibility;
    using PelveNex.Extensibility.Attributes;

    /// <summary>
    /// Interface to require a taskbar notification when processing is running
    /// </summary>
    [ExportModuleType]
    public interface IProcessingTaskbarNotification : IService
    {
        /// <summary>
        /// Gets or sets the value indicating whether the taskbar icon is enabled.
        /// </summary>
        bool Enabled { get; set; }
    }
}
