namespace Solvanex.Interfaces.Image.Metadata
{
    /// <summary>
    /// The numbers are set explicitly, so existing values keep their meaning if members are added.
    /// </summary>
    public enum ImageFormatType
    {
        /// <summary>RGB format</summary>
        Rgb = 0,

        /// <summary>Raw RGB format</summary>
        Raw = 1,

        /// <summary>SuperRaw format</summary>
        SuperRaw = 2
    }
}
