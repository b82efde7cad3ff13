/*
 * Wraps a replaceable ProjectionContext so viewers can hold one stable IProjectionContext while
 * the image or converters change. Every read and projection takes the same lock and falls back to
 * an empty result when no context is set. Update builds a new context and raises Changed only when
 * it differs from the previous one; Invalidate clears the context and always raises Changed.
 * Changed is raised after the lock is released.
 */
namespace PelveNex.UI.Projection
{
    using System;
    using System.Windows.Controls;
    using System.Windows;

    using LandeZa.OpticsPro.Interfaces;

    using PelveNex.CorrectionEngine.Interfaces.Coordinates;
    using PelveNex.CorrectionEngine.Interfaces.Ellipse;

    public class ViewerProjectionContext : IProjectionContext
    {
        private readonly object locker = new object();

        /// <summary>
        /// Null before the first successful Update and after Invalidate; Update replaces it as a
        /// whole.
        /// </summary>
        private ProjectionContext projectionContext;

        public event Action Changed;

        public Size InputImageSize
        {
            get
            {
                lock (this.locker)
                {
                    // Without a context the size is 0 by 0 and both ids below are empty.
                    return this.projectionContext != null ? this.projectionContext.InputImageSize : default(Size);
                }
            }
        }

        public string InputImageId
        {
            get
            {
                lock (this.locker)
                {
                    return this.projectionContext != null ? this.projectionContext.InputImageId : string.Empty;
                }
            }
        }

        public string OutputImageId
        {
            get
            {
                lock (this.locker)
                {
                    return this.projectionContext != null ? this.projectionContext.OutputImageId : string.Empty;
                }
            }
        }

        public int ContextId
        {
            get
            {
                lock (this.locker)
                {
                    // The hash changes when the converters or image size change, so callers can
                    // compare ContextId values to notice a new projection. 0 means no context,
                    // though a real hash may also be 0.
                    return this.projectionContext != null ? this.projectionContext.GetHashCode() : 0;
                }
            }
        }

        public bool TryProject(string inputId, INormalizedEllipse inputEllipse, string outputId, out INormalizedEllipse outputEllipse)
        {
            lock (this.locker)
            {
                // The out value is set first because the && short-circuits when no context exists,
                // leaving null as the result.
                outputEllipse = null;
                return this.projectionContext != null && this.projectionContext.TryProject(inputId, inputEllipse, outputId, out outputEllipse);
            }
        }

        public bool TryProject(string inputId, Point inputPoint, string outputId, out Point outputPoint)
        {
            lock (this.locker)
            {
                outputPoint = default(Point);
                return this.projectionContext != null && this.projectionContext.TryProject(inputId, inputPoint, outputId, out outputPoint);
            }
        }

        public bool TryConvertToAbsoluteCoordinates(string referenceId, Point normalizedCoordinates, out Point absoluteCoordinates)
        {
            lock (this.locker)
            {
                absoluteCoordinates = default(Point);
                return this.projectionContext != null && this.projectionContext.TryConvertToAbsoluteCoordinates(referenceId, normalizedCoordinates, out absoluteCoordinates);
            }
        }

        public bool TryConvertToNormalizedCoordinates(string referenceId, Point absoluteCoordinates, out Point normalizedCoordinates)
        {
            lock (this.locker)
            {
                normalizedCoordinates = default(Point);
                return this.projectionContext != null && this.projectionContext.TryConvertToNormalizedCoordinates(referenceId, absoluteCoordinates, out normalizedCoordinates);
            }
        }

        public void Update(IDopItem item, IPointCoordinatesConverter pointCoordinatesConverter, IEllipseCoordinatesConverter ellipseCoordinatesConverter)
        {
            // GetImageSize throws for a null item or a source without metadata before anything is
            // checked or changed.
            this.Update(ProjectionContext.GetImageSize(item), pointCoordinatesConverter, ellipseCoordinatesConverter);
        }

        public void Update(Size inputImageSize, IPointCoordinatesConverter pointCoordinatesConverter, IEllipseCoordinatesConverter ellipseCoordinatesConverter)
        {
            bool hasChanged = false;

            // Checked before taking the lock, as Invalidate raises Changed, which must not run
            // while the lock is held.
            if (pointCoordinatesConverter == null || ellipseCoordinatesConverter == null)
            {
                // Missing converters clear the current context, notify listeners and log an error
                // instead of throwing.
                this.Invalidate();
                PelveNex.Logger.Extension.CommonLogExtension.Image(PelveNex.Logger.Extension.Log.Helper).Error("The coordinates converter doesn't exist.");
                return;
            }

            lock (this.locker)
            {
                var newProjectionContext = new ProjectionContext(inputImageSize, pointCoordinatesConverter, ellipseCoordinatesConverter);
                // Equals(null) is false, so the first Update after construction or Invalidate
                // always counts as a change.
                hasChanged = !newProjectionContext.Equals(this.projectionContext);
                this.projectionContext = newProjectionContext;
            }

            if (hasChanged)
            {
                this.RaiseChanged();
            }
        }

        /// <summary>
        /// Changed is raised even when no context was set.
        /// </summary>
        public void Invalidate()
        {
            lock (this.locker)
            {
                this.projectionContext = null;
            }

            this.RaiseChanged();
        }

        private void RaiseChanged()
        {
            // Copying the delegate first keeps a handler that another thread removes between the
            // check and the call from causing a null reference.
            var changed = this.Changed;

            if (changed != null)
            {
                changed();
            }
        }
    }
}
