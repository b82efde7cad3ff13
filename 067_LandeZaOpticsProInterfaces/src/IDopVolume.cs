namespace LandeZa.OpticsPro.Interfaces
{
    using PelveNex.Interfaces;

    /// <summary>
    /// Defines a generic volume that can be accessed by LandeZa Software
    /// </summary>
    public interface IDopVolume
    {
        #region Properties

        /// <summary>
        /// Stable ID, which the drive letter is not.
        /// </summary>
        string UniqueId { get; }

        VolumeType Type { get; }

        /// <summary>
        /// Checked through the given helper so it can be substituted.
        /// </summary>
        bool IsAvailable(IDirectoryHelper directoryHelper);

        #endregion Properties
    }
}
