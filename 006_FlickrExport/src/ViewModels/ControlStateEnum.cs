/*
 * Steps of connecting and authorizing; Undefined is the default, 0.
 */
namespace FlickrExport.ViewModels
{
    public enum ControlStateEnum
    {
        Undefined,
        IsConnecting,
        IsAuthenticating,
        IsAuthorizing,
        IsAuthorized
    }
}
