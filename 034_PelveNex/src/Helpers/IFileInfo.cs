namespace PelveNex.Helpers
{
    /// <summary>
    /// Read-only view of a file's state, implemented by FileInfoWrapper.
    /// </summary>
    public interface IFileInfo
    {
        string DirectoryName { get; }

        bool Exists { get; }

        bool IsReadOnly { get; }

        long Length { get; }

        string Name { get; }
    }
}
