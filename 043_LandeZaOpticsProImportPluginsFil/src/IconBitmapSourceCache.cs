/*
 * Converts GDI+ Bitmap objects to WPF BitmapSource objects and keeps each result keyed by the
 * Bitmap instance, so repeated requests for the same icon reuse one conversion. Lookup and
 * conversion both run under one lock, so concurrent callers wait on each other; a failed or null
 * conversion returns null and is not stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;

using LandeZa.OpticsPro.DopCommon.Extensions;

using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem
{
    internal class IconBitmapSourceCache
    {
        /// <summary>
        /// Keys use Bitmap's default equality, so two bitmaps with identical pixels are stored as
        /// separate entries.
        /// </summary>
        private readonly Dictionary<Bitmap, BitmapSource> cache = new Dictionary<Bitmap, BitmapSource>();
        private readonly object cacheLock                       = new Object();

        public BitmapSource GetBitmapSourceFromBitmap(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                Log.Helper.FSImportIconCache().Warn(() => "Bitmap key is null");
                return null;
            }

            lock (cacheLock)
            {
                // nb - if you define a custom IEqualityComparer (to compare images by contents rather than reference) then you'll need to be careful about implementing a suitable hashing method
                if (cache.ContainsKey(bitmap))
                {
                    return cache[bitmap];
                }

                try
                {
                    // A null result is not added, so the next call with the same bitmap tries the
                    // conversion again.
                    BitmapSource newBitmapSource = bitmap.ToBitmapSource();
                    if (newBitmapSource != null)
                    {
                        Log.Helper.FSImportIconCache().Trace(() => "Bitmap source not found in cache - ADDED");
                        cache.Add(bitmap, newBitmapSource);
                    }
                    else
                    {
                        Log.Helper.FSImportIconCache().Error(() => "Bitmap source in null");
                    }

                    return newBitmapSource;
                }
                catch (Exception exception)
                {
                    // An exception leaves the cache unchanged and reaches the caller only as a
                    // null result.
                    Log.Helper.FSImportIconCache().Error(exception, () => "Converting bitmap to bitmap source threw an exception");
                    return null;
                }
            }
        }
    }
}
