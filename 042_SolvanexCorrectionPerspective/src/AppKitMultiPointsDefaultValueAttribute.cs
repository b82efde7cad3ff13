/*
 * Declares a settings default-value attribute whose value is a newly constructed MultiPoints with
 * all points zero.
 */
namespace Solvanex.Correction.Perspective
{
    public class AppKitMultiPointsDefaultValueAttribute : PelveNex.CorrectionEngine.Settings.Attributes.AppKitDefaultValueAttribute
    {
        public AppKitMultiPointsDefaultValueAttribute() : base(new MultiPoints())
        {

        }
    }
}
