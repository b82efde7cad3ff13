/*
 * Metadata holding a settable optional processing decision and a Changed event.
 */
using System;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Interfaces.Image.Metadata
{
    public interface IShouldProcess : IMetadata
    {
        ShouldProcess? Current { get; set; }
        event Action Changed;
    }
}
