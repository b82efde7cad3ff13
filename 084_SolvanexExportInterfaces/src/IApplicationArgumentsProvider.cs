/*
 * Supplies the application's arguments as a sequence of strings.
 */
using System.Collections.Generic;

namespace Solvanex.Export.Interfaces
{
    public interface IApplicationArgumentsProvider
    {
        IEnumerable<string> GetArguments();
    }
}
