/*
 * Read-only view of one input entry in a sidecar; IEditableInputItem redeclares these members with
 * setters.
 */
namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using System;

    public interface IInputItem
    {
        string Albums { get; }

        DateTime CreationDate { get; }

        DateTime ModificationDate { get; }

        string Name { get; }

        IOutputItemRef[] Outputs { get; }

        /// <summary>
        /// Coded as 0 never processed, 1 processed, 2 processed then updated.
        /// </summary>
        int ProcessingStatus { get; }

        int Rank { get; }

        int Rotation { get; }

        ICorrectionSettings CorrectionSettings { get; }

        int ShouldProcess { get; }

        Guid Uuid { get; }
    }
}
