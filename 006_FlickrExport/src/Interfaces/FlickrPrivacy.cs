/*
 * Whether an upload is private or public; the default is Private.
 */
namespace FlickrExport.Interfaces
{
    public enum FlickrPrivacy
    {
        Private,
        Public
    }
}
