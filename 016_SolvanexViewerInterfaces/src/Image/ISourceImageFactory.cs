/*
 * Creates an ISourceImage for a given IDopItem source.
 */
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Viewer.Interfaces.Image
{
    public interface ISourceImageFactory
    {
        ISourceImage Create(IDopItem source);
    }
}
