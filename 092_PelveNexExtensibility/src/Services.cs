/*
 * Holds one eagerly created Services instance, which the static Helper property returns to every
 * caller.
 */
namespace PelveNex.Extensibility
{
    using System.ComponentModel.Composition.Primitives;

    public class Services
    {
        private static readonly Services servicesHelperInstance = new Services();

        public static Services Helper
        {
            get
            {
                return servicesHelperInstance;
            }
        }
    }
}
