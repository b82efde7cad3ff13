namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces
{
    using System.Drawing;

    /// <summary>
    /// Implemented by folder entries that show their own picture in the import browser instead of
    /// the default folder icon.
    /// </summary>
    public interface IDirectoryInfoExWithCustomIcon
    {
        #region Properties

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        Bitmap Icon { get; }

        #endregion
    }
}
