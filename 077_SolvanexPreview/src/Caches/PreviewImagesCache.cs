/*
 * Keeps one shared, reference-counted set of images keyed by URI. GetImage checks the URI, then
 * creates or reuses an entry and raises its count under the dictionary lock. The picture itself is
 * loaded lazily, the first time Image is read. ReleaseImage lowers the count, and at zero removes
 * the entry under the lock, then cancels or awaits any load and disposes it outside the lock. Each
 * GetImage call must be matched by one ReleaseImage call for the same URI.
 */
using Solvanex.Preview.Interfaces;
using Solvanex.Preview.Interfaces.Caches;
using PelveNex.CorrectionEngine.Engine;
using PelveNex.CorrectionEngine.Image;
using PelveNex.CorrectionEngine.Interfaces.Image;
using PelveNex.Extensibility;
using PelveNex.Logger.Extension;
using PelveNex.Uri;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading;

namespace Solvanex.Preview.Caches
{
    // Shared creation policy gives one instance per composition container, so all importers use
    // the same dictionary.
    [PartCreationPolicy(CreationPolicy.Shared)]
#pragma warning disable CA1001 // Les types possédant des champs de type supprimable doivent être supprimables
    internal class PreviewImagesCache : IPreviewImagesCache, ISharedModule
#pragma warning restore CA1001 // Les types possédant des champs de type supprimable doivent être supprimables
    {
        #region Private fields

        /// <summary>
        /// Every read and write of this dictionary is guarded by locking the dictionary itself.
        /// </summary>
        private readonly Dictionary<IDopUri, CachedImage> imagesCache = new Dictionary<IDopUri, CachedImage>();

        #endregion

        #region Private classes

        /// <summary>
        /// One cached image with its reference count, lazy load and cancellation state; the outer
        /// cache changes the count only while it holds the dictionary lock.
        /// </summary>
        private class CachedImage : IDisposable, ICachedImage
        {
            #region Private fields

            private readonly IDopUri imageUri;

            /// <summary>
            /// Changed only through Interlocked; starts at zero, so the first GetImage brings it to
            /// one.
            /// </summary>
            private int refCount = 0;

            /// <summary>
            /// Volatile so the unlocked null check in Image sees an image published by another
            /// thread.
            /// </summary>
            private volatile IImage image = null;

            private readonly object loadImageLock = new object();

            /// <summary>
            /// Set before any load begins so that CancelLoading knows whether it must wait on
            /// loadEvent.
            /// </summary>
            private volatile bool loadingImageRequested = false;

            private volatile bool loadingCancelled = false;

            /// <summary>
            /// Signalled after the first locked load attempt ends, whether it succeeded, returned
            /// null or threw; it is never reset.
            /// </summary>
            private readonly ManualResetEventSlim loadEvent = new ManualResetEventSlim(false);

            /// <summary>
            /// Passed to the full image load so that CancelLoading can interrupt it.
            /// </summary>
            private readonly Progress loadProgression = new Progress();

            #endregion

            #region Constructor / destructor

            public CachedImage(IDopUri imageUri)
            {
                Log.Helper.Caching().Trace("CachedImage '{0}' CREATE", imageUri.ToWindowsPath());

                this.imageUri = imageUri;
            }

            #endregion

            #region ICachedImage members

            /// <summary>
            /// Double-checked locking: once loaded, the image is returned without locking;
            /// otherwise one thread loads while the others wait on the lock and then find it set.
            /// After cancellation it returns null, and if LoadImage throws, image stays null so a
            /// later read tries again.
            /// </summary>
            public IImage Image
            {
                get
                {
                    // Loads the image if not loaded already
                    loadingImageRequested = true;

                    if (image == null)
                    {
                        lock (loadImageLock)
                        {
                            try
                            {
                                if (image == null && !loadingCancelled)
                                {
                                    image = LoadImage();
                                }
                            }
                            finally
                            {
                                // In finally so that a blocked CancelLoading is released even when
                                // LoadImage throws.
                                loadEvent.Set();
                            }
                        }
                    }

                    return image;
                }
            }

            /// <summary>
            /// Cancels the progress first so an in-flight full load can stop, then blocks new
            /// loads, then waits for any started load to finish.
            /// </summary>
            public void CancelLoading()
            {
                Log.Helper.Caching().Trace("CachedImage '{0}' CANCEL", imageUri.ToWindowsPath());

                loadProgression.Cancel();
                loadingCancelled = true;

                // Wait for load event if image loading started
                if (loadingImageRequested)
                {
                    // Keeps Dispose from running while LoadImage is still working on this image.
                    loadEvent.Wait();
                }
            }

            public void Increment()
            {
                int currentReferenceCount = Interlocked.Increment(ref refCount);

                Log.Helper.Caching().Trace("CachedImage '{0}' INCREMENT {1}", imageUri.ToWindowsPath(), currentReferenceCount);
            }

            public bool Decrement()
            {
                int currentReferenceCount = Interlocked.Decrement(ref refCount);

                Log.Helper.Caching().Trace("CachedImage '{0}' DECREMENT {1}", imageUri.ToWindowsPath(), currentReferenceCount);

                // False only when the count reaches zero; after two GetImage calls, the first
                // release goes 2→1 and returns true, the second goes 1→0 and returns false.
                return currentReferenceCount != 0;
            }

            #endregion

            #region IDisposable members

            /// <summary>
            /// The cache calls this only after CancelLoading, so no load is running by then.
            /// </summary>
            public void Dispose()
            {
                Log.Helper.Caching().Trace("CachedImage '{0}' DISPOSE", imageUri.ToWindowsPath());

                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }

                loadProgression.Dispose();
            }

            #endregion

            #region Private methods

            /// <summary>
            /// A "mode" query value parsed case-insensitively as Screennail, or a .thm file, makes
            /// it try the embedded preview first. For .thm that result is returned even when null;
            /// for other files a null or an exception falls through to the full image. Full-load
            /// errors are logged and rethrown to the Image getter.
            /// </summary>
            private IImage LoadImage()
            {
                try
                {
                    string modeString = imageUri.GetQueryValue("mode");
                    string filePath = imageUri.ToWindowsPath();
                    SourceMode mode;
                    bool isThm = string.Equals(System.IO.Path.GetExtension(filePath), ".thm", StringComparison.OrdinalIgnoreCase);

                    // If we are targeting a screennail, try to load it and fallback on the full photo on failure.
                    if ((Enum.TryParse(modeString, true, out mode) && mode == SourceMode.Screennail) || isThm)
                    {
                        Log.Helper.Caching().Debug("Loading screennail from '{0}'", filePath);

                        try
                        {
                            // For THM files, don't fallback on full image if screennail not found (meaning no embedded preview)
                            // force to use LoadImageOptions.Default (because we could be dealing with a corrupted image that need recovery)
                            var img = ImageIO.Instance.LoadPreviewImage(filePath, FileFormat.FileFormatUnknown /*Image file format ignored */, LoadImageOptions.Default);
                            // For example, photo.jpg?mode=screennail without a preview gives null
                            // and falls through, while photo.thm without one returns null.
                            if (img != null || isThm)
                            {
                                return img;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Helper.Caching().Warn(e, "Failed to load screennail from '{0}'", filePath);
                        }
                    }

                    // Full loads from all cached images run one at a time by locking the shared
                    // ImageIO instance; preview loads are not serialized.
                    lock (ImageIO.Instance)
                    {
                        Log.Helper.Caching().Debug("Loading full image from '{0}'", filePath);

                        return ImageIO.Instance.LoadFullImage(filePath, FileFormat.FileFormatUnknown /*Image file format ignored */, LoadImageOptions.Default, loadProgression);
                    }
                }
                catch (Exception e)
                {
                    // Log error
                    Log.Helper.Caching().Error(e);

                    // Rethrow error
                    throw;
                }
            }

            #endregion
        }
        #endregion
        #region Public members

        public string Scheme => "doppreviewimagecache";

        public int Count
        {
            get
            {
                // Locked so the count agrees with concurrent adds and removals.
                lock (imagesCache)
                {
                    return imagesCache.Count;
                }
            }
        }

        /// <summary>
        /// Lookup, creation and increment happen inside one lock, so a concurrent ReleaseImage
        /// cannot remove the entry between lookup and increment. The image is not loaded here.
        /// </summary>
        public ICachedImage GetImage(IDopUri imageUri)
        {
            if (imageUri == null)
            {
                throw new ArgumentNullException(nameof(imageUri));
            }

            // Sanitize URI
            if (imageUri.Scheme != Scheme)
            {
                throw new ArgumentException(string.Format("Invalid scheme. Should be: {0}", Scheme));
            }

            if (string.IsNullOrEmpty(imageUri.ToWindowsPath()))
            {
                throw new ArgumentException("Invalid URI");
            }

            // Check if image is already in the dictionary
            CachedImage cachedImage;

            lock (imagesCache)
            {
                if (!imagesCache.TryGetValue(imageUri, out cachedImage))
                {
                    cachedImage = new CachedImage(imageUri);
                    imagesCache[imageUri] = cachedImage;
                }

                cachedImage.Increment();
            }

            return cachedImage;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a URI not in the cache, including one whose count has
        /// already reached zero.
        /// </summary>
        public void ReleaseImage(IDopUri imageUri)
        {
            if (imageUri == null)
            {
                throw new ArgumentNullException(nameof(imageUri));
            }

            // Will be set to true if cach must be emptied
            bool release = false;
            CachedImage cachedImage;

            lock (imagesCache)
            {
                if (!imagesCache.TryGetValue(imageUri, out cachedImage))
                {
                    throw new KeyNotFoundException(string.Format("Unable to find key '{0}' in cache", imageUri));
                }

                // Remove it from the cache if we reach 0
                if (!cachedImage.Decrement())
                {
                    // Removed under the lock so a later GetImage for the same URI builds a fresh
                    // entry.
                    imagesCache.Remove(imageUri);
                    release = true;
                }
            }

            // Done outside the lock because CancelLoading may block until a load ends, which would
            // otherwise stall every other cache call.
            if (release)
            {
                cachedImage.CancelLoading();
                cachedImage.Dispose();
            }
        }

        #endregion
    }
}
