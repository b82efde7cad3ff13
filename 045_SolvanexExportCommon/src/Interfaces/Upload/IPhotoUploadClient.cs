/*
 * Describes an upload client with asynchronous sign-in and sign-out, events for their success or
 * failure, and its authentication state.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IPhotoUploadClient
    {
        event Action SignedIn;

        event Action SignedOut;

        event Action SignInFailed;

        event Action SignOutFailed;

        bool IsAuthenticated { get; }

        string Identity { get; }

        Task SignInAsync(CancellationToken cancellationToken);

        Task SignOutAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Returns a result handle rather than a Task, and waiting, cancelling and progress go
        /// through that handle.
        /// </summary>
        IPhotoUploadResult UploadPhotoAsync(IPhotoUploadParameters photoUploadParameters);
    }
}
