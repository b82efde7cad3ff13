namespace PelveNex.SystemInfos.Interfaces
{
    /// <summary>
    /// Gives the version of the .NET Framework the program runs on, for logs and analytics.
    /// </summary>
    public interface IDotNetFrameworkCollector
    {
        string Version { get; }
    }
}
