/*
 * Holds three shared bitmaps for the error, loading and missing thumbnail states behind read-only
 * static properties. The static constructor calls CreateStaticBitmaps once, before the class is
 * first used.
 */
using System.Windows.Media.Imaging;

namespace LandeZa.OpticsPro.Helpers
{
    public class ThumbnailHelper
    {
        static private BitmapSource s_bmpError;
        static private BitmapSource s_bmpLoading;
        static private BitmapSource s_bmpMissing;

        static public BitmapSource BmpError
        {
            get { return s_bmpError; }
        }

        static public BitmapSource BmpLoading
        {
            get { return s_bmpLoading; }
        }

        static public BitmapSource BmpMissing
        {
            get { return s_bmpMissing; }
        }

        static ThumbnailHelper()
        {
            CreateStaticBitmaps();
        }

        static public void CreateStaticBitmaps()
        {
        }
    }
}
