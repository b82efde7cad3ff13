/*
 * Wraps an item's Guid as metadata; the Guid is a value type, so it is fixed when the object is
 * built.
 */
using System;

using LandeZa.OpticsPro.Interfaces;

using Solvanex.Interfaces.Image.Metadata;

using PostSharp.Patterns.Contracts;

namespace Solvanex.Preview.Viewer.Metadata
{
    internal class ItemGuid : IItemGuid
    {
        public ItemGuid([NotNull] IDopItem item)
        {
            Guid = item.Guid;
        }

        public Guid Guid { get; }
    }
}
