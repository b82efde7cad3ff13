/*
 * Adds the activation code to the base license request data.
 */
namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface IActivationLicenseRequestInfo : ILicenseRequestInfo
    {
        string ActivationCode { get; }
    }
}
