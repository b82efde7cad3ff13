/*
 * Declares a factory that builds an action command descriptor from an export session and its
 * progression.
 */
using Solvanex.Export.Interfaces.Session;
using LandeZa.OpticsPro.Interfaces.Progression;

namespace Solvanex.Export.Interfaces.ActionCommand
{
    public interface IActionCommandFactory
    {
        IActionCommandDescriptor Create(IExportSession exportSession, IProgression progression);
    }
}
