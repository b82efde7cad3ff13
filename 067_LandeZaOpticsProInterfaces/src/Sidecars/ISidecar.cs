/*
 * Read-only sidecar header: writing software, date, version and the file source.
 */
namespace LandeZa.OpticsPro.Interfaces.Sidecars
{
    using System;

    public interface ISidecar
    {
        string Software { get; }

        DateTime Date { get; }

        ISource FileSource { get; }

        string Version { get; }
    }
}
