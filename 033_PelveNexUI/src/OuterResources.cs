using System.Linq;
using System.Text;
using System.Resources;

namespace PelveNex.UI
{
    /// <summary>
    /// Minimal class for using resource files from being defined in assemblies other than the executing assembly.
    /// </summary>
    public static class OuterResources
    {
        /// <summary>
        /// Looks up a localized string similar to Correction.
        /// </summary>
        public static string Correction
        {
            // ResourceManager.GetString returns null when the key has no entry for the current
            // culture, so callers may receive null.
            get
            {
                return Properties.Resources.ResourceManager.GetString("Correction");
            }
        }
    }
}
