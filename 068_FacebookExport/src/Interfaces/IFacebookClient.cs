using System;
using System.Collections.Generic;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System.Threading.Tasks;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Common.Interfaces.Upload;

namespace FacebookExport.Interfaces
{
    /// <summary>
    /// Interface for clients services in charge of establishing connection with various services. One for each service.
    /// </summary>
    [ExportModuleType]
    public interface IFacebookClient : IPhotoUploadClient
    {
        /// <summary>
        /// Event triggered when albums list has been loaded (or if an error has occured when downloading albums)
        /// </summary>
        event Action<IEnumerable<IFacebookAlbum>, Exception> AlbumsLoaded;

        /// <summary>
        /// Get Albums from Facebook Service account associated.
        /// </summary>
        Task GetAlbumsAsync();
    }
}
