/*
 * Creates point and ellipse coordinate converters, passing the caller's feedbackRef object
 * straight to each new converter so that it works against that same reference.
 */
using Solvanex.Preview.Interfaces.Factories;
using PelveNex.CorrectionEngine.Coordinates;
using PelveNex.CorrectionEngine.Interfaces.Coordinates;

namespace Solvanex.Viewer
{
    public class CoordinatesConverterFactory : ICoordinatesConverterFactory
    {
        public IPointCoordinatesConverter CreatePointCoordinatesConverter(object feedbackRef)
        {
            return new PointCoordinatesConverter(feedbackRef);
        }

        public IEllipseCoordinatesConverter CreateEllipseCoordinatesConverter(object feedbackRef)
        {
            return new EllipseCoordinatesConverter(feedbackRef);
        }
    }
}
