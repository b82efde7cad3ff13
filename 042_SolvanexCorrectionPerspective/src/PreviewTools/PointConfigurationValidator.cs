/*
 * Re-checks the point configuration whenever a projected point of the context raises Changed, and
 * once at construction so the state is current before any change. Dispose detaches the handlers.
 */
using PelveNex.Helpers;
using PelveNex.Interfaces;
using Solvanex.Correction.Perspective.Context;
using PelveNex.UI.UI.Tools;

namespace Solvanex.Correction.Perspective.PreviewTools
{
    internal class PointConfigurationValidator : PointConfigurationValidatorBase
    {
        public PointConfigurationValidator(IMultiPointsPerspectiveContext context)
            : base(context)
        {
            this.RegisterEvents();
            this.ValidatePointsConfiguration();
        }

        public override void Dispose()
        {
            this.UnregisterEvents();
        }

        private void RegisterEvents()
        {
            // Only points present in the collection now are subscribed; points added later are not
            // watched.
            foreach (var projectedPoint in this.Context.ProjectedPoints)
            {
                projectedPoint.Changed += this.OnProjectedPointChanged;
            }
        }

        private void UnregisterEvents()
        {
            foreach (var projectedPoint in this.Context.ProjectedPoints)
            {
                projectedPoint.Changed -= this.OnProjectedPointChanged;
            }
        }

        private void OnProjectedPointChanged()
        {
            this.ValidatePointsConfiguration();
        }
    }
}
