using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;
using System.Collections.Generic;

namespace Solvanex.ApplicationUpdate.Interfaces.SquirrelClass
{
    /// <seealso cref="PelveNex.Extensibility.IExtension" />
    [ExportModuleType]
    public interface IReleaseFileParser : IModule
    {
        /// <summary>
        /// Parses the release file.
        /// </summary>
        /// <param name="releasesFile">The releases file.</param>
        /// <returns></returns>
        IEnumerable<Version> ParseReleaseFile(string releasesFile);
    }
}
