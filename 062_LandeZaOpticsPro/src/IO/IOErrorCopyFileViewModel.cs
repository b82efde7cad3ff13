/*
 * Builds the error entry for a failed copy, naming the destination file. The message is the inner
 * exception's message for an over-long path, a copy-specific resource text when the file already
 * exists, and otherwise the error's own message.
 */
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO
{
    public class IOErrorCopyFileViewModel : IOErrorViewModelBase
    {
        internal IOErrorCopyFileViewModel(Operation operation)
            : base(operation)
        {
            string errorMessage = operation.Error.Message;
            if (operation.Error is PelveNex.IO.Exceptions.FilePathTooLongException)
            {
                errorMessage = (operation.Error as PelveNex.IO.Exceptions.FilePathTooLongException).InnerException.Message;
            }
            else if (operation.Error is PelveNex.IO.Exceptions.FileAlreadyExistException)
            {
                errorMessage = Properties.Resources.EditingError_CopyFailed_FileAlreadyExists;
            }
            this.ErrorMessage = errorMessage;
        }
    }
}
