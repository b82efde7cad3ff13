/*
 * Builds the error entry for a failed delete. Unlike the copy and move entries it names the source
 * file, and it replaces only an over-long path error with the inner exception's message.
 */
using PelveNex.IO;

namespace LandeZa.OpticsPro.IO
{
    public class IOErrorDeleteFileViewModel : IOErrorViewModelBase
    {
        internal IOErrorDeleteFileViewModel(Operation operation)
            : base(operation, operation.SourceFilepath)
        {
            string errorMessage = operation.Error.Message;
            if (operation.Error is PelveNex.IO.Exceptions.FilePathTooLongException)
            {
                errorMessage = (operation.Error as PelveNex.IO.Exceptions.FilePathTooLongException).InnerException.Message;
            }
            this.ErrorMessage = errorMessage;
        }
    }
}
