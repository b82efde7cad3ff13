/*
 * Describes an imported ICC profile as a file path plus the reference color space it was built on.
 * It is serializable by data contract and turns itself into the display text for a profile list
 * entry.
 */
using System.Runtime.Serialization;

namespace Solvanex.Correction.ColorRendering.ICCProfile
{
    [DataContract]
    public enum ICCProfileReference : int
    {
        /// <summary>
        /// Profile was generated based on the linear RAW color space.
        /// </summary>
        [EnumMember]
        BasedOnLinearRawReference = 1,

        /// <summary>
        /// Profile was generated based on the realistic color space.
        /// </summary>
        [EnumMember]
        BasedOnLandeZaRealisticReference = 2,
    }

    [DataContract]
    internal struct ICCProfile
    {
        [DataMember]
        public ICCProfileReference Reference;

        [DataMember]
        public string Path;

        /// <summary>
        /// Marks "no profile". Unless assigned elsewhere, it holds Path null and Reference 0, and 0
        /// is not a defined enum value.
        /// </summary>
        public static ICCProfile EmptyProfile;

        public override string ToString()
        {
            // Struct Equals compares both fields, so only a value equal to EmptyProfile yields the
            // import prompt.
            if (this.Equals(EmptyProfile))
            {
                return Properties.Resources.ImportICCProfile;
            }

            switch (Reference)
            {
                case ICCProfileReference.BasedOnLinearRawReference:
                    return string.Format(Properties.Resources.ICCFileRawLinearFmt, System.IO.Path.GetFileName(Path));
                case ICCProfileReference.BasedOnLandeZaRealisticReference:
                    return string.Format(Properties.Resources.ICCFileRealisticFmt, System.IO.Path.GetFileName(Path));
                // Undefined references, including 0, fall back to the RAW linear wording.
                default:
                    return string.Format(Properties.Resources.ICCFileRawLinearFmt, System.IO.Path.GetFileName(Path));
            }
        }
    }

}
