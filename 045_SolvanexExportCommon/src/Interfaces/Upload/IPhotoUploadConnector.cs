/*
 * Describes a synchronous upload connector whose sign-in and sign-out report success as a bool and
 * whose upload reports progress through a callback.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    using System.Threading;

    public interface IPhotoUploadConnector
    {
        bool IsAuthenticated { get; }

        string GetIdentity();

        bool SignIn(CancellationToken cancellationToken);

        bool SignOut(CancellationToken cancellationToken);

        void UploadPhoto(
            IPhotoUploadParameters photoUploadParameters,
            CancellationToken cancellationToken,
            UploadProgressChangedHandler progressionCallback);
    }
}
