/*
 * Bit flags that combine with bitwise OR; All equals 0x7, Undefined sets none.
 */
using System;

namespace Solvanex.Analytics.Interfaces
{
    [Flags]
    public enum ProviderCompatibility
    {
        Undefined = 0x0,
        Startup = 0x1,
        Runtime = 0x2,
        Exit = 0x4,
        All = Startup | Runtime | Exit
    }
}
