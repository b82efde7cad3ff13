using System;
using PelveNex.CorrectionEngine.Interfaces.Color;

namespace PelveNex.CorrectionEngine.Color
{
    /// <summary>
    /// A colour space of the engine: one of its built-in spaces, or an ICC profile file.
    /// </summary>
    public partial class ColorSpace
    {
        private static readonly ColorSpace s_sRGBColorSpace = new ColorSpace(LandeZa.ColorProfile.SRgb);
        private static readonly ColorSpace s_AdobeRGBColorSpace = new ColorSpace(LandeZa.ColorProfile.AdobeRgb);

        private ColorSpace(LandeZa.ColorProfile profile)
            : base(profile)
        {
        }

        /// <summary>
        /// Opens an ICC profile file; a missing file or one that is not an ICC profile gives a
        /// colour space that is not valid.
        /// </summary>
        public ColorSpace(string path)
            : base(LandeZa.ColorProfile.Load(path))
        {
        }

        private LandeZa.ColorProfile Profile
        {
            get { return (LandeZa.ColorProfile)NativeObject; }
        }

        /// <summary>
        /// Valid when the file was read as an input, display, output or device link profile.
        /// </summary>
        public bool IsValid
        {
            get { return Profile != null && ReadClass(Profile.ProfileClass).HasValue; }
        }

        public bool IsRGB
        {
            get { return IsValid && Profile.DataSpace == "RGB"; }
        }

        public bool IsCMYK
        {
            get { return IsValid && Profile.DataSpace == "CMYK"; }
        }

        public string Description
        {
            get { return Profile == null ? string.Empty : Profile.Description; }
        }

        public ProfileClass Class
        {
            get { return Profile == null ? default(ProfileClass) : ReadClass(Profile.ProfileClass).GetValueOrDefault(); }
        }

        /// <summary>
        /// Pixels convert between two valid spaces through the profile connection space, which a
        /// device link profile (one fixed device-to-device conversion) does not offer.
        /// </summary>
        public bool CanTransform(IColorSpace output)
        {
            return output != null && IsValid && output.IsValid
                   && Class != ProfileClass.DeviceLinkProfile && output.Class != ProfileClass.DeviceLinkProfile;
        }

        /// <summary>
        /// Two spaces are equal when they have the same class, data space and description.
        /// </summary>
        public bool Equals(IColorSpace other)
        {
            return other != null && IsValid == other.IsValid && Class == other.Class && IsRGB == other.IsRGB
                   && IsCMYK == other.IsCMYK && Description == other.Description;
        }

        private static ProfileClass? ReadClass(string signature)
        {
            switch (signature)
            {
                case "scnr":
                    return ProfileClass.Input;
                case "mntr":
                    return ProfileClass.Display;
                case "prtr":
                    return ProfileClass.Output;
                case "link":
                    return ProfileClass.DeviceLinkProfile;
                default:
                    return null;
            }
        }
    }
}
