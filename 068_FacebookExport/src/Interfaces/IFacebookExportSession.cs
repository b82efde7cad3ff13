/*
 * An upload export session that also holds a settable Facebook album.
 */
using PelveNex.Extensibility.Attributes;
using Solvanex.Export.Common.Interfaces.Upload;

namespace FacebookExport.Interfaces
{
    [ExportModuleType]
    public interface IFacebookExportSession : IPhotoUploadExportSession
    {
        IFacebookAlbum Album { get; set; }
    }
}
