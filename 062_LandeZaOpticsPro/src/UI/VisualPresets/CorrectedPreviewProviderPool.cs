/*
 * Serves corrected preview bitmaps by reusing a pool of CorrectedPreviewProvider instances, each
 * built from the constructor's arguments. Each GetCorrectedBitmap call takes an idle provider from
 * the stack, or creates and records a new one, uses it, and pushes it back even when the call
 * throws. This way, concurrent callers each work on their own provider. One lock guards all pool
 * state, and Dispose disposes every provider ever created and empties both collections.
 */
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Thumbnail;
using LandeZa.OpticsPro.Thumbnail;
using PelveNex.CorrectionEngine.Interfaces.Agent;
using Solvanex.Preview.Interfaces;
using IPreviewService = Solvanex.Preview.Interfaces.IPreviewService;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    public class CorrectedPreviewProviderPool :IDisposable , ICorrectedPreviewProvider
    {
        private readonly IPreviewService previewService;
        private readonly IPreviewSource previewSource;
        private readonly TargetMode mode;
        private readonly int priority;
        private readonly ICorrectionFilter correctionFilter;
        private readonly ITargetRequest targetRequest;
        /// <summary>
        /// Idle providers waiting for reuse; the most recently returned one is taken first.
        /// </summary>
        private readonly Stack<ICorrectedPreviewProvider> providerStack = new Stack<ICorrectedPreviewProvider>();
        /// <summary>
        /// Every provider ever created, idle or busy; this set is what Dispose walks.
        /// </summary>
        private readonly HashSet<ICorrectedPreviewProvider> providerInstances = new HashSet<ICorrectedPreviewProvider>();
        private readonly object locker = new object();

        public CorrectedPreviewProviderPool([NotNull]IPreviewService previewService, [NotNull]IPreviewSource previewSource, [NotNull]TargetMode mode, int priority, [NotNull]ICorrectionFilter correctionFilter, [NotNull]ITargetRequest targetRequest)
        {
            this.previewService = previewService;
            this.previewSource = previewSource;
            this.mode = mode;
            this.priority = priority;
            this.correctionFilter = correctionFilter;
            this.targetRequest = targetRequest;
        }
        public BitmapSource GetCorrectedBitmap(ICorrectionSettings settings, PixelFormat pixelFormat)
        {
            var provider = GetPreviewProvider();
            // The finally block returns the provider to the pool whether or not the correction
            // succeeds.
            try
            {
                return provider.GetCorrectedBitmap(settings, pixelFormat);
            }
            finally
            {
                ReleasePreviewProvider(provider);
            }
        }

        public void Dispose()
        {
            lock (locker)
            {
                foreach (var provider in providerInstances)
                {
                    var disposable = provider as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
                providerInstances.Clear();
                providerStack.Clear();
            }
        }

        private ICorrectedPreviewProvider GetPreviewProvider()
        {
            lock (locker)
            {
                // A new provider is created only when none is idle, so the pool grows to the
                // highest number of calls that have run at the same time.
                if (providerStack.Count > 0)
                {
                    return providerStack.Pop();
                }
                var previewProvider = new CorrectedPreviewProvider(previewService, previewSource, mode, priority, correctionFilter, targetRequest);
                providerInstances.Add(previewProvider);
                return previewProvider;
            }
        }

        private void ReleasePreviewProvider(ICorrectedPreviewProvider previewProvider)
        {
            lock (locker)
            {
                providerStack.Push(previewProvider);
            }
        }
    }
}
