using System.Drawing;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace PelveNex.CorrectionEngine.Settings.Validators
{
    /// <summary>
    /// Check if rectangle x, y are greater than or equal to 0 and width, height less or equal 1  
    /// </summary>
    public class RectangleF0To1Validator : BaseAppKitValueValidator<RectangleF>
    {
        /// <summary>
        /// Only the position's lower bound and the size's upper bound are checked; for example X
        /// 0.9 with Width 0.5 passes.
        /// </summary>
        public override bool IsValid(ICorrectionParameter context, RectangleF value)
        {
            // Negative sizes are not rejected.
            return value.X >= 0 && value.Y >= 0 && value.Width <= 1 && value.Height <= 1;
        }
    }
}
