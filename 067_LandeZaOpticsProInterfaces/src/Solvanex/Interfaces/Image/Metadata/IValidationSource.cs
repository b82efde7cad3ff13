/*
 * Metadata exposing an associated IDopItem.
 */
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IValidationSource: IMetadata
    {
        IDopItem Item { get; }
    }
}
