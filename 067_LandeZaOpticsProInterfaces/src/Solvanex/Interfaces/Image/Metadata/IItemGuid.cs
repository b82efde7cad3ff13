/*
 * Metadata exposing a Guid identifier for an item.
 */
using PelveNex.Caching;
using System;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IItemGuid: IMetadata
    {
        Guid Guid { get; }
    }
}
