/*
 * Enumerates the login states as integer values from 0 to 3.
 */
using PelveNex.LocalizationHelpers;

namespace FacebookExport.ViewModels
{
    public enum LoginStatus
    {
        Undefined = 0,
        Connecting = 1,
        Disconnecting = 1,
        Authorized = 2,
        NotAuthorized = 3,
    }
}
