namespace LandeZa.OpticsPro.Interfaces.Sidecars.Editable
{
    using System;

    /// <summary>
    /// Editable source; InputItems can only be set, and reads go through EditableInputItems.
    /// </summary>
    public interface IEditableSource : ISource
    {
        /// <summary>
        /// an implementation specific identifier of the source set when its a RAW, according to its format.
        /// maybe done at the plugin level
        /// </summary>
        new string CafId { get; set; }

        /// <summary>
        /// One version of this source process.
        /// </summary>
        new IInputItem[] InputItems
        {
            // Write only, since a setter can clean up previous items; read through
            // EditableInputItems.
            set;
        }

        /// <summary>
        /// The unique identifier of this sidecar.
        /// </summary>
        new Guid Uuid { get; set; }

        /// <summary>
        /// Gets the list of inputitem as an eitabble entity.
        /// </summary>
        IEditableInputItem[] EditableInputItems { get; }
    }
}
