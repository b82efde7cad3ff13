/*
 * Disposable holder of the current corrected image that reports replacements with the old and new
 * values.
 */
using System;
using Solvanex.Viewer.Interfaces.Helpers;

namespace Solvanex.Viewer.Interfaces.Image
{
    public interface ICorrectedImageProvider : IDisposable
    {
        event ValueChangedHandler<ICorrectedImage> CorrectedImageChanged;

        ICorrectedImage CorrectedImage { get; }
    }
}
