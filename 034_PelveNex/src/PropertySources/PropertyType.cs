namespace PelveNex.PropertySources
{
    /// <summary>
    /// Type of a property value. 1 to 12 are the EXIF field types; the names after them are the
    /// second names other parts spell the same types with.
    /// </summary>
    public enum PropertyType
    {
        Unknown = 0,
        UnsignedChar = 1,
        ASCII = 2,
        UnsignedShort = 3,
        UnsignedLong = 4,
        UnsignedRational = 5,
        SignedChar = 6,
        Undefined = 7,
        SignedShort = 8,
        SignedLong = 9,
        SignedRational = 10,
        Single = 11,
        Double = 12,
        WideString = 13,
        Boolean = 14,
        /// <summary>
        /// A double shown to the user as a percentage.
        /// </summary>
        TypePercentage = 15,

        Byte = UnsignedChar,
        Ascii = ASCII,
        UInt16 = UnsignedShort,
        UInt32 = UnsignedLong,
        SByte = SignedChar,
        SInt16 = SignedShort,
        SInt32 = SignedLong,
        INT = SignedLong,
        Float = Single,
        TypeDouble = Double,
        String = WideString,
        BOOL = Boolean,
        TypeBool = Boolean,
    }
}
