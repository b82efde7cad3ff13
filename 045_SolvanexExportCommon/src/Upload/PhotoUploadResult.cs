/*
 * Wraps a running upload Task with the CancellationTokenSource that can stop it. Cancel only
 * signals the token, and Wait blocks on the task, rethrowing its failure or cancellation as an
 * AggregateException. Progress events are raised from inside the assembly through
 * RaiseUploadProgressChanged.
 */
using Solvanex.Export.Common.Interfaces.Upload;
using System.Threading;
using System.Threading.Tasks;

namespace Solvanex.Export.Common.Upload
{
   internal class PhotoUploadResult : IPhotoUploadResult
   {
      private readonly CancellationTokenSource cancellationTokenSource;
      private readonly Task task;

      public PhotoUploadResult(Task task, CancellationTokenSource cancellationTokenSource)
      {
         this.task = task;
         this.cancellationTokenSource = cancellationTokenSource;
      }

      public event UploadProgressChangedHandler UploadProgressChanged;

      public CancellationToken CancellationToken
      {
         get
         {
            return this.cancellationTokenSource.Token;
         }
      }

      public void Cancel()
      {
         this.cancellationTokenSource.Cancel();
      }

      public void Wait()
      {
         this.task.Wait();
      }

      internal void RaiseUploadProgressChanged(PhotoUploadProgressChangedEventArgs e)
      {
         // The handler is copied to a local first, so an unsubscribe between the null check and
         // the call cannot cause a NullReferenceException.
         UploadProgressChangedHandler handler = this.UploadProgressChanged;
         if (handler != null)
         {
            handler(e);
         }
      }
   }
}
