/*
 * Metadata of a virtual copy: its index and whether it has sibling copies.
 */
namespace LandeZa.OpticsPro.Interfaces.Image.Metadata {
    using Solvanex.Interfaces.Image.Metadata;

    public interface IVirtualCopy : IMetadata {
        bool HasSiblings { get; }
        int Index { get; }
    }
}
