/*
 * Runs sign-in, sign-out and photo upload against a connector that it gets once from the factory
 * passed to the constructor, and moves each call onto a task. Sign-in and sign-out report their
 * outcome only through events, raised on the task's thread from the connector's boolean result. An
 * upload returns at once with a PhotoUploadResult that holds the running task and that upload's
 * own cancellation source. Progress reported by the connector is forwarded to that result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Solvanex.Export.Common.Interfaces.Upload;

namespace Solvanex.Export.Common.Upload
{
	/// <summary>
	/// Defines properties and methods to authenticate and publish photos to an Internet account.
	/// </summary>
	public class PhotoUploadClient<TConnector> : IPhotoUploadClient where TConnector : class, IPhotoUploadConnector
	{
		#region members

		protected internal readonly TConnector photoUploadConnector;

		#endregion

		#region life and death

		public PhotoUploadClient(Func<TConnector> networkConnectionService)
		{
			// The factory is called only here, so every operation of this client uses the same
			// connector.
			this.photoUploadConnector = networkConnectionService();
		}

		#endregion

		#region IPhotoUploadClient Members

		public event Action SignedIn;

		public event Action SignedOut;

		public event Action SignInFailed;

		public event Action SignOutFailed;

		public bool IsAuthenticated
		{
			get { return this.photoUploadConnector.IsAuthenticated; }
		}

		public string Identity
		{
			get { return this.photoUploadConnector.GetIdentity(); }
		}

		public Task SignInAsync(CancellationToken cancellationToken)
		{
			// If the token is already cancelled when the task would start, SignIn never runs and
			// no event is raised.
			return Task.Factory.StartNew(() => this.SignIn(cancellationToken), cancellationToken);
		}

		public Task SignOutAsync(CancellationToken cancellationToken)
		{
			return Task.Factory.StartNew(() => this.SignOut(cancellationToken), cancellationToken);
		}

		public IPhotoUploadResult UploadPhotoAsync(IPhotoUploadParameters photoUploadParameters)
		{
			if (photoUploadParameters == null)
			{
				throw new ArgumentNullException("photoUploadParameters");
			}

			// Each upload gets its own cancellation source, which is handed to the result; no
			// token from the caller is involved.
			CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

			UploadProgressChangedHandler progressEventHandler = e => { };
			PhotoUploadResult photoUploadResult = new PhotoUploadResult(
				Task.Factory.StartNew(() => this.photoUploadConnector.UploadPhoto(photoUploadParameters, cancellationTokenSource.Token, e => progressEventHandler(e)), cancellationTokenSource.Token),
				cancellationTokenSource);
			// Replaces the placeholder after creation. The connector gets a wrapper that reads the
			// variable on each report, so it uses this handler from this line on; progress
			// reported before then is lost.
			progressEventHandler = photoUploadResult.RaiseUploadProgressChanged;

			return photoUploadResult;
		}

		#endregion

		#region helpers

		private void SignIn(CancellationToken cancellationToken)
		{
			var success = this.photoUploadConnector.SignIn(cancellationToken);
			// A false return from the connector raises the failure event. An exception from the
			// connector raises neither event and faults the returned task instead.
			this.Raise(success ? this.SignedIn : this.SignInFailed);
		}

		private void SignOut(CancellationToken cancellationToken)
		{
			var success = this.photoUploadConnector.SignOut(cancellationToken);
			this.Raise(success ? this.SignedOut : this.SignOutFailed);
		}

		private void Raise(Action handler)
		{
			Action action = handler;
			if (action != null)
			{
				action();
			}
		}

		#endregion
	}
}
