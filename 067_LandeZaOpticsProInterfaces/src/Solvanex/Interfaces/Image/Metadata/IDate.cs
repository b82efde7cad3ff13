/*
 * Metadata exposing an optional shot date; the nullable type lets implementations report none.
 */
using System;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IDate: IMetadata
    {
        DateTime? ShotDate { get; }
    }
}
