/*
 * A shared module that builds upload parameters for one file path within an upload export session.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    using PelveNex.Extensibility;

    public interface IPhotoUploadInfosFactory : ISharedModule
    {
        IPhotoUploadParameters Create(string filePath, IPhotoUploadExportSession session);
    }
}
