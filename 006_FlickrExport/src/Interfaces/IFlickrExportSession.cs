/*
 * Flickr-specific export settings layered on the generic photo upload session.
 */
using Solvanex.Export.Common.Interfaces.Upload;
using PelveNex.Extensibility.Attributes;

namespace FlickrExport.Interfaces
{
    [ExportModuleType]
    public interface IFlickrExportSession : IPhotoUploadExportSession
    {
        FlickrVisibility VisibleTo { get; set; }
        /// <summary>
        /// The factory reads this name to build the post-upload "go to Flickr" command.
        /// </summary>
        string PhotoSet { get; set; }
        FlickrPrivacy Privacy { get; set; }
        string Tags { get; set; }
    }
}
