/*
 * Value validator that also exposes its lower and upper bounds as objects.
 */
namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    public interface IAppKitValueRangeValidator : IAppKitValueValidator
    {
        object MinValue { get; }

        object MaxValue { get; }
    }

}
