using LandeZa.OpticsPro.Interfaces;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace LandeZa.OpticsPro.Database.EFTransient
{
    /// <summary>
    /// Decorator of base volume to deal with UNC difference
    /// </summary>
    internal class NetworkVolumeDecorator : IDopVolume
    {
        private readonly IDopVolume volume;
        private readonly string pathRoot;

        /// <summary>
        /// Constructor of Network Volume Decorator
        /// </summary>
        /// <param name="volume">Wrapped volume</param>
        /// <param name="pathRoot">UNC root of volume (ex: \\10.41.80.105\toto)</param>
        public NetworkVolumeDecorator([NotNull] IDopVolume volume, string pathRoot)
        {
            if (volume == null)
            {
                throw new System.ArgumentNullException("volume");
            }
            // Only network volumes can be wrapped; other types throw at construction.
            if (volume.Type != VolumeType.Network)
            {
                throw new System.ArgumentException("Volume must be of type Network");
            }
            this.volume = volume;
            // pathRoot is not checked, so availability depends on what directoryHelper.Exists does
            // with null.
            this.pathRoot = pathRoot;
        }

        /// <summary>
        /// Id of Media, EVENTUALLY computed from content
        /// </summary>
        public string UniqueId { get { return volume.UniqueId; } }

        /// <summary>
        /// Computed type of volume
        /// </summary>
        public VolumeType Type { get { return volume.Type; } }

        /// <summary>
        /// Volume availibility
        /// </summary>
        public bool IsAvailable(IDirectoryHelper directoryHelper)
        {
            // Availability checks the UNC root, not the wrapped volume, so an unreachable share
            // reports unavailable.
            return directoryHelper.Exists(pathRoot);
        }
    }
}
