/*
 * Pairs a preset preview bitmap with a hash value; both are set once in the constructor.
 */
using System.Windows.Media.Imaging;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    internal class CachedVisualPresetBitmap : ICachedVisualPresetBitmap
    {
        public CachedVisualPresetBitmap(BitmapSource bitmap, long hash)
        {
            Bitmap = bitmap;
            Hash = hash;
        }

        public BitmapSource Bitmap { get; private set; }
        public long Hash { get; private set; }
    }
}
