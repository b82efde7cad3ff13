namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces
{
    /// <summary>
    /// Implemented by folders shown under a name of their own instead of the shell's label (a
    /// library, a shortcut's target shown under the shortcut's name).
    /// </summary>
    public interface ICustomNameDirectoryInfoEx
    {
        string Label { get; }
    }
}
