/*
 * Zippable whose entries are in-memory texts, keyed by archive entry name.
 */
namespace Solvanex.CrashHandler.Interfaces
{
    using System;
    using System.Collections.Generic;

    public interface IContentZippable : IZippable, IDisposable
    {
        Dictionary<string, string> Contents { get; }
    }
}
