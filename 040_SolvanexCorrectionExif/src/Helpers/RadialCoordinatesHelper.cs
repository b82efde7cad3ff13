/*
 * Converts coordinate triples of degrees, minutes and seconds and formats them for display.
 * ConvertToDegreesMinutesSeconds moves the fractional part of the minutes into the seconds.
 * FormatCoordinate rounds each part to a whole number and appends a direction, localized when it
 * is N, E, S or W.
 */
using System;
using System.Collections.Generic;

namespace Solvanex.Correction.Exif.Helpers
{
    public class RadialCoordinatesHelper
    {
        /// <summary>
        /// The localized references
        /// </summary>
        private static readonly IDictionary<string, string> LocalizedReferences =
            new Dictionary<string, string>
                {
                    {"N", Solvanex.Correction.Exif.Properties.Resources.ShortNorth},
                    {"E", Solvanex.Correction.Exif.Properties.Resources.ShortEast},
                    {"S", Solvanex.Correction.Exif.Properties.Resources.ShortSouth},
                    {"W", Solvanex.Correction.Exif.Properties.Resources.ShortWest}
                };

        /// <summary>
        /// Example: [48, 50.2, 0] gives minutes 50 and seconds 0.2 * 60 + 0 = 12, so the result is
        /// [48, 50, 12]; degrees pass through unchanged, fraction included, and negative minutes
        /// keep their sign in both parts.
        /// </summary>
        public static double[] ConvertToDegreesMinutesSeconds(double[] coordinates)
        {
            if (coordinates == null)
            {
                throw new ArgumentNullException();
            }

            if (coordinates.Length != 3)
            {
                throw new ArgumentException();
            }

            double degrees = coordinates[0];
            double minutes = Math.Truncate(coordinates[1]);
            double seconds = (coordinates[1] % 1) * 60 + coordinates[2];

            return new double[] { degrees, minutes, seconds };
        }

        /// <summary>
        /// Format an array containing decimal coordinates to human readable format
        /// for example: coordinates = [48, 50, 11.7918], result: 48° 50' 12" North
        /// </summary>
        /// <param name="coordinates">The decimal coordinates (degree, minutes, seconds).</param>
        /// <param name="defaultReference">The default reference.</param>
        /// <returns></returns>
        public static string FormatCoordinate(double[] coordinates, string defaultReference)
        {
            if (coordinates == null)
            {
                throw new ArgumentNullException();
            }

            if (coordinates.Length != 3)
            {
                throw new ArgumentException();
            }

            string reference;
            // Keys are exact, so a reference outside the four uppercase letters, such as "n", is
            // printed as given, while a null reference makes the dictionary lookup throw
            // ArgumentNullException.
            if (!LocalizedReferences.TryGetValue(defaultReference, out reference))
            {
                reference = defaultReference;
            }

            // The "0." format rounds each part to a whole number, so seconds of 11.7918 print as
            // 12.
            return $"{coordinates[0]:0.}° {coordinates[1]:0.}\' {coordinates[2]:0.}\" {reference}";
        }
    }
}
