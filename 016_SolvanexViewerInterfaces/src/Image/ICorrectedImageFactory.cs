/*
 * Builds an ICorrectedImage from a source image, a correction filter, a coordinates-converter
 * factory and an events queue.
 */
using Solvanex.Preview.Interfaces.Factories;
using Solvanex.Preview.Interfaces.Scheduler;
using LandeZa.OpticsPro.Interfaces.Preview;

namespace Solvanex.Viewer.Interfaces.Image
{
    public interface ICorrectedImageFactory
    {
        ICorrectedImage Create(ISourceImage sourceImage, ICorrectionFilter correctionFilter, ICoordinatesConverterFactory coordinatesConverterFactory, IEventsQueue eventsQueue);
    }
}
