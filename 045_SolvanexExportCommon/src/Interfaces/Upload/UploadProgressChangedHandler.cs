/*
 * Defines the callback type for upload progress, used by connector uploads and upload result
 * events.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    public delegate void UploadProgressChangedHandler(PhotoUploadProgressChangedEventArgs e);
}
