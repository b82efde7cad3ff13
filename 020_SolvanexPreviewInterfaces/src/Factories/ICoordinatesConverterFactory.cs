/*
 * Creates point and ellipse coordinate converters, each bound to a feedback reference passed as an
 * untyped object.
 */
namespace Solvanex.Preview.Interfaces.Factories
{
    using PelveNex.CorrectionEngine.Interfaces.Coordinates;

    public interface ICoordinatesConverterFactory
    {
        IPointCoordinatesConverter CreatePointCoordinatesConverter(object feedbackRef);

        IEllipseCoordinatesConverter CreateEllipseCoordinatesConverter(object feedbackRef);
    }
}
