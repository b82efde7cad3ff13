/*
 * Keeps a static map from native image pointers to weak references of their managed wrappers,
 * removes this image's entry on disposal before the base frees native memory, and can dispose
 * every image that is still alive in the map. It also turns the image into WPF BitmapSource
 * objects through ImageConversionUtilities, either by copying a region or by wrapping itself, and
 * reads one pixel's color.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using SystemColor = System.Drawing.Color;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PelveNex.CorrectionEngine.Image
{
    internal partial class Image : PelveNex.CorrectionEngine.Base.ImageBase, PelveNex.CorrectionEngine.Interfaces.Image.IImage
    {
        /// <summary>
        /// EnableMemoryPressure is switched on and the cache is created once, before any Image
        /// member is used.
        /// </summary>
        static Image()
        {
            EnableMemoryPressure = true;
            s_imagesCache = new Dictionary<IntPtr, WeakReference>();
        }

        internal static void DisposeImagesCache()
        {
            lock (s_imagesCache)
            {
                // The loop runs over a snapshot because an Image's Dispose calls RemoveFromCache,
                // which changes s_imagesCache, and enumerating a dictionary while it changes
                // throws. The lock is re-entrant, so RemoveFromCache taking it on the same thread
                // does not block.
                Dictionary<IntPtr, WeakReference> cacheCopy = new Dictionary<IntPtr, WeakReference>(s_imagesCache);
                foreach (IntPtr nativeImagePtr in cacheCopy.Keys)
                {
                    // Targets that were already collected give null and are skipped.
                    IDisposable image = cacheCopy[nativeImagePtr].Target as IDisposable;
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
            }
        }

        private void RemoveFromCache()
        {
            lock (s_imagesCache)
            {
                s_imagesCache.Remove(m_nativeImagePtr);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The cache entry is removed on both paths, and the finally makes the base release the
            // native pointer even if removal throws.
            try
            {
                if (disposing)
                {
                    DisposeManagedResources();
                }
                else
                {
                    RemoveFromCache();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void DisposeManagedResources()
        {
            RemoveFromCache();
        }

        public virtual BitmapSource ToBitmapSource(System.Windows.Rect subRegion, System.Windows.Media.PixelFormat pixelFormat)
        {
            return ImageConversionUtilities.ToBitmapSource(this, subRegion, pixelFormat);
        }

        public virtual BitmapSource ToBitmapSource(System.Windows.Media.PixelFormat pixelFormat)
        {
            // This is the whole-image region; for a 640x480 image it is Rect(0, 0, 640, 480).
            System.Windows.Rect subRegion = new System.Windows.Rect(0, 0, Width, Height);
            return ImageConversionUtilities.ToBitmapSource(this, subRegion, pixelFormat);
        }

        public virtual BitmapSource ToBitmapSource(System.Windows.Rect subRegion)
        {
            return ImageConversionUtilities.ToBitmapSource(this, subRegion);
        }

        public virtual BitmapSource ToBitmapSource()
        {
            System.Windows.Rect subRegion = new System.Windows.Rect(0, 0, Width, Height);
            return ImageConversionUtilities.ToBitmapSource(this, subRegion);
        }

        public virtual BitmapSource ToWrappedBitmapSource()
        {
            return new FrameworkImageBitmapSource(this);
        }

        public virtual bool GetColorAtPoint(uint x, uint y, PelveNex.CorrectionEngine.Interfaces.Color.IColorSpace targetColorSpace, out PelveNex.Color color)
        {
            uint alpha;
            // Passes 0 as the third argument and discards the alpha that comes back.
            return GetColorAtPoint(x, y, 0, targetColorSpace, out color, out alpha);
        }
   }
}
