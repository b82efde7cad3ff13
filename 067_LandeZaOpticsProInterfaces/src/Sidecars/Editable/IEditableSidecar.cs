namespace LandeZa.OpticsPro.Interfaces.Sidecars.Editable
{
    using System;

    /// <summary>
    /// Interface for Editable Sidecar
    /// </summary>
    public interface IEditableSidecar : ISidecar
    {
        /// <summary>
        /// Gets or sets the Software that wrote it.
        /// </summary>
        new string Software { get; set; }

        /// <summary>
        /// Gets or sets the last modification date.
        /// </summary>
        new DateTime Date { get; set; }

        /// <summary>
        /// Sets the source of this sidecar.
        /// because setter is likely to perform clean-up
        /// </summary>
        new ISource FileSource { set; }

        /// <summary>
        /// Gets or sets the version of this sidecar format.
        /// </summary>
        new string Version { get; set; }

        /// <summary>
        /// Gets the version the sidecar was read with, before any upgrade.
        /// </summary>
        string OriginalVersion { get; }

        /// <summary>
        /// Gets the editable FileSource instance  
        /// </summary>
        IEditableSource EditableFileSource { get; }
    }
}
