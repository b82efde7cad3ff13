/*
 * Shows an export exception's name, source path and message as the fields of an error row, and the
 * exception itself for details; the constructor rejects null, so every property reads the
 * exception unchecked.
 */
namespace Solvanex.Export.ViewModels
{
    using System;

    using Solvanex.Export.Common.Exception;

    /// <summary>
    /// One failed export item, read from the export exception its task reported.
    /// </summary>
    public class ExportErrorViewModel : IExportErrorViewModel
    {
        private readonly ExportException exception;

        public ExportErrorViewModel(ExportException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            this.exception = exception;
        }

        public string ItemName => this.exception.Name;

        public string ItemFullPath => this.exception.SourcePath;

        public string ErrorMessage => this.exception.Message;

        public Exception InternalException => this.exception;
    }
}
