/*
 * Deletes a group of files or directories, either permanently through System.IO or through the
 * shell delete with undo allowed. The constructor rejects any operation that has a destination
 * path. PreProcessInternal gives every missing or unreadable source a failure status and returns
 * false if any failed. ProcessInternal then deletes each item in turn, raising operation and
 * progress events and recording success or the exception on that operation. Cancel sets a flag
 * that is checked between items, then blocks until ProcessInternal signals that it has finished.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using PelveNex.IO;
using PelveNex.Interop.Shell;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Threading;

namespace PelveNex.IO {
	public class OperationGroupDelete : OperationGroupBase {
		/// <summary>
		/// DeleteFiles is an alias of DeleteTrash, so only DeletePermanent skips the shell path.
		/// </summary>
		public enum DeleteMode { DeleteTrash, DeletePermanent, DeleteFiles = DeleteTrash }

		private readonly DeleteMode deleteMode;
		private readonly ManualResetEvent resetEvent = new ManualResetEvent(false);
		private bool cancelRequested;

		public OperationGroupDelete(IOperationProvider provider, DeleteMode deleteMode)
			: base(provider) {
			this.deleteMode = deleteMode;
			if (Operations.Any(operation => !string.IsNullOrEmpty(operation.DestinationFilepath)))
				throw new NotSupportedException("OperationGroupDelete doesn't support operation with destination filepath");
		}

		protected internal override bool PreProcessInternal() {
			bool hasError = false;
			foreach (var operation in Operations) {
				try {
					// The loop keeps going after a failure so that every operation gets a status.
					if (!File.Exists(operation.SourceFilepath) && !Directory.Exists(operation.SourceFilepath)) {
						operation.UpdateStatus(new FileNotFoundException());
						hasError = true;
					}
				} catch (Exception ex) {
					Log.Helper.IO().Warn(ex, "PreProcessing operation in OperationGroupDelete threw an exception");
					operation.UpdateStatus(ex);
					hasError = true;
				}
			}
			return !hasError;
		}

		protected internal override void ProcessInternal() {
			foreach (var operation in Operations) {
				if (cancelRequested)
					break;
				// Progress is reported as 0 before the delete and as 100 with this size after it,
				// whether the delete succeeded or failed.
				var operationSize = operation.OperationSize;
				RaiseOperationChanged(operation);
				RaiseProgressionChanged(0, null);
				if (deleteMode == DeleteMode.DeletePermanent) {
					try {
						if (operation.IsSourceDirectory())
							Directory.Delete(operation.SourceFilepath, true);
						else
							File.Delete(operation.SourceFilepath);
						operation.UpdateStatus(null);
					} catch (Exception ex) {
						operation.UpdateStatus(ex);
					}
				} else {
					var fo = new ShellFileOperation();
					fo.SourceFiles = new[] { operation.SourceFilepath };
					fo.Operation = ShellFileOperation.FileOperations.FO_DELETE;
					// Silent, no confirmation and no error UI, so a failure shows up only through
					// the result code.
					fo.OperationFlags = ShellFileOperation.ShellFileOperationFlags.FOF_SILENT |
						ShellFileOperation.ShellFileOperationFlags.FOF_NOCONFIRMATION |
						ShellFileOperation.ShellFileOperationFlags.FOF_ALLOWUNDO |
						ShellFileOperation.ShellFileOperationFlags.FOF_NOCONFIRMMKDIR |
						ShellFileOperation.ShellFileOperationFlags.FOF_NOERRORUI |
						ShellFileOperation.ShellFileOperationFlags.FOF_NO_CONNECTED_ELEMENTS;
					int result = 0;
					if (fo.DoOperation(ref result))
						operation.UpdateStatus(null);
					else {
						var errMessage = GetLocalizedErrorString(result);
						operation.UpdateStatus(new Exception(errMessage));
					}
				}
				RaiseProgressionChanged(100, operationSize);
			}
			// This is also reached after a cancel break, which releases the waiting Cancel call.
			resetEvent.Set();
		}

		protected internal override void Cancel() {
			cancelRequested = true;
			resetEvent.WaitOne();
		}

		protected override void OperationGroupSucceeded() {
		}

		protected override void OperationGroupFailed() {
		}
	}
}
