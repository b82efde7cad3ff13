/*
 * Security exception raised when the product's uninstall registry key cannot be opened for
 * writing, letting callers tell it apart from other SecurityException cases.
 */
namespace Solvanex.ApplicationUpdate
{
    using System;
    using System.Security;

    public class RestrictedPermissionsException : SecurityException
    {
        public RestrictedPermissionsException()
        {
        }

        public RestrictedPermissionsException(string message)
            : base(message)
        {
        }

        public RestrictedPermissionsException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
