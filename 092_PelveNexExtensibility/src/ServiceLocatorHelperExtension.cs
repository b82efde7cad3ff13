/*
 * Decides which locator the Services.Helper.ServiceLocator() convention returns. A locator passed
 * to SetServiceLocator takes precedence; otherwise it is the one created by
 * ServiceLocatorInitializer, which is null until Initialize has run.
 */
using System;

namespace PelveNex.Extensibility
{
    /// <summary>
    /// Helper extension to access <see cref="ServiceLocator"/> in a IModuleBase coding convention :
    /// <code>
    ///  Services.Helper.ServiceLocator()
    /// </code>
    /// </summary>
    public static class ServiceLocatorHelperExtension
    {
        private static IServiceLocator customServiceLocator = null;

        public static IServiceLocator ServiceLocator(this Services serviceHelper)
        {
            return customServiceLocator == null ? ServiceLocatorInitializer.ServiceLocator : customServiceLocator;
        }

        /// <summary>
        /// Null is rejected, so once an override is set it cannot be cleared through this method.
        /// </summary>
        internal static void SetServiceLocator(IServiceLocator serviceLocator)
        {
            if (serviceLocator == null)
            {
                throw new ArgumentNullException("serviceLocator");
            }
            customServiceLocator = serviceLocator;
        }
    }


}
