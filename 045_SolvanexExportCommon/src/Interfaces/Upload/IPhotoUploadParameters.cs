/*
 * Holds upload parameters, exposing just the path of the file to upload.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    public interface IPhotoUploadParameters
    {
        string FilePath { get; }
    }
}
