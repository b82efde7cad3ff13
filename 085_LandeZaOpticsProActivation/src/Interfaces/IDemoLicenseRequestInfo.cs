/*
 * Adds e-mail, newsletter choice, country and language to the base license request data.
 */
namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface IDemoLicenseRequestInfo : ILicenseRequestInfo
    {
        string Email { get; }
        bool SubscribeNewsletter { get; }
        string Country { get; }
        string Language { get; }
    }
}
