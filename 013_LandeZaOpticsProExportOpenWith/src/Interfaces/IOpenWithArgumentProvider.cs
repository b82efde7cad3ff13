using System.Collections.Generic;
using Solvanex.Export.Interfaces;

namespace LandeZa.OpticsPro.Export.OpenWith.Interfaces
{
    /// <summary>
    /// Collects the files produced by an export and turns them into the command-line arguments of
    /// the application launched afterwards.
    /// </summary>
    public interface IOpenWithArgumentProvider : IApplicationArgumentsProvider
    {
        void AddArguments(IEnumerable<ProcessingResult> applicationInputs);
    }
}
