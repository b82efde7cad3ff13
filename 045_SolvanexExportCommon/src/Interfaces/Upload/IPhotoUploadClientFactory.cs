/*
 * Creates upload clients, and because TClient is covariant, a factory of a derived client type can
 * be used where a factory of its base client type is expected.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    public interface IPhotoUploadClientFactory<out TClient>
        where TClient : class, IPhotoUploadClient
    {
        TClient Create();
    }
}
