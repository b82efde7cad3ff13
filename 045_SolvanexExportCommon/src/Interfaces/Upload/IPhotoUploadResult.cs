/*
 * Acts as a handle for an upload in progress, with progress events, its cancellation token, a
 * blocking wait and cancel.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    using System.Threading;

    public interface IPhotoUploadResult
    {
        event UploadProgressChangedHandler UploadProgressChanged;

        CancellationToken CancellationToken { get; }

        void Wait();

        void Cancel();
    }
}
