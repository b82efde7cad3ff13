/*
 * Decides whether the current perspective control points form a usable keystoning shape. The
 * constructor subscribes to the Changed event of each projected point in the context and validates
 * once, and every later point change runs validation again. Validation reads the points in
 * absolute input coordinates, packs them for the current perspective mode and lets
 * KeystoningHelper judge them, storing the answer in the inherited IsValid. Dispose unsubscribes
 * the point handlers.
 */
using System;
using PelveNex.CorrectionEngine.Correction;
using PelveNex.UI.UI.Tools;
using Solvanex.Correction.Perspective.Context;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    internal class PerspectivePointConfigurationValidator : PointConfigurationValidatorBase
    {
        private readonly IMultiPointsPerspectiveContext context;

        public PerspectivePointConfigurationValidator([NotNull] IMultiPointsPerspectiveContext context)
        {
            this.context = context;

            // Handlers are attached before the first check, so any later point change triggers a
            // new check.
            RegisterEvents();
            ValidatePointsConfiguration();
        }

        public override void Dispose()
        {
            UnregisterEvents();
        }

        public override void ValidatePointsConfiguration()
        {
            System.Windows.Point[] pointsInInputAbsoluteCoordinates;
            // If the context cannot supply the points, no check is made and the configuration
            // counts as valid, so no warning is shown.
            if (context.TryGetPointsInInputAbsoluteCoordinates(out pointsInInputAbsoluteCoordinates))
            {
                MultiPoints multiPoints = MultiPoints.FromPoints(context.PerspectiveMode, pointsInInputAbsoluteCoordinates);
                // The points are flattened to a double array in the layout that MultiPoints builds
                // for the mode, and the mode is translated to the keystoning engine's own enum.
                IsValid = KeystoningHelper.Instance.IsPointsConfigurationValid(GetMode(context.PerspectiveMode), multiPoints.ToDoubleArray());
            }
            else
            {
                IsValid = true;
            }
        }

        /// <summary>
        /// Maps each of the three perspective modes to the keystoning mode of the same name. Any
        /// other value throws NotSupportedException.
        /// </summary>
        protected KeystoningMode GetMode(PerspectiveMode mode)
        {
            switch (mode)
            {
                case PerspectiveMode.Parallel:
                    return KeystoningMode.Parallel;
                case PerspectiveMode.Rectangle:
                    return KeystoningMode.Rectangle;
                case PerspectiveMode.OctaPoints:
                    return KeystoningMode.OctaPoints;
                default:
                    throw new NotSupportedException();
            }
        }

        private void RegisterEvents()
        {
            foreach (IProjectedPoint projectedPoint in context.ProjectedPoints)
            {
                projectedPoint.Changed += OnProjectedPointChanged;
            }
        }

        /// <summary>
        /// Walks context.ProjectedPoints again to remove the same handler that RegisterEvents
        /// attached.
        /// </summary>
        private void UnregisterEvents()
        {
            foreach (IProjectedPoint projectedPoint in context.ProjectedPoints)
            {
                projectedPoint.Changed -= OnProjectedPointChanged;
            }
        }

        private void OnProjectedPointChanged()
        {
            ValidatePointsConfiguration();
        }
    }
}
