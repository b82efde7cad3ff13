/*
 * Turns stored setting strings into pupil lists. It does this through a shared table of
 * deserializers that the base converter receives. The one entry, for List<IPupil>, hands the
 * string to an ellipse converter. That converter is either the one given to the private
 * constructor or a fallback obtained from NonPublicElement.
 */
using System;
using System.Collections.Generic;
using Solvanex.Correction.Common.Converters;
using PelveNex.CorrectionEngine.Settings.Converters;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.RedEyes.Converters
{
    public class PupilConverter: AppKitConverterBase
    {
        /// <summary>
        /// Static and shared by every instance; each delegate receives the converter instance so it
        /// can reach that instance's ellipse converter.
        /// </summary>
        private static readonly Dictionary<Type, Func<string, PupilConverter, object>> _stringDeserializers = new Dictionary<Type, Func<string, PupilConverter, object>>
        {
            { typeof(List<IPupil>), (sourceString, converter)=>converter.RedEyeEllipsesConverter.ConvertValue(sourceString) },
        };

        private readonly EllipseConverter PrivateRedEyeEllipsesConverter = null;
        private EllipseConverter RedEyeEllipsesConverter
        {
            get
            {
                // With no injected converter, NonPublicElement.GetEllipseRedEye is read on every
                // access.
                if (PrivateRedEyeEllipsesConverter == null)
                {
                    return NonPublicElement.GetEllipseRedEye;
                }

                return PrivateRedEyeEllipsesConverter;
            }
        }


        private PupilConverter([NotNull]EllipseConverter redEyeEllipsesConverter): base(_stringDeserializers)
        {
            PrivateRedEyeEllipsesConverter = redEyeEllipsesConverter;
        }


        /// <summary>
        /// Leaves the injected converter null, so deserialization always takes the fallback path.
        /// </summary>
        internal PupilConverter(): base(_stringDeserializers)
        {

        }
    }
}
