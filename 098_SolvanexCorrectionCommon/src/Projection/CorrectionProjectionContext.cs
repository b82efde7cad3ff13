/*
 * Keeps a ProjectionContext that maps points and ellipses between image coordinate spaces, rebuilt
 * from the point and ellipse converter feedback of the correction settings controller.
 * ValueChanged marks a rebuild as pending when a geometrical correction changes, and the next
 * FeedbackValuesChanged from a Prepare update builds the new context and raises Changed. Every
 * public query locks the same object and falls back to a default result while no context exists.
 * Dispose only detaches from the controller.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Preview;
using LandeZa.OpticsPro.Interfaces.Projection;

using PelveNex.CorrectionEngine.Interfaces.Coordinates;
using PelveNex.CorrectionEngine.Interfaces.Ellipse;
using PelveNex.UI.Projection;

using PostSharp.Patterns.Contracts;

#endregion

namespace Solvanex.Correction.Common.Projection
{
    public class CorrectionProjectionContext : IProjectionContext
    {
        /// <summary>
        /// These names are matched against Type.Name, the simple name without namespace. The
        /// correction type reported by ValueChanged must itself carry one of these names, such as
        /// ICropCorrection; an implementing class with another name does not match.
        /// </summary>
        private static readonly HashSet<string> GeometricalCorrections =
            new HashSet<string>
            {
                "ICropCorrection", "IPerspectiveCorrection", "IDistortionCorrection", 
                "IFramingCorrection", "IHorizonCorrection", "IVolumeAnamorphosisCorrection"
            };

        private readonly ICorrectionSettingsController controller;
        /// <summary>
        /// Guards every read and replacement of projectionContext.
        /// </summary>
        private readonly object locker;

        private ProjectionContext projectionContext;
        private bool hasGeometryChanges;

        #region Contructors

        public CorrectionProjectionContext([NotNull] ICorrectionSettingsController controller)
        {
            this.locker = new object();
            // Starting with true means the first Prepare feedback builds a context even before any
            // geometrical correction has changed.
            this.hasGeometryChanges = true;

            this.controller = controller;
            this.RegisterEvents();
        }

        #endregion

        #region Events

        public event Action Changed;

        #endregion

        #region Properties

        public Size InputImageSize
        {
            get
            {
                Size size;
                lock (this.locker)
                {
                    // Returns an empty Size, 0 by 0, while no context exists.
                    size = this.projectionContext != null ? this.projectionContext.InputImageSize : new Size();
                }
                return size;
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
                    // The wrapped instance's hash code serves as the id, and 0 is returned when no
                    // context is built.
                    return this.projectionContext != null ? this.projectionContext.GetHashCode() : 0;
                }
            }
        }

        #endregion

        #region Methods

        public bool TryProject(
            string inputId, INormalizedEllipse inputEllipse, string outputId, out INormalizedEllipse outputEllipse)
        {
            lock (this.locker)
            {
                // The out value must be set before the && can short-circuit on a null context, so
                // in that case callers get null and false.
                outputEllipse = null;
                return this.projectionContext != null &&
                    this.projectionContext.TryProject(inputId, inputEllipse, outputId, out outputEllipse);
            }
        }

        public bool TryProject(string inputId, Point inputPoint, string outputId, out Point outputPoint)
        {
            lock (this.locker)
            {
                // The same rule applies here: with no context the result is false and the point is
                // (0, 0).
                outputPoint = new Point();
                return this.projectionContext != null &&                     
                    this.projectionContext.TryProject(inputId, inputPoint, outputId, out outputPoint);
            }
        }

        public bool TryConvertToAbsoluteCoordinates(
            string referenceId, Point normalizedCoordinates, out Point absoluteCoordinates)
        {
            lock (this.locker)
            {
                absoluteCoordinates = new Point();
                return this.projectionContext != null &&                     
                    this.projectionContext.TryConvertToAbsoluteCoordinates(
                        referenceId, normalizedCoordinates, out absoluteCoordinates);
            }
        }

        public bool TryConvertToNormalizedCoordinates(string referenceId, Point absoluteCoordinates, out Point normalizedCoordinates)
        {
            lock (this.locker)
            {
                normalizedCoordinates = new Point();
                return this.projectionContext != null &&
                    this.projectionContext.TryConvertToNormalizedCoordinates(
                        referenceId, absoluteCoordinates, out normalizedCoordinates);
            }
        }

        public void Dispose()
        {
            this.UnregisterEvents();
        }

        private void OnFeedbackValuesChanged(Dictionary<Type, List<string>> feedbackValues, UpdateSource updateSource)
        {
            // Example: after an ICropCorrection value change sets the flag, the next Prepare
            // feedback rebuilds the context. A second Prepare with no geometrical change in
            // between returns here and keeps the current context.
            if (updateSource != UpdateSource.Prepare || !this.hasGeometryChanges)
            {
                return;
            }

            lock (this.locker)
            {
                object pointFeedback;
                object ellipseFeedback;
                // Both converters must be present and non-null; the as casts pass null for a
                // feedback object of another type.
                if (this.controller.TryGetFeedbackValue<ICoordinatesCorrection>(x => x.PointConverter, out pointFeedback) && pointFeedback != null
                    && this.controller.TryGetFeedbackValue<ICoordinatesCorrection>(x => x.EllipseConverter, out ellipseFeedback) && ellipseFeedback != null)
                {
                    this.projectionContext = new ProjectionContext(
                        this.controller.Source.AssociatedItem, 
                        pointFeedback as IPointCoordinatesConverter,
                        ellipseFeedback as IEllipseCoordinatesConverter);
                }
                else
                {
                    // Missing feedback clears the context, so the queries fall back to their
                    // defaults until a later rebuild.
                    this.projectionContext = null;
                }
            }
    
            // The flag is cleared and Changed is raised after the lock is released. Changed fires
            // both when the context is rebuilt and when it is cleared.
            this.hasGeometryChanges = false;
            this.RaiseChanged();
        }

        private void OnValueChanged(Type correctiontype, string propertyname, bool isundoredotransaction)
        {
            // This only sets the flag; the rebuild waits for the next Prepare feedback, however
            // many changes arrive before it.
            if (!this.hasGeometryChanges && GeometricalCorrections.Contains(correctiontype.Name))
            {
                this.hasGeometryChanges = true;
            }
        }
        #endregion

        private void RegisterEvents()
        {
           this.controller.FeedbackValuesChanged += this.OnFeedbackValuesChanged;
            this.controller.ValueChanged += this.OnValueChanged;
        }

        private void UnregisterEvents()
        {
            this.controller.FeedbackValuesChanged -= this.OnFeedbackValuesChanged;
            this.controller.ValueChanged -= this.OnValueChanged;
        }

        private void RaiseChanged()
        {
            if (this.Changed != null)
            {
                this.Changed();
            }
        }
    }
}
