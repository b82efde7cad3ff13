/*
 * Keeps managed image wrappers registered in a static table keyed by their native pointers. The
 * table holds weak references, so it does not by itself keep any image alive. Disposing or
 * finalizing an image removes its own entry before the base wrapper cleans up, and
 * DisposeImagesCache disposes every image still reachable through the table.
 */
namespace PelveNex.CorrectionEngine.Images
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows.Media;

    using PelveNex.CorrectionEngine.Base;
    using PelveNex.Interfaces;

    internal partial class Image : ImageWrapper, IImage
    {
        internal static bool EnableMemoryPressure = true;

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                try
                {
                    OnDispose();
                }
                finally
                {
                    // Running this in finally means the base cleanup still happens if removing the
                    // table entry throws.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        internal static void DisposeImagesCache()
        {
            lock (s_imagesCache)
            {
                // The loop works on a copy because each Dispose removes its key from
                // s_imagesCache, which would break enumeration of the live dictionary. The nested
                // lock in OnFinalize is taken on the same thread, and Monitor locks are
                // re-entrant.
                Dictionary<IntPtr, WeakReference> imagesList = new Dictionary<IntPtr, WeakReference>(s_imagesCache);

                foreach (IntPtr key in imagesList.Keys)
                {
                    IDisposable disposeImage = (IDisposable)imagesList[key].Target;
                    // Null means the image was already collected, so there is nothing to dispose.
                    if (disposeImage != null)
                    {
                        disposeImage.Dispose();
                    }
                }
            }
        }

        private static Dictionary<IntPtr, WeakReference> s_imagesCache = new Dictionary<IntPtr, WeakReference>();

        private void OnFinalize()
        {
            lock (s_imagesCache)
            {
                s_imagesCache.Remove(m_nativeImagePtr);
            }
        }

        private void OnDispose()
        {
            OnFinalize();
        }

        public virtual IImageBase GetInternalImage()
        {
            return this;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean GetColorAtPoint(UInt32 x,
                                               UInt32 y,
                                               IColorSpace targetColorSpace,
                                               out Color color)
        {
          UInt32 dummy_PixelNeedLocalCorrectionCount;
          // Passes 0 for the extra argument and discards the local-correction count that the full
          // overload also reports.
          return GetColorAtPoint(x, y, 0, targetColorSpace, out color, out dummy_PixelNeedLocalCorrectionCount);
        }

        private IntPtr m_nativeImagePtr;
    }
}
