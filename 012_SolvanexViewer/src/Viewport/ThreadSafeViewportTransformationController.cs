/*
 * Sends the base viewport transformation controller's transform work to the dispatcher thread
 * through the injected IDispatcherHelper. The transform getters first check access. On the
 * dispatcher thread they return the base value directly. From any other thread they run
 * synchronously on the dispatcher and return a frozen copy, since a WPF Freezable can be read from
 * other threads only once it is frozen. The update and point-of-interest overrides always dispatch
 * synchronously, so the caller waits until the dispatcher has run them.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Solvanex.Viewer.Interfaces.Image;
using Solvanex.Viewer.Interfaces.Viewport;
using PelveNex.Interfaces;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Viewer.Viewport
{
    [DebuggerStepThrough]
    public class ThreadSafeViewportTransformationController : ViewportTransformationController
    {
        private readonly IDispatcherHelper dispatcher;

        public ThreadSafeViewportTransformationController(IViewportController viewportController, ICorrectedImageProvider correctedImageProvider, [NotNull] IDispatcherHelper dispatcher) : base(viewportController, correctedImageProvider)
        {
            this.dispatcher = dispatcher;
            // The init overrides do nothing while dispatcher is null, so the initial transforms
            // are built here, after the field has been set.
            InitTransform();
            InitDisplayTransform();
        }

        public override TransformGroup Transform
        {
            get
            {
                if (dispatcher.CheckAccess())
                {
                    return base.Transform;
                }
                return DispatchGetValue(() => (TransformGroup)base.Transform.GetAsFrozen());
            }
        }

        public override GeneralTransform InverseTransform
        {
            get
            {
                if (dispatcher.CheckAccess())
                {
                    return base.InverseTransform;
                }
                return DispatchGetValue(() =>
                                        {
                                            GeneralTransform transform = base.InverseTransform;
                                            // The base can return null, so only a transform that
                                            // is present gets frozen.
                                            return transform != null ? (GeneralTransform)transform.GetAsFrozen() : null;
                                        });
            }
        }

        public override Point PointOfInterest
        {
            get
            {
                // Point is a value type and is copied out, so it needs no freezing.
                return DispatchGetValue(() => base.PointOfInterest);
            }
        }

        public override GeneralTransform ComputeInverseTransformFromImageSize(Size size)
        {
            if (dispatcher.CheckAccess())
            {
                return base.ComputeInverseTransformFromImageSize(size);
            }
            return DispatchGetValue(() =>
                                    {
                                        GeneralTransform transform = base.ComputeInverseTransformFromImageSize(size);
                                        return transform != null ? (GeneralTransform)transform.GetAsFrozen() : null;
                                    });
        }

        protected override void InitTransform()
        {
            // Guards against calls made before the dispatcher field is assigned.
            if (dispatcher != null)
            {
                dispatcher.DispatchSync(() => base.InitTransform(), DispatcherPriority.Normal);
            }
        }

        protected override void InitDisplayTransform()
        {
            if (dispatcher != null)
            {
                dispatcher.DispatchSync(() => base.InitDisplayTransform(), DispatcherPriority.Normal);
            }
        }

        protected override void UpdateTransform()
        {
            dispatcher.DispatchSync(() => base.UpdateTransform(), DispatcherPriority.Normal);
        }

        protected override void UpdateDisplayTransform()
        {
            dispatcher.DispatchSync(() => base.UpdateDisplayTransform(), DispatcherPriority.Normal);
        }

        protected override Point ComputePointOfInterestFromViewport(Vector offset)
        {
            return DispatchGetValue(() => base.ComputePointOfInterestFromViewport(offset));
        }

        protected override Point ComputePointOfInterest(Point outputImagePoi, Size? outputImageSize)
        {
            return DispatchGetValue(() => base.ComputePointOfInterest(outputImagePoi, outputImageSize));
        }

        protected override bool TryComputePointOfInterestFromInputImage(TransformGroup toImageCoordinates, Point normalizedInputImagePoi, out Point outputImagePoi)
        {
            Point poi = new Point();
            // An out parameter cannot be captured in a lambda. The dispatched call therefore
            // writes into the local poi, which is copied to the out parameter afterwards.
            var result = DispatchGetValue(() => base.TryComputePointOfInterestFromInputImage(toImageCoordinates, normalizedInputImagePoi, out poi));
            outputImagePoi = poi;
            return result;
        }

        private T DispatchGetValue<T>(Func<T> action)
        {
            // result stays default(T) until the dispatched delegate runs, and it is read after
            // DispatchSync returns.
            T result = default(T);
            dispatcher.DispatchSync(() => result = action(), DispatcherPriority.Normal);
            return result;
        }
    }
}
