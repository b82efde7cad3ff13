/*
 * Callback signature for a processed image, carrying its scale, region, correction settings and an
 * engine exception in one call.
 */
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Interfaces.Engine;
using PelveNex.CorrectionEngine.Interfaces.Exceptions;
using PelveNex.CorrectionEngine.Interfaces.Image;

namespace Solvanex.Viewer.Interfaces.Image
{
    public delegate void ImageChangedHandler(uint scale, IRegion region, IImage image, IDictionary<string, object> settings, EngineException ex);
}
