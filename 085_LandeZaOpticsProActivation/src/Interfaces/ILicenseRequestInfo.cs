/*
 * Holds the common license request data: product name and version, the request text and a host
 * identifier.
 */
namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface ILicenseRequestInfo
    {
        string ProductName { get; }
        string ProductVersion { get; }
        string LicenseRequest { get; }
        string HostId { get; }
    }
}
