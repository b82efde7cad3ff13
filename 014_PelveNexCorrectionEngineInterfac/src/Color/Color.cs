/*
 * Describes colour spaces as equatable objects that report their kind, validity and profile class,
 * and whether a transform to another space is possible.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Color 
{
    using System;

    public enum ProfileClass
    {
        Display,
        Input,
        Output,
        DeviceLinkProfile
    }

    public interface IColorSpace : IEquatable<IColorSpace>
    {
        bool CanTransform(IColorSpace output);

        bool IsValid { get; }

        bool IsRGB { get; }

        bool IsCMYK { get; }

        string Description { get; }

        ProfileClass Class { get; }
    }
}
