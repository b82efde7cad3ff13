/*
 * Turns an export processing failure into a message for display, picking a resource string by the
 * inner exception's type instead of the inner message that ExportException would show.
 */
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.DopCor.OutputSettings;
using PelveNex.DopCor.Remote.Exceptions;
using Solvanex.Export.Common.Exception;
using System;
using System.IO;

namespace Solvanex.Export.Common.Tasks
{
    public class ProcessingException : ExportException
    {
        public ProcessingException(System.Exception innerException, string name, string sourcePath)
            : base(innerException, name, sourcePath)
        {
        }

        public override string Message
        {
            get
            {
                // Checks run in order and the first match wins; engine and remote failures get a
                // generic processing message.
                if (InnerException is EngineException ||
                    InnerException is RemoteException)
                {
                    return Properties.Resources.UnknownProcessingError;
                }

                var imageException = InnerException as ImageException;
                if (imageException != null)
                {
                    // An image exception with SaveImageError reports a save failure; any other
                    // status code is reported as a load failure.
                    if (imageException.StatusCode == ImageStatusCode.SaveImageError)
                    {
                        return Properties.Resources.CouldNotSaveImage;
                    }

                    return Properties.Resources.CouldNotLoadImage;
                }

                if (InnerException is UnauthorizedAccessException)
                {
                    return Properties.Resources.DestinationFolderWriteProtected;
                }

                // These types keep their own message text; any other type falls back to the
                // generic unknown-error string.
                if (InnerException is FileNotFoundException ||
                    InnerException is ExifException ||
                    InnerException is SaveImageException)
                {
                    return InnerException.Message;
                }

                return Properties.Resources.UnknownError;
            }
        }
    }
}
