using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.UI;
using PelveNex.GPU;
using PelveNex.Visualization.PrimitivePrimaryShapes;
using PostSharp.Patterns.Contracts;
using System.Windows;

namespace PelveNex.UI.UI.Tools
{
    /// <summary>
    /// This control graphically represents an ellipse
    /// </summary>
    public class EllipseControl
    {
        /// <summary>
        /// The projected ellipse
        /// </summary>
        private readonly IProjectedEllipse ellipse;

        /// <summary>
        /// Initializes a new instance of the <see cref="EllipseControl"/> class
        /// </summary>
        /// <param name="ellipse">the projected ellipse</param>
        public EllipseControl([NotNull] IProjectedEllipse ellipse)
        {
            // A null ellipse is rejected before it is stored; the stored ellipse is then kept for
            // the lifetime of the control.
            ArgumentChecking.IsNotNull(ellipse, nameof(ellipse));

            this.ellipse = ellipse;
        }

        /// <summary>
        /// Updates the <see cref="EllipseControl" />
        /// </summary>
        /// <param name="context">the projected ellipse</param>
        public void Update([NotNull] IProjectedEllipse context)
        {
            // Only the argument is checked; the ellipse given to the constructor stays the one
            // held by the control.
            ArgumentChecking.IsNotNull(context, nameof(context));
        }
    }
}
