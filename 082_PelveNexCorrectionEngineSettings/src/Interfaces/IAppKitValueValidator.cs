/*
 * Checks one candidate value, given its parameter as context.
 */
namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    public interface IAppKitValueValidator
    {

        bool IsValid(ICorrectionParameter context, object value);

    }

}
