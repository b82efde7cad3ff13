namespace LandeZa.OpticsPro.Interfaces.Sidecars.Editable
{
    using System;

    /// <summary>
    /// Editable output reference; setters mirror the read only IOutputItemRef members.
    /// </summary>
    public interface IEditableOutputItemRef:IOutputItemRef
    {
        /// <summary>
        /// Creation time of the output
        /// </summary>
        new DateTime CreationDate { get; set; }
        /// <summary>
        /// The name is used to construct a filename. (may be the output directory also).
        /// </summary>
        new string Name { get; set; }
        /// <summary>
        /// The list of settings's guid and their album name that were used to create this output.
        /// </summary>
        new string[] OutputFormat { get; set; }
        /// <summary>
        /// The unique identifier .
        /// </summary>
        new Guid Uuid { get; set; }
    }
}
