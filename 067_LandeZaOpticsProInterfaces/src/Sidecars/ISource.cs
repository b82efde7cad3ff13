namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using System;

    /// <summary>
    /// Source file entry; one source holds several input items for virtual copies.
    /// </summary>
    public interface ISource
    {
        /// <summary>
        /// an implementation specific identifier of the source set when its a RAW, according to its format.
        /// maybe done at the plugin level
        /// </summary>
        string CafId { get; }

        /// <summary>
        /// One source can have multiple inputItems in case of virtualcopies for example
        /// </summary>
        IInputItem[] InputItems { get; }

        /// <summary>
        /// The unique identifier of this source.
        /// </summary>
        Guid Uuid { get; }
    }
}
