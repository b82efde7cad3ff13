namespace LandeZa.OpticsPro.Interfaces.Sidecars.Editable
{
    using System;


    /// <summary>
    /// Editable input item; each new member exposes a setter over the read only IInputItem value.
    /// </summary>
    public interface IEditableInputItem : IInputItem
    {
        /// <summary>
        /// Albums that this Item is contained in.
        /// It is stored as one field seperated by a char.
        /// </summary>
        new string Albums { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        new DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the modification date.
        /// </summary>
        new DateTime ModificationDate { get; set; }

        /// <summary>
        /// name of the Input (a virtual copy has a name like "image_vcopy001")
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// all multiple outputs referenced by their settings( References to OutputItems)
        /// </summary>
        new IOutputItemRef[] Outputs { get; set; }

        /// <summary>
        /// coded scenario:
        /// 0: never processed, 
        /// 1: processed, 
        /// 2: processed but updated since processing
        /// </summary>
        new int ProcessingStatus { get; set; }

        /// <summary>
        /// Gets or sets the rank.
        /// </summary>
        new int Rank { get; set; }

        /// <summary>
        /// Gets or sets the rotation (used as a user rotation to apply after in camera rotation).
        /// </summary>
        new int Rotation { get; set; }

        /// <summary>
        /// Gets or sets the settings to customize this sidecar.
        /// </summary>
        new ICorrectionSettings CorrectionSettings { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether item should enter in the next processing.
        /// </summary>
        new int ShouldProcess { get; set; }

        /// <summary>
        /// Gets or sets the Uuid of the current input item.
        /// </summary>
        new Guid Uuid { get; set; }

        /// <summary>
        /// all multiple outputs referenced by their settings( References to OutputItems)
        /// </summary>
        IEditableOutputItemRef[] EditableOutputs { get; }
    }
}
