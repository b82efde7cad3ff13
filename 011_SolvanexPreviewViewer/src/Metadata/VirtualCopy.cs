/*
 * Derives virtual-copy metadata for an item: whether its source holds more than one input item,
 * and if so the item's own virtual-copy index.
 */
using System.Linq;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Image.Metadata;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Metadata
{
    public class VirtualCopy : IVirtualCopy
    {
        public VirtualCopy([NotNull] IDopItem solvanexItem)
        {
            // Only IDopInputItem entries count as siblings; with no source or fewer than two,
            // Index stays 0.
            if (solvanexItem.Source != null && solvanexItem.Source.Items.OfType<IDopInputItem>().Count() > 1)
            {
                // An item that is not itself an IDopInputItem still gets HasSiblings true, but its
                // Index falls back to 0.
                Index = (solvanexItem as IDopInputItem)?.VirtualCopyIndex ?? 0;
                HasSiblings = true;
            }
            else
            {
                HasSiblings = false;
            }
        }

        public bool HasSiblings { get; }

        public int Index { get; }
    }
}
