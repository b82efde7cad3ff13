/*
 * Turns finished outputs into command-line arguments for the target application. AddArguments
 * appends to one list, and GetArguments returns that list itself, so anything added later is
 * visible when the result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;

using LandeZa.OpticsPro.Export.OpenWith.Interfaces;

using Solvanex.Export.Interfaces;

namespace LandeZa.OpticsPro.Export.OpenWith.Plugin
{
    internal class OpenWithArgumentsProvider : IOpenWithArgumentProvider
    {
        private readonly List<string> arguments = new List<string>();

        public IEnumerable<string> GetArguments()
        {
            return arguments;
        }

        public void AddArguments(IEnumerable<ProcessingResult> applicationInputs)
        {
            // Each OutputPath is wrapped in double quotes and appended in input order, e.g. a
            // b.jpg becomes "a b.jpg".
            arguments.AddRange(applicationInputs.Select(x => "\"" + x.OutputPath + "\""));
        }
    }
}
