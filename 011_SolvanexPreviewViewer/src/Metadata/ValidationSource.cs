/*
 * Exposes the item it was built from as validation-source metadata, keeping a reference to that
 * item.
 */
using LandeZa.OpticsPro.Interfaces;

using Solvanex.Interfaces.Image.Metadata;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Metadata
{
    internal class ValidationSource : IValidationSource
    {
        public ValidationSource([NotNull] IDopItem item)
        {
            Item = item;
        }

        public IDopItem Item { get; }
    }
}
