/*
 * Holds integer image-group values; DefaultCount 5 is one past the highest value, AltRef at 4.
 */
namespace PelveNex.UI.UI.Viewing.Display
{
    public static class ImageGroupStd
    {
        public const int Corrected = 2;
        public const int AltRef = 4;
        public const int Original = 0;
        public const int AsShot = 1;
        public const int ModeFirst = 3;
        /// <summary>
        /// Equals Original, so a 0 alone cannot tell the two apart.
        /// </summary>
        public const int None = 0;
        public const int DefaultCount = 5;
    }
}
