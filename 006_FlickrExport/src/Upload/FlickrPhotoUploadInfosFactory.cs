/*
 * A shared MEF part that turns each file path and its export session into Flickr-specific upload
 * parameters.
 */
namespace FlickrExport.Upload
{
    using System.ComponentModel.Composition;

    using PelveNex.Extensibility.Attributes;

    using Solvanex.Export.Common.Interfaces.Upload;

    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FlickrPhotoUploadInfosFactory : IPhotoUploadInfosFactory
    {
        /// <summary>
        /// The session must implement IFlickrExportSession, or the FlickrPhotoUploadParameters
        /// constructor throws ArgumentException.
        /// </summary>
        public IPhotoUploadParameters Create(string filePath, IPhotoUploadExportSession session)
        {
            return new FlickrPhotoUploadParameters(filePath, session);
        }
    }
}
