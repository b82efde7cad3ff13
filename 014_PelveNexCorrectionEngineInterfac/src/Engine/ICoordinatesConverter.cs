using System.Windows;


namespace PelveNex.CorrectionEngine.Interfaces.Engine
{
    /// <summary>
    /// Interface of a coordinates converter context
    /// </summary>
    public interface ICoordinatesConverter
    {
        /// <summary>
        /// Computes the input point given in input correction mode projected to the output correction mode and outputs it
        /// </summary>
        /// <param name="inputCorrection">Correction mode of inputAbsoluteCoordinates</param>
        /// <param name="inputAbsoluteCoordinates">Input absolute coordinates in the input correction mode</param>
        /// <param name="outputCorrection">Correction mode of the outputAbsoluteCoordinates</param>
        /// <param name="outputAbsoluteCoordinates">Absolute coordinates in the output correction mode</param>
        /// <returns>true if the calculation is ok</returns>
        bool TryProject(string inputCorrection, Point inputAbsoluteCoordinates, string outputCorrection, out Point outputAbsoluteCoordinates);

        /// <summary>
        /// Computes the input point given in absolute coordinates projected to the referenceCorrection correction mode and outputs its normalized coordinates
        /// </summary>
        /// <param name="referenceCorrection">Correction mode of the output normalized point</param>
        /// <param name="absoluteCoordinates">Input absolute coordinates in the reference correction mode</param>
        /// <param name="normalizedCoordinates">Output normalized point</param>
        /// <returns>true if the calculation is ok</returns>
        bool TryConvertToNormalizedCoordinates(string referenceCorrection, System.Windows.Point absoluteCoordinates, out Point normalizedCoordinates);
        
        /// <summary>
        /// Computes the absolute coordinates of the input point given in normalized coordinates in the referenceCorrection correction mode.
        /// Normalized coordinates are relative to the crop size defined by the reference correction
        /// </summary>
        /// <param name="referenceCorrection">Correction mode of the input normalized point</param>
        /// <param name="normalizedCoordinates">Input normalized point</param>
        /// <param name="absoluteCoordinates">Output absolute coordinates</param>
        /// <returns>true if the calculation is ok</returns>
        bool TryConvertToAbsoluteCoordinates(string referenceCorrection, Point normalizedCoordinates, out Point absoluteCoordinates);
    }
}
