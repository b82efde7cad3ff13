/*
 * Disposable holder of a settable source image that reports changes with the old and new values.
 */
using System;
using Solvanex.Viewer.Interfaces.Helpers;

namespace Solvanex.Viewer.Interfaces.Image
{
    public interface ISourceImageProvider : IDisposable
    {
        event ValueChangedHandler<ISourceImage> SourceImageChanged;

        ISourceImage SourceImage { get; set; }
    }
}
