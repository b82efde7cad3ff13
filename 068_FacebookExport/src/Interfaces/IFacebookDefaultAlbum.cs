/*
 * An album whose id can be set after it is created.
 */
namespace FacebookExport.Interfaces
{
    public interface IFacebookDefaultAlbum : IFacebookAlbum
    {
        void UpdateId(string id);
    }
}
