/*
 * Builds the error entry for a failed move, naming the destination file. An over-long path shows
 * the inner exception's message, an existing destination shows a move-specific resource text, and
 * any other error keeps its own message.
 */
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO
{
    public class IOErrorMoveFileViewModel : IOErrorViewModelBase
    {
        internal IOErrorMoveFileViewModel(Operation operation)
            : base(operation)
        {
            string errorMessage = operation.Error.Message;
            if (operation.Error is PelveNex.IO.Exceptions.FilePathTooLongException)
            {
                errorMessage = (operation.Error as PelveNex.IO.Exceptions.FilePathTooLongException).InnerException.Message;
            }
            else if (operation.Error is PelveNex.IO.Exceptions.FileAlreadyExistException)
            {
                errorMessage = Properties.Resources.EditingError_MoveFailed_FileAlreadyExists;
            }
            this.ErrorMessage = errorMessage;
        }
    }
}
